using UnityEngine;
using UnityEngine.UI;

public class MenuChange : MonoBehaviour
{
	/// <summary>
	/// Marks the header tab named after the menu as the selected one, by its image.
	/// </summary>
	public void OnMenuChanged(string menu)
	{
		foreach (Transform tab in transform)
		{
			if (tab.GetComponent<Image>())
				tab.GetComponent<Image>().enabled = tab.name == menu;
		}
	}
}

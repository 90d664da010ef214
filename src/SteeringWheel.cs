using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
	/// <summary>
	/// Puts the on-screen wheel back at the position Init stored in steerx and steery.
	/// </summary>
	public void SetChanges()
	{
		GetComponent<RectTransform>().position = new Vector3(PlayerPrefs.GetFloat("steerx"), PlayerPrefs.GetFloat("steery"), GetComponent<RectTransform>().position.z);
	}
}

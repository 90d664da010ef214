using UnityEngine;

public class DashboardButtons : MonoBehaviour
{
	public RCC_CarControllerV3 carController;

	/// <summary>
	/// Points the dashboard buttons at the current truck.
	/// </summary>
	public void SetButtons()
	{
		carController = FindObjectOfType<RCC_CarControllerV3>();
	}
}

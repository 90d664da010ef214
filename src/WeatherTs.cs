using UnityEngine;

public class WeatherTs : MonoBehaviour
{
	public RCC_CarControllerV3 carController;

	/// <summary>
	/// Finds the current truck, whose wipers the weather drives.
	/// </summary>
	public void SetWipers()
	{
		carController = FindObjectOfType<RCC_CarControllerV3>();
	}
}

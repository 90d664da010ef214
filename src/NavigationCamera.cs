using UnityEngine;

public class NavigationCamera : MonoBehaviour
{
	// The vehicle the navigation map camera looks down on.
	public Transform target;
}

using UnityEngine;

public class TruckDamage : MonoBehaviour
{
	// Set on a job's trailer, whose damage is kept apart from the truck's.
	public bool isTrailer;
}

using UnityEngine;

public class JobList : MonoBehaviour
{
	// When the job offers were last refreshed; 0 marks them stale.
	public float refreshedTime;
}

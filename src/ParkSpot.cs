using UnityEngine;

public class ParkSpot : MonoBehaviour
{
	// The parking marker at the job's destination: the trailer standing in it offers the park slider.
	private void OnTriggerEnter(Collider c)
	{
		if (c.tag == "Trailer")
		{
			GameObject.Find("UI").transform.Find("JobDone").GetComponent<JobFunctions>().ShowParkUi("slider");
		}
	}

	private void OnTriggerExit(Collider c)
	{
		if (c.tag == "Trailer")
		{
			GameObject.Find("UI").transform.Find("Autopark").gameObject.SetActive(false);
		}
	}
}

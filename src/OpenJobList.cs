/*
 * Trigger at a job point. When a PlayerTraffic collider enters, it shows the ShowJobList prompt
 * and points its Yes button at ShowList. Leaving hides the prompt. ShowList drives the menus by
 * invoking button clicks: pause, switch to Navigation, hide the other panels, then select the
 * first job.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class OpenJobList : MonoBehaviour
{
	/// <summary>
	/// Set on the first entering collider and cleared on any exit, so the prompt is not rewired on
	/// every collider.
	/// </summary>
	private bool hasEntered;

	private void OnTriggerEnter(Collider c)
	{
		if (c.tag == "PlayerTraffic" && !this.hasEntered)
		{
			this.hasEntered = true;
			GameObject.Find("UI").transform.Find("ShowJobList").gameObject.SetActive(true);
			// Clearing listeners before adding one keeps a single handler, even though the same
			// button is shared and rewired on each entry.
			GameObject.Find("UI").transform.Find("ShowJobList/Bg/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("UI").transform.Find("ShowJobList/Bg/Yes").GetComponent<Button>().onClick.AddListener(delegate()
			{
				this.ShowList();
			});
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "PlayerTraffic")
		{
			this.hasEntered = false;
			GameObject.Find("UI").transform.Find("ShowJobList").gameObject.SetActive(false);
		}
	}

	private void ShowList()
	{
		// onClick.Invoke runs the same handlers as a user click, so the pause menu opens exactly
		// as if the player had pressed it.
		GameObject.Find("UI/Pause").GetComponent<Button>().onClick.Invoke();
		// refreshedTime is reset to 0 on the JobList before the Navigation panel is shown.
		GameObject.Find("UI/SettingsPanel/Navigation").GetComponent<JobList>().refreshedTime = 0;
		GameObject.Find("UI/SettingsPanel/Header").GetComponent<MenuChange>().OnMenuChanged("Navigation");
		GameObject.Find("UI/SettingsPanel/Settings").gameObject.SetActive(false);
		GameObject.Find("UI/SettingsPanel/Controls").gameObject.SetActive(false);
		GameObject.Find("UI/SettingsPanel/Garage").gameObject.SetActive(false);
		GameObject.Find("UI/SettingsPanel/Navigation").gameObject.SetActive(true);
		GameObject.Find("UI/SettingsPanel/Navigation/Panel/NoJob/Button").GetComponent<Button>().onClick.Invoke();
		GameObject.Find("UI/SettingsPanel/Navigation/Jobs/ScrollView/Viewport/Content/Job1").GetComponent<Button>().onClick.Invoke();
		GameObject.Find("UI/SettingsPanel/Navigation/Jobs/ScrollView/Viewport/Content/Job1").GetComponent<Image>().enabled = true;
		GameObject.Find("UI").transform.Find("ShowJobList").gameObject.SetActive(false);
	}
}

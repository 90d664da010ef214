using System;
using Custom;
using UnityEngine;

public partial class LoadMap : MonoBehaviour
{
	private bool isins;
	private bool isunl;

	/// <summary>
	/// Activates this trigger's area, named after the object with "Load" removed. Names matching a
	/// Cities value live under "Cities/".
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// isins stops a second enter, from another player collider, from reloading until the
			// player has exited.
			if (!this.isins)
			{
				bool flag = false;
				string text = base.transform.name.Replace("Load", string.Empty);
				foreach (object obj in Enum.GetValues(typeof(Cities)))
				{
					Cities cities = (Cities)obj;
					if (text == cities.ToString())
					{
						flag = true;
					}
				}
				GameObject.Find("Map").transform.Find(((!flag) ? string.Empty : "Cities/") + text).gameObject.SetActive(true);
				if (flag)
				{
					// The depot job board is shown only when no job is active.
					if (Prefs.Job.JobID == 0)
					{
						GameObject.Find("Map").transform.Find(string.Concat(new string[]
						{
							"Cities/",
							text,
							"/",
							text,
							"Repair/Jobs"
						})).gameObject.SetActive(true);
					}
					else
					{
						GameObject.Find("Map").transform.Find(string.Concat(new string[]
						{
							"Cities/",
							text,
							"/",
							text,
							"Repair/Jobs"
						})).gameObject.SetActive(false);
					}
				}
				Resources.UnloadUnusedAssets();
				AssetBundle.UnloadAllAssetBundles(true);
				if (Prefs.member)
				{
					GameObject.Find("Assets/Ads/Interstitial").GetComponent<InterstitialAdManager>().MapLoaded();
				}
			}
			this.isins = true;
			this.isunl = false;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			// isunl guards the same way on exit, so an area is deactivated once per pass.
			if (!this.isunl)
			{
				bool flag = false;
				string text = base.transform.name.Replace("Load", string.Empty);
				foreach (object obj in Enum.GetValues(typeof(Cities)))
				{
					Cities cities = (Cities)obj;
					if (text == cities.ToString())
					{
						flag = true;
					}
				}
				GameObject.Find("Map").transform.Find(((!flag) ? string.Empty : "Cities/") + text).gameObject.SetActive(false);
			}
			this.isunl = true;
			this.isins = false;
		}
	}
}

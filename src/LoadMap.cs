/*
 * Trigger volumes named "Load" plus an area name activate that map area when the player enters and
 * deactivate it on exit. Names matching a Cities member live under Map/Cities, and all others live
 * directly under Map. In a city, the jobs board is shown only when there is no active job.
 */
using System;
using Custom;
using UnityEngine;

public partial class LoadMap : MonoBehaviour
{
	private bool isInside;
	private bool isUnloaded;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// isInside stops a second enter, from another player collider, from reloading until the
			// player has exited.
			if (!this.isInside)
			{
				bool isCity = false;
				// An object named "LoadX" maps to area "X". The loop marks it as a city if X
				// equals any Cities name.
				string area = transform.name.Replace("Load", string.Empty);
				foreach (Cities city in Enum.GetValues(typeof(Cities)))
				{
					if (area == city.ToString())
					{
						isCity = true;
					}
				}
				GameObject.Find("Map").transform.Find((isCity ? "Cities/" : string.Empty) + area).gameObject.SetActive(true);
				if (isCity)
				{
					if (Prefs.Job.JobID == 0)
					{
						GameObject.Find("Map").transform.Find("Cities/" + area + "/" + area + "Repair/Jobs").gameObject.SetActive(true);
					}
					else
					{
						GameObject.Find("Map").transform.Find("Cities/" + area + "/" + area + "Repair/Jobs").gameObject.SetActive(false);
					}
				}
				Resources.UnloadUnusedAssets();
				// Passing true also unloads objects that were loaded from the bundles, not only
				// the bundle data.
				AssetBundle.UnloadAllAssetBundles(true);
				if (Prefs.member)
				{
					GameObject.Find("Assets/Ads/Interstitial").GetComponent<InterstitialAdManager>().MapLoaded();
				}
			}
			this.isInside = true;
			this.isUnloaded = false;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			// isUnloaded guards the same way on exit, so an area is deactivated once per pass.
			if (!this.isUnloaded)
			{
				bool isCity = false;
				string area = transform.name.Replace("Load", string.Empty);
				foreach (Cities city in Enum.GetValues(typeof(Cities)))
				{
					if (area == city.ToString())
					{
						isCity = true;
					}
				}
				GameObject.Find("Map").transform.Find((isCity ? "Cities/" : string.Empty) + area).gameObject.SetActive(false);
			}
			// The flags flip together, so the next enter loads again and a repeated exit does
			// nothing.
			this.isUnloaded = true;
			this.isInside = false;
		}
	}
}

/*
 * Ends a delivery job and shows the results screen. AutoPark removes the job's scene objects and
 * works out money and XP from Prefs.Job.Reward, the trailer damage and whether parking was
 * automatic. It then fills the JobDone panel, applies any level-ups to Prefs, saves, and starts
 * TimeStop. After a 0.35 second wait, TimeStop mutes every AudioSource, plays a looping song on
 * this object, slows time to 0.02 and sets startAnimate. Update then animates the XP ring in real
 * time: one full fill per level gained, then an ease to the final fraction. Continue undoes the
 * mute and the slowdown and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public partial class JobFunctions : MonoBehaviour
{
	/// <summary>
	/// XP progress ring and its label. Both are found in AutoPark, and Update only draws them once
	/// TimeStop sets startAnimate after AutoPark has run.
	/// </summary>
	private Image ring;
	private Text xpText;
	/// <summary>
	/// Values currently shown by the animation. Update counts them upward, so after AutoPark they
	/// no longer equal Prefs.
	/// </summary>
	private int lvlBefore;
	private int xpBefore;
	private int xpToLevelUp;
	/// <summary>
	/// Number of full ring fills Update still has to play before the final partial fill.
	/// </summary>
	private int lvlRaised;
	/// <summary>
	/// Final XP and threshold that Update eases toward once lvlRaised reaches zero.
	/// </summary>
	private int xp;
	private int xp2lvl;
	/// <summary>
	/// Frame delta in real seconds. Time.deltaTime would shrink fifty-fold while timeScale is 0.02,
	/// which would nearly freeze the animation.
	/// </summary>
	private float time;
	private float lastRealTime;
	private bool startAnimate;
	/// <summary>
	/// Ensures the platform profile picture is copied to the logo only once per component lifetime.
	/// </summary>
	private bool isProfileImgSet;

	/// <summary>
	/// Pays out the finished job. Passing true drops the 100 money and 100 XP park bonus and shows
	/// "-" for it.
	/// </summary>
	public void AutoPark(bool isAutoPark)
	{
		this.ring = transform.Find("Panel/Top/Logo/Ring").GetComponent<Image>();
		// The ring starts at the pre-job fraction. The float cast avoids integer division, which
		// would give 0 for any partial level.
		this.ring.fillAmount = (float)Prefs.Xp / Prefs.XpToLevelUp;
		Camera.main.GetComponent<Init>().FinishJob();
		UnityEngine.Object.Destroy(GameObject.Find("Areas/DeliverAreas/" + Prefs.Job.To + "/ParkSpot(Clone)").gameObject);
		Prefs.IsTrailerContacted = false;
		// JobID 0 means no active job. LoadMap checks this value to decide whether a city's jobs
		// board appears.
		Prefs.Job.JobID = 0;
		this.xpText = transform.Find("Panel/Top/XP").GetComponent<Text>();
		GameObject.Find("UI").transform.Find("Autopark").gameObject.SetActive(false);
		GameObject jobDone = GameObject.Find("UI").transform.Find("JobDone").gameObject;
		float reward = Prefs.Job.Reward;
		float parkMoney = 100f;
		float damageMoney = 0f;
		// Base XP is a sixth of the reward, so a reward of 3000 gives 500 XP.
		float rewardXp = reward / 6f;
		float parkXp = 100f;
		float damageXp = 0f;
		if (isAutoPark)
		{
			parkXp = 0f;
			parkMoney = 0f;
		}
		// TrailerDamage 1 means undamaged, and this method resets it to 1 at the end. Below 1, the
		// penalty is (1 - damage) of a fifth of the reward, and XP loses a third of that amount.
		// With reward 3000 and damage 0.8, money drops by 120 and XP by 40. A value of 0 or less
		// gives the full 600 penalty.
		if (Prefs.TrailerDamage < 1f)
		{
			float trailerDamage = Prefs.TrailerDamage;
			if (trailerDamage <= 0f)
			{
				trailerDamage = 0f;
			}
			damageMoney -= (1f - trailerDamage) * (reward / 5f);
			damageXp = damageMoney / 3f;
		}
		jobDone.transform.Find("Panel/Content/Reward").GetComponent<Text>().text = reward.MoneyStr();
		jobDone.transform.Find("Panel/Content/Park").GetComponent<Text>().text = ((parkMoney != 0f) ? parkMoney.MoneyStr() : "-");
		jobDone.transform.Find("Panel/Content/Damage").GetComponent<Text>().text = damageMoney.MoneyStr();
		jobDone.transform.Find("Panel/Content/Total").GetComponent<Text>().text = (reward + parkMoney + damageMoney).MoneyStr();
		jobDone.transform.Find("Panel/Content/RewardXP").GetComponent<Text>().text = rewardXp.NumberStr() + " XP";
		jobDone.transform.Find("Panel/Content/ParkXP").GetComponent<Text>().text = ((parkXp != 0f) ? (parkXp.NumberStr() + " XP") : "-");
		jobDone.transform.Find("Panel/Content/DamageXP").GetComponent<Text>().text = damageXp.NumberStr() + " XP";
		jobDone.transform.Find("Panel/Content/TotalXP").GetComponent<Text>().text = (rewardXp + parkXp + damageXp).NumberStr() + " XP";
		// The integer Range excludes its upper bound, so the reported distance is the job's Km
		// minus 10 up to plus 9.
		int distance = Prefs.Job.Km + UnityEngine.Random.Range(-10, 10);
		jobDone.transform.Find("Panel/Top/Dist/Text").GetComponent<Text>().text = distance + " KM";
		// In-game time elapsed since the job started, measured in sky-cycle ticks and shown as
		// days, hours and minutes.
		long ticks = UnityEngine.Object.FindObjectOfType<TOD_Sky>().Cycle.Ticks - Prefs.Job.Time;
		TimeSpan timeSpan = new TimeSpan(ticks);
		jobDone.transform.Find("Panel/Top/Time/Text").GetComponent<Text>().text = timeSpan.Days + "d " + timeSpan.Hours + "h " + timeSpan.Minutes + "m";
		GameObject.Find("UI/DashBoard/BottomBg/CurrentJob").GetComponent<Text>().text = string.Empty;
		// Damage penalty damageMoney is zero or negative, so it reduces the payout.
		Prefs.Money = Prefs.Money + reward + parkMoney + damageMoney;
		this.lvlBefore = Prefs.Level;
		this.xpBefore = Prefs.Xp;
		this.xpToLevelUp = Prefs.XpToLevelUp;
		jobDone.transform.Find("Panel/Top/Lvl").GetComponent<Text>().text = "Lvl " + this.lvlBefore;
		this.xpText.text = this.xpBefore + " / " + this.xpToLevelUp;
		// The sum is truncated to int. For example, 500 + 100 - 40 gives 560 XP. The damage term
		// is at most a fifteenth of the reward, so it stays below the sixth-of-reward base and the
		// gain cannot go negative.
		int gainedXp = (int)(rewardXp + parkXp + damageXp);
		// Integer division counts the levels gained. For example, with 900 XP, a 560 gain and a
		// 1000 threshold, 1460 / 1000 is 1, so one level is added and Xp becomes 460.
		if ((this.xpBefore + gainedXp) / this.xpToLevelUp >= 1)
		{
			this.lvlRaised = Mathf.FloorToInt((this.xpBefore + gainedXp) / this.xpToLevelUp);
			Prefs.Level = this.lvlBefore + this.lvlRaised;
			Prefs.Xp = (this.xpBefore + gainedXp) % this.xpToLevelUp;
		}
		else
		{
			Prefs.Xp = this.xpBefore + gainedXp;
		}
		// Targets for Update's final phase. They are read after the level change, so xp2lvl is the
		// current Prefs threshold.
		this.xp = Prefs.Xp;
		this.xp2lvl = Prefs.XpToLevelUp;
		Prefs.CompetedJobs++;
		Prefs.DistanceDriven += distance;
		Prefs.MoneyEarnt += reward + parkMoney + damageMoney;
		// The trailer counts as undamaged again for the next job.
		Prefs.TrailerDamage = 1f;
		jobDone.SetActive(true);
		UnityEngine.Object.FindObjectOfType<RCC_CarControllerV3>().transform.Find("Static").gameObject.SetActive(true);
		// Saves only after every Prefs field above has been updated. Achievement flags are written
		// later by SocialTs callbacks.
		Camera.main.GetComponent<Init>().SaveGame();
		// JobID is now 0, so the jobs board of the city the player is in is shown again.
		if (Prefs.CurrentCity != string.Empty)
		{
			GameObject.Find("Map").transform.Find("Cities/" + Prefs.CurrentCity + "/" + Prefs.CurrentCity + "Repair/Jobs").gameObject.SetActive(true);
		}
		base.StartCoroutine(this.TimeStop());
		// An exception in social reporting or unloading is swallowed. Everything before this point
		// is already applied and saved.
		try
		{
			this.SocialTs();
			Resources.UnloadUnusedAssets();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Runs only when the local user is authenticated. It reports two leaderboards, then one-shot
	/// achievements. Each achievement has its own PlayerPrefs flag, which is set only inside a
	/// success callback, so a failed report is retried after the next job. Android uses the
	/// constant-style IDs, and other platforms use the short names.
	/// </summary>
	private void SocialTs()
	{
		if (UnityEngine.Social.localUser.authenticated)
		{
			UnityEngine.Social.ReportScore(Prefs.CompetedJobs, "LEADERBOARD_COMPLETED_JOBS_ID", delegate(bool success)
			{
			});
			UnityEngine.Social.ReportScore(Prefs.DistanceDriven, "LEADERBOARD_DISTANCE_DRIVEN_ID", delegate(bool success)
			{
			});
			bool isAndroid = Application.platform == RuntimePlatform.Android;
			if (Prefs.CompetedJobs >= 1 && PlayerPrefs.GetInt("ondsad3k3kk3xylcn", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "ontheroad" : "ACHIEVEMENT_ON_THE_ROAD_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("ondsad3k3kk3xylcn", 1);
					}
				});
			}
			if (Prefs.CompetedJobs >= 20 && PlayerPrefs.GetInt("ask3xx45abdkl", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "enthusiastic" : "ACHIEVEMENT_ENTHUSIASTIC_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("ask3xx45abdkl", 1);
					}
				});
			}
			if (Prefs.CompetedJobs >= 50 && PlayerPrefs.GetInt("asds323fftgyaner", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "workaholic" : "ACHIEVEMENT_WORKAHOLIC_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("asds323fftgyaner", 1);
					}
				});
			}
			if (Prefs.DistanceDriven >= 1000 && PlayerPrefs.GetInt("r2rkzasd23kbardak", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "newbiedriver" : "ACHIEVEMENT_NEWBIE_DRIVER_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("r2rkzasd23kbardak", 1);
					}
				});
			}
			if (Prefs.DistanceDriven >= 5000 && PlayerPrefs.GetInt("asd223l23llosmn2saetr", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "traveler2" : "ACHIEVEMENT_TRAVELER_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("asd223l23llosmn2saetr", 1);
					}
				});
			}
			if (Prefs.DistanceDriven >= 10000 && PlayerPrefs.GetInt("asd23asmtnssmmskx34", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "kingoftheroads" : "ACHIEVEMENT_KING_OF_THE_ROADS_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("asd23asmtnssmmskx34", 1);
					}
				});
			}
			if (Prefs.Level >= 3 && PlayerPrefs.GetInt("23mmasdm23bergksadse", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "beginner" : "ACHIEVEMENT_BEGINNER_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("23mmasdm23bergksadse", 1);
					}
				});
			}
			if (Prefs.Level >= 7 && PlayerPrefs.GetInt("eldifsadm3m4mdsfm", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "trucker2" : "ACHIEVEMENT_TRUCKER_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("eldifsadm3m4mdsfm", 1);
					}
				});
			}
			if (Prefs.Level >= 12 && PlayerPrefs.GetInt("oyna52ma34bilader", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "expert" : "ACHIEVEMENT_EXPERT_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("oyna52ma34bilader", 1);
					}
				});
			}
			if (Prefs.MoneyEarnt >= 200000f && PlayerPrefs.GetInt("isi423cnebak", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "businessman" : "ACHIEVEMENT_BUSINESSMAN_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("isi423cnebak", 1);
					}
				});
			}
			if (Prefs.MoneyEarnt >= 500000f && PlayerPrefs.GetInt("hadihadi233", 0) == 0)
			{
				UnityEngine.Social.ReportProgress(
				!isAndroid ? "wealthy" : "ACHIEVEMENT_WEALTHY_ID", 100.0, delegate(bool success)
				{
					if (success)
					{
						PlayerPrefs.SetInt("hadihadi233", 1);
					}
				});
			}
			// The profile image is copied only on Android, only once, and only when the platform
			// has supplied a texture.
			if (Application.platform == RuntimePlatform.Android && !this.isProfileImgSet && UnityEngine.Social.localUser.image != null)
			{
				transform.Find("Panel/Top/Logo/Mask/Logo").GetComponent<RawImage>().texture = UnityEngine.Social.localUser.image;
				this.isProfileImgSet = true;
			}
		}
	}

	/// <summary>
	/// Does nothing until startAnimate is true. Lerp with a factor below 1 only closes part of the
	/// gap each frame and never lands exactly on its target, so thresholds end each step: 0.93
	/// snaps the text to full, and 0.99 rolls to the next level.
	/// </summary>
	private void Update()
	{
		this.time = Time.realtimeSinceStartup - this.lastRealTime;
		this.lastRealTime = Time.realtimeSinceStartup;
		if (this.startAnimate)
		{
			// Level-up phase. Each full fill raises the shown level, takes the next threshold from
			// TsTools.XpToLevelUp, empties the ring and decrements lvlRaised.
			if (this.lvlRaised != 0)
			{
				this.ring.fillAmount = Mathf.Lerp(this.ring.fillAmount, 1f, this.time * 3f);
				if (this.ring.fillAmount >= 0.93f)
				{
					this.xpBefore = this.xpToLevelUp;
				}
				else
				{
					this.xpBefore = (int)Mathf.Lerp(this.xpBefore, this.xpToLevelUp, this.time * 4f);
				}
				this.xpText.text = this.xpBefore + " / " + this.xpToLevelUp;
				if (this.ring.fillAmount >= 0.99f)
				{
					this.lvlBefore++;
					this.xpToLevelUp = TsTools.XpToLevelUp(this.lvlBefore);
					base.transform.Find("Panel/Top/Lvl").GetComponent<Text>().text = "Lvl " + this.lvlBefore;
					this.ring.fillAmount = 0f;
					this.xpBefore = 0;
					this.lvlRaised--;
				}
			}
			else
			{
				// Final phase: the ring eases to xp / xp2lvl. With 460 / 1000 the target is 0.46,
				// and the animation stops once the fill reaches 0.45 and the exact text is
				// written.
				this.ring.fillAmount = Mathf.Lerp(this.ring.fillAmount, (float)this.xp / this.xp2lvl, this.time);
				this.xpBefore = (int)Mathf.Lerp(this.xpBefore, this.xp, this.time / 1.5f);
				this.xpText.text = this.xpBefore + " / " + this.xp2lvl;
				if (this.ring.fillAmount >= (float)this.xp / this.xp2lvl - 0.01f)
				{
					this.xpText.text = this.xp + " / " + this.xp2lvl;
					this.startAnimate = false;
				}
			}
		}
	}

	/// <summary>
	/// The mute happens before the song source is added, so only the song is heard. Any old
	/// AudioSource on this object is destroyed first so only one song source exists.
	/// </summary>
	public IEnumerator TimeStop()
	{
		yield return new WaitForSeconds(0.35f);

		foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
		{
			audioSource.mute = true;
		}
		if (base.gameObject.GetComponent<AudioSource>())
		{
			UnityEngine.Object.Destroy(base.gameObject.GetComponent<AudioSource>());
		}
		AudioSource songSource = base.gameObject.AddComponent<AudioSource>();
		songSource.clip = GameObject.Find("UI/Pause").GetComponent<MenuEnable>().song;
		songSource.volume = 0.5f;
		songSource.loop = true;
		songSource.Play();
		// Setting fixedDeltaTime to 0.0004 (0.02 × 0.02) keeps physics steps at the same real-time
		// rate as the 0.02 step that Continue restores.
		Time.timeScale = 0.02f;
		Time.fixedDeltaTime = 0.0004f;
		this.startAnimate = true;
		yield break;
	}

	/// <summary>
	/// "slider" shows the slider, "wrong" shows the warning, and any other value shows the button.
	/// Exactly one of the three is active.
	/// </summary>
	public void ShowParkUi(string item)
	{
		GameObject autopark = GameObject.Find("UI").transform.Find("Autopark").gameObject;
		autopark.SetActive(true);
		if (item == "slider")
		{
			autopark.transform.Find("Bg/Wrong").gameObject.SetActive(false);
			autopark.transform.Find("Bg/Button").gameObject.SetActive(false);
			autopark.transform.Find("Bg/Slider").gameObject.SetActive(true);
		}
		else if (item == "wrong")
		{
			autopark.transform.Find("Bg/Wrong").gameObject.SetActive(true);
			autopark.transform.Find("Bg/Button").gameObject.SetActive(false);
			autopark.transform.Find("Bg/Slider").gameObject.SetActive(false);
		}
		else
		{
			autopark.transform.Find("Bg/Wrong").gameObject.SetActive(false);
			autopark.transform.Find("Bg/Button").gameObject.SetActive(true);
			autopark.transform.Find("Bg/Slider").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivating this object first stops the song source it carries, before every other
	/// AudioSource is unmuted.
	/// </summary>
	public void Continue()
	{
		UnityEngine.Object.Destroy(GameObject.FindWithTag("Trailer"));
		Camera.main.GetComponent<VehicleCameraController>().mouseOrbit.SetTrailer();
		GameObject.Find("UI/DashBoard").GetComponent<RCC_DashboardInputs>().SetLabels();
		Resources.UnloadUnusedAssets();
		base.gameObject.SetActive(false);
		foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
		{
			audioSource.mute = false;
		}
		// Restores the time scale and physics step that TimeStop changed.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		if (Prefs.member)
		{
			GameObject.Find("Assets/Ads").transform.Find("Interstitial").GetComponent<InterstitialAdManager>().ShowAd(false);
		}
	}
}

/*
 * Every property reads or writes its PlayerPrefs key directly on each access, with nothing cached,
 * and a getter's second argument is what a fresh save sees. PlayerPrefs holds only ints, floats
 * and strings. So bools are kept as 1 or 0, the long times as invariant-culture strings, and
 * vectors and rotations as comma-joined numbers through GetFloats and SetFloats. The current job
 * lives in the nested SavedJob under its own keys, and each bought truck gets a flag key of its
 * own.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The saved game. Every value lives in PlayerPrefs, so a quit and a restart resume the game.
/// </summary>
public static class Prefs
{
	/// <summary>
	/// A missing key reads as true, so a fresh save counts as the first run.
	/// </summary>
	public static bool FirstRun { get { return GetBool("FirstRun", true); } set { SetBool("FirstRun", value); } }
	public static string Player { get { return PlayerPrefs.GetString("Player"); } set { PlayerPrefs.SetString("Player", value); } }
	public static float Money { get { return PlayerPrefs.GetFloat("Money"); } set { PlayerPrefs.SetFloat("Money", value); } }
	public static float MoneyEarnt { get { return PlayerPrefs.GetFloat("MoneyEarnt"); } set { PlayerPrefs.SetFloat("MoneyEarnt", value); } }
	public static float MoneySpent { get { return PlayerPrefs.GetFloat("MoneySpent"); } set { PlayerPrefs.SetFloat("MoneySpent", value); } }
	public static int Level { get { return PlayerPrefs.GetInt("Level", 1); } set { PlayerPrefs.SetInt("Level", value); } }
	public static int Xp { get { return PlayerPrefs.GetInt("Xp"); } set { PlayerPrefs.SetInt("Xp", value); } }
	/// <summary>
	/// This is derived from Level and never stored: level 3 needs 3000.
	/// </summary>
	public static int XpToLevelUp { get { return TsTools.XpToLevelUp(Level); } }
	public static int CompetedJobs { get { return PlayerPrefs.GetInt("CompetedJobs"); } set { PlayerPrefs.SetInt("CompetedJobs", value); } }
	public static int DistanceDriven { get { return PlayerPrefs.GetInt("DistanceDriven"); } set { PlayerPrefs.SetInt("DistanceDriven", value); } }
	/// <summary>
	/// Fuel and both damage values read 1 until they are first written.
	/// </summary>
	public static float Fuel { get { return PlayerPrefs.GetFloat("Fuel", 1f); } set { PlayerPrefs.SetFloat("Fuel", value); } }
	public static float TruckDamage { get { return PlayerPrefs.GetFloat("TruckDamage", 1f); } set { PlayerPrefs.SetFloat("TruckDamage", value); } }
	public static float TrailerDamage { get { return PlayerPrefs.GetFloat("TrailerDamage", 1f); } set { PlayerPrefs.SetFloat("TrailerDamage", value); } }
	/// <summary>
	/// A long is kept as an invariant-culture string rather than a PlayerPrefs int or float; a
	/// missing or unparsable value reads as 0.
	/// </summary>
	public static long Time { get { long t; return long.TryParse(PlayerPrefs.GetString("Time"), out t) ? t : 0; } set { PlayerPrefs.SetString("Time", value.ToString(CultureInfo.InvariantCulture)); } }
	public static Vector3 LastPosition
	{
		// A value without exactly three comma-separated parts, or with a part that does not parse,
		// gives Vector3.zero; "1.5,0,-20" reads back as (1.5, 0, -20).
		get { float[] v = GetFloats("LastPosition", 3); return v == null ? Vector3.zero : new Vector3(v[0], v[1], v[2]); }
		set { SetFloats("LastPosition", value.x, value.y, value.z); }
	}
	public static Quaternion LastRotation
	{
		get { return GetQuaternion("LastRotation"); }
		// The parts are stored as x, y, z, w, the same order GetQuaternion reads them back in.
		set { SetFloats("LastRotation", value.x, value.y, value.z, value.w); }
	}
	public static Quaternion LastTrailerRotation
	{
		get { return GetQuaternion("LastTrailerRotation"); }
		set { SetFloats("LastTrailerRotation", value.x, value.y, value.z, value.w); }
	}
	/// <summary>
	/// Defaults to Renault, the first truck GameScene lists and registers.
	/// </summary>
	public static string CurrentTruck { get { return PlayerPrefs.GetString("CurrentTruck", "Renault"); } set { PlayerPrefs.SetString("CurrentTruck", value); } }
	public static string CurrentCity { get { return PlayerPrefs.GetString("CurrentCity"); } set { PlayerPrefs.SetString("CurrentCity", value); } }
	public static string NavPercentage { get { return PlayerPrefs.GetString("NavPercentage"); } set { PlayerPrefs.SetString("NavPercentage", value); } }
	public static bool IsTrailerContacted { get { return GetBool("IsTrailerContacted", false); } set { SetBool("IsTrailerContacted", value); } }
	public static string TruckTopColor { get { return PlayerPrefs.GetString("TruckTopColor", "Grey"); } set { PlayerPrefs.SetString("TruckTopColor", value); } }
	public static string TruckBottomColor { get { return PlayerPrefs.GetString("TruckBottomColor", "Grey"); } set { PlayerPrefs.SetString("TruckBottomColor", value); } }
	/// <summary>
	/// Items default to 0, while the upgrade parts GameScene registers are numbered 1 and 2.
	/// </summary>
	public static int TruckTopItem { get { return PlayerPrefs.GetInt("TruckTopItem"); } set { PlayerPrefs.SetInt("TruckTopItem", value); } }
	public static int TruckMiddleItem { get { return PlayerPrefs.GetInt("TruckMiddleItem"); } set { PlayerPrefs.SetInt("TruckMiddleItem", value); } }
	public static int TruckBottomItem { get { return PlayerPrefs.GetInt("TruckBottomItem"); } set { PlayerPrefs.SetInt("TruckBottomItem", value); } }
	public static float Resolution { get { return PlayerPrefs.GetFloat("Resolution", 1f); } set { PlayerPrefs.SetFloat("Resolution", value); } }
	/// <summary>
	/// SettingMenuButtons.SetQuality stores this without its prefix, so choosing QualityHigh leaves
	/// High here.
	/// </summary>
	public static string Quality { get { return PlayerPrefs.GetString("Quality"); } set { PlayerPrefs.SetString("Quality", value); } }
	public static string Shadows { get { return PlayerPrefs.GetString("Shadows"); } set { PlayerPrefs.SetString("Shadows", value); } }
	public static string Gear { get { return PlayerPrefs.GetString("Gear", "Auto"); } set { PlayerPrefs.SetString("Gear", value); } }
	public static int Controller { get { return PlayerPrefs.GetInt("Controller"); } set { PlayerPrefs.SetInt("Controller", value); } }
	public static float Audio { get { return PlayerPrefs.GetFloat("Audio", 1f); } set { PlayerPrefs.SetFloat("Audio", value); } }
	public static float Sensitivity { get { return PlayerPrefs.GetFloat("Sensitivity", 1f); } set { PlayerPrefs.SetFloat("Sensitivity", value); } }
	public static bool ColorGrading { get { return GetBool("ColorGrading", false); } set { SetBool("ColorGrading", value); } }
	public static bool Bloom { get { return GetBool("Bloom", false); } set { SetBool("Bloom", value); } }
	// Nothing in the game buys the ads' removal, so they stay on.
	public static bool member { get { return GetBool("member", true); } set { SetBool("member", value); } }
	/// <summary>
	/// One shared instance whose properties go straight to PlayerPrefs, so it holds no state of its
	/// own.
	/// </summary>
	public static readonly SavedJob Job = new SavedJob();

	/// <summary>
	/// The key is Bought plus the name, such as BoughtVolvo; only a stored 1 counts, so a truck
	/// never marked reads as not bought.
	/// </summary>
	public static bool GetTruckBought(string name)
	{
		return PlayerPrefs.GetInt("Bought" + name) == 1;
	}

	public static void SetTruckBought(string name)
	{
		PlayerPrefs.SetInt("Bought" + name, 1);
	}

	/// <summary>
	/// The current job. Each setter stores at once; JobID 0 means no job.
	/// </summary>
	public class SavedJob
	{
		/// <summary>
		/// Every key carries a Job prefix, JobID included; a fresh save reads JobID 0, which means
		/// no job.
		/// </summary>
		public int JobID { get { return PlayerPrefs.GetInt("JobID"); } set { PlayerPrefs.SetInt("JobID", value); } }
		public string Name { get { return PlayerPrefs.GetString("JobName"); } set { PlayerPrefs.SetString("JobName", value); } }
		public string From { get { return PlayerPrefs.GetString("JobFrom"); } set { PlayerPrefs.SetString("JobFrom", value); } }
		public string To { get { return PlayerPrefs.GetString("JobTo"); } set { PlayerPrefs.SetString("JobTo", value); } }
		public float Reward { get { return PlayerPrefs.GetFloat("JobReward"); } set { PlayerPrefs.SetFloat("JobReward", value); } }
		public int Km { get { return PlayerPrefs.GetInt("JobKm"); } set { PlayerPrefs.SetInt("JobKm", value); } }
		public long Time { get { long t; return long.TryParse(PlayerPrefs.GetString("JobTime"), out t) ? t : 0; } set { PlayerPrefs.SetString("JobTime", value.ToString(CultureInfo.InvariantCulture)); } }
	}

	/// <summary>
	/// The default picks 1 or 0 for a missing key; any stored int other than 1 reads as false.
	/// </summary>
	private static bool GetBool(string key, bool def)
	{
		return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	// Vectors and rotations are stored as their numbers joined by commas.
	private static float[] GetFloats(string key, int count)
	{
		// Both sides use the invariant culture, so the decimal point is always '.' and never
		// collides with the comma separator.
		string[] parts = PlayerPrefs.GetString(key).Split(',');
		float[] v = new float[count];
		if (parts.Length != count) return null;
		// Any part that fails to parse makes the whole read null, so a partly parsed value is
		// never returned.
		for (int i = 0; i < count; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return null;
		return v;
	}

	private static void SetFloats(string key, params float[] v)
	{
		// The "R" format writes each float so that parsing it back yields the same value.
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(v, f => f.ToString("R", CultureInfo.InvariantCulture))));
	}

	private static Quaternion GetQuaternion(string key)
	{
		float[] v = GetFloats(key, 4);
		// A missing or malformed rotation falls back to identity rather than the all-zero
		// quaternion.
		return v == null ? Quaternion.identity : new Quaternion(v[0], v[1], v[2], v[3]);
	}
}

using UnityEngine;

public class SettingMenuButtons : MonoBehaviour
{
	/// <summary>
	/// Takes "QualityHigh", "QualityMedium" or "QualityLow", sets the engine's quality level and
	/// stores the choice without its "Quality" prefix.
	/// </summary>
	public static void SetQuality(string quality)
	{
		string[] levels = { "QualityLow", "QualityMedium", "QualityHigh" };
		int level = System.Array.IndexOf(levels, quality);
		if (level < 0) return;
		QualitySettings.SetQualityLevel(level, true);
		Prefs.Quality = quality.Replace("Quality", string.Empty);
	}
}

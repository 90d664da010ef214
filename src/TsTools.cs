using System;
using System.Globalization;

public static class TsTools
{
	/// <summary>
	/// A dollar amount grouped in thousands: 6000 gives "$6,000", -600 gives "-$600".
	/// </summary>
	public static string MoneyStr(this float money)
	{
		return (money < 0f ? "-" : string.Empty) + "$" + Math.Abs(money).NumberStr();
	}

	/// <summary>
	/// A whole number grouped in thousands: 1234.6 gives "1,235".
	/// </summary>
	public static string NumberStr(this float number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The XP needed to pass the given level.
	/// </summary>
	public static int XpToLevelUp(int level)
	{
		return 1000 * level;
	}
}

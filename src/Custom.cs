using UnityEngine;

namespace Custom
{
	/// <summary>
	/// The cities of the map. Area, spawn point and job names use these names.
	/// </summary>
	public enum Cities
	{
		Istanbul,
		Ankara,
		Izmir
	}

	/// <summary>
	/// Where an upgrade item sits on a truck, in its slot's space.
	/// </summary>
	[System.Serializable]
	public class UpgradePos
	{
		public string truck;
		public int item;
		public Vector3 pos;
		public Vector3 rot;
		public Vector3 scale = Vector3.one;
	}

	/// <summary>
	/// The placement tables of the three upgrade slots, per truck and item.
	/// </summary>
	public class UpgradeTables
	{
		public UpgradePos[] MiddleItemsPos =
		{
			new UpgradePos { truck = "Renault", item = 1, pos = new Vector3(0f, 0.4f, -1.2f) }
		};
		public UpgradePos[] BottomItemsPos =
		{
			new UpgradePos { truck = "Renault", item = 1, pos = new Vector3(0f, -0.3f, 2.1f), scale = new Vector3(1.1f, 1f, 1f) }
		};
		public UpgradePos[] TopItemsPos =
		{
			new UpgradePos { truck = "Renault", item = 1, pos = new Vector3(0f, 1.6f, 0.2f), rot = new Vector3(-5f, 0f, 0f) }
		};
	}
}

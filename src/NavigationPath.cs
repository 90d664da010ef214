using System;
using System.Collections.Generic;
using Custom;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NavigationPath : MonoBehaviour
{
	// Pieces whose spline runs against the driving direction are not straight.
	public bool IsArrowsStraight = true;
	public List<Navigate> NavigateTo = new List<Navigate>();

	/// <summary>
	/// Serializable so instances show in the Unity inspector.
	/// </summary>
	[Serializable]
	public class Navigate
	{
		public Cities From;
		public List<Cities> To = new List<Cities>();
	}
}

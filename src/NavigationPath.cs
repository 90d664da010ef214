using System;
using Custom;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NavigationPath : MonoBehaviour
{
	/// <summary>
	/// Serializable so instances show in the Unity inspector.
	/// </summary>
	[Serializable]
	public class Navigate
	{
	}
}

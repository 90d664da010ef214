using UnityEngine;

public class MenuEnable : MonoBehaviour
{
	// The pause menu's music, also played behind the job result panel.
	public AudioClip song;
}

/*
 * Serializable record holding a Facebook user's ID, display name and score.
 */
using UnityEngine;

[System.Serializable]
public class FacebookData {
	public string ID;
	public string Name;
	public int Score;
}

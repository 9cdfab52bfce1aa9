/*
 * Gives the mission text, tagged when complete, and exits by loading the World level.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour {
	public string Mission;
	public bool m_missionComplete;

	public string GetMissionText() {
		return m_missionComplete ? Mission + " (complete)" : Mission;
	}

	public void ExitDungeon() {
		Application.LoadLevel("World");
	}
}

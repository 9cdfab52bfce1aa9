/*
 * Settings dialog whose Done button disables it and then calls OnDone, which must be set.
 */
using UnityEngine;
using System;

public class GameMenuUI : UIDialog {
	public bool SaveLoadEnabled;
	public Action OnDone;

	private void OnGUI() {
		DrawTitle("Game Settings");
		if (Button(1, "Done")) {
			enabled = false;
			OnDone();
		}
	}
}

/*
 * Start Game loads the Game level at once; Cancel closes the dialog.
 */
using UnityEngine;

public class GameCreationUI : UIDialog {
	private void OnGUI() {
		DrawTitle("New Game");
		if (Button(1, "Start Game")) {
			Application.LoadLevel("Game");
			return;
		}
		CancelGUI(2);
	}
}

using UnityEngine;
using System;

// A dialog that the scene holds disabled until UIManager shows it; it closes by disabling itself
public class UIDialog : MonoBehaviour {
	public Action OnCancel;

	protected static float Row(int row) {
		return GameUI.ButtonHeight + row * (GameUI.ButtonHeight + GameUI.ButtonSpacing);
	}

	protected bool Button(int row, string text) {
		return GUI.Button(new Rect(GameUI.HalfWidth - GameUI.ButtonWidth, Row(row), GameUI.ButtonWidth * 2, GameUI.ButtonHeight), text);
	}

	protected void DrawTitle(string title) {
		GameUI.Setup();
		GameUI.CenteredLabel(GameUI.HalfWidth, Row(0), title);
	}

	protected void CancelGUI(int row) {
		if (GameUI.Button(GameUI.HalfWidth - GameUI.ButtonWidth / 2, Row(row), GameUI.CancelButton) || GameUI.KeyPressed(KeyCommand.Cancel)) {
			enabled = false;
			OnCancel();
		}
	}
}

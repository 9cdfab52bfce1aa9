/*
 * Sets Instance on Awake; ShowDialog enables a dialog so that it starts drawing.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	public static UIManager Instance;

	public UIDialog GameMenu;

	private void Awake() {
		Instance = this;
	}

	public static UIDialog ShowDialog(UIDialog dialog) {
		dialog.enabled = true;
		return dialog;
	}
}

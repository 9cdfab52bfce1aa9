/*
 * Shows one button per wizard name; a click stores that name, closes the dialog and calls OnDone.
 */
using UnityEngine;
using System;

public class WizardSelectUI : UIDialog {
	public string[] Wizards;
	public string SelectedWizard;
	public Action OnDone;

	private void OnGUI() {
		DrawTitle("Choose Your Wizard");
		for (int i = 0; i < Wizards.Length; i++) {
			if (Button(i + 1, Wizards[i])) {
				SelectedWizard = Wizards[i];
				enabled = false;
				OnDone();
			}
		}
	}
}

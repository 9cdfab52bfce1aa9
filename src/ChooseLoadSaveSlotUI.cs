/*
 * Draws a dialog that lists the save slots and reports the pick through OnSlotChosen. The first
 * OnGUI reads each slot's save and auto-save info from SaveLoadXml once and keeps it. Row 0 is the
 * title, then one row per slot, an extra row under a slot that has an auto save when AllowAutoSave
 * is set, and Cancel last.
 */
using UnityEngine;
using System;

// Lists the save slots; when loading, only those that hold a save can be chosen
public class ChooseLoadSaveSlotUI : UIDialog {
	public int Slots;
	public bool IsLoading;
	public bool AllowAutoSave;
	public string Title;
	public Action<int, bool> OnSlotChosen;

	private SaveGameInfo[] m_saves;
	private SaveGameInfo[] m_autoSaves;

	private void OnGUI() {
		if (m_saves == null) {
			m_saves = new SaveGameInfo[Slots];
			m_autoSaves = new SaveGameInfo[Slots];
			for (int i = 0; i < Slots; i++) {
				m_saves[i] = SaveLoadXml.GetSaveGameInfo(i);
				m_autoSaves[i] = SaveLoadXml.GetAutoSaveGameInfo(i);
			}
		}

		DrawTitle(Title);
		int row = 1;
		for (int i = 0; i < Slots; i++) {
			SlotGUI(row++, i, false, m_saves[i]);
			if (AllowAutoSave && m_autoSaves[i] != null) {
				SlotGUI(row++, i, true, m_autoSaves[i]);
			}
		}
		CancelGUI(row);
	}

	private void SlotGUI(int row, int slot, bool autoSave, SaveGameInfo info) {
		string text = string.Format("{0} {1}: {2}", autoSave ? "Auto save" : "Slot", slot + 1, info == null ? "Empty" : info.Description);
		// When loading, an empty slot is drawn as a plain label, so it cannot be chosen.
		if (IsLoading && info == null) {
			GameUI.CenteredLabel(GameUI.HalfWidth, Row(row), text);
		} else if (Button(row, text)) {
			enabled = false;
			OnSlotChosen(slot, autoSave);
		}
	}
}

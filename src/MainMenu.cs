/*
 * Runs the title screen: it reads the last save slot from PlayerPrefs at start, swaps pairs of
 * normal and highlighted textures while the mouse is over fixed hit-box rectangles, and turns
 * clicks into mode changes or scene loads. The Mode property is the one place that shows or hides
 * the menu textures, so every return to the main screen goes through setting it to Main. New game
 * and load game each open the shared save slot dialog once. That dialog's callbacks either pass
 * the chosen slot to FlowController and continue, or go back to Main. Saves below version 17 pass
 * through a wizard selection dialog before loading.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {
	/// <summary>
	/// Only Main reacts to the hit boxes; NewGame and LoadGame last for a single OnGUI pass before
	/// moving to their Select counterparts while the dialog is open.
	/// </summary>
	private enum UIMode {
		Main,
		NewGame,
		NewGameSelect,
		LoadGame,
		LoadGameSelect,
		SelectWizard
	};
	
	public AudioClip Music;				// Music to play while in the main menu
	
	public UIDialog WizardSelectDialog;
	public UIDialog SaveSlotDialog;
	public UIDialog GameCreationDialog;
	
	// Positions of the interactive hit-box areas
	public Rect NewGameRect;
	public Rect LoadGameRect;
	public Rect ContinueGameRect;
	public Rect CreditsRect;
	
	// Option to draw the hit-boxes
	public bool DebugHitBoxes;
	
	// Whether there is a previousy saved game available
	private bool HasPreviousGame;
	
	// The last save file that we had
	private int LastSaveSlot;
	
	/// <summary>
	/// Whether LastSaveSlot is an auto-save slot; it picks which file name Start checks and which
	/// kind of slot Continue loads.
	/// </summary>
	private bool LastSaveAuto;
	
	public bool DebugHideText;
	
	// Buttons that appear when one of the text options is selected
	private Transform m_newGameSelected;
	private Transform m_loadGameSelected;
	private Transform m_continueGameSelected;
	private Transform m_creditsSelected;
	
	// The actual textures that are visible
	private Transform m_newGame;
	private Transform m_loadGame;
	private Transform m_continueGame;
	private Transform m_credits;
	
	// Information about our save games
	private List<string> m_saveGameInfo;
	
	private UIMode m_mode;
	private UIMode Mode {
		get {
			return m_mode;
		}
		// Main shows the normal textures, hides the highlighted ones and shows Continue only when
		// HasPreviousGame is true; every other mode hides all menu textures.
		set {
			m_mode = value;
			switch(m_mode) {
			case UIMode.Main:
				HideButton(m_newGameSelected);
				HideButton(m_loadGameSelected);
				HideButton(m_continueGameSelected);
				HideButton(m_creditsSelected);
				ShowButton(m_newGame);
				ShowButton(m_credits);
				ShowButton(m_loadGame);
				if (HasPreviousGame) {
					ShowButton(m_continueGame);
				} else {
					HideButton(m_continueGame);
				}
				break;
			default:
				HideButton(m_newGameSelected);
				HideButton(m_loadGameSelected);
				HideButton(m_continueGameSelected);
				
				HideButton(m_newGame);
				HideButton(m_continueGame);
				HideButton(m_loadGame);
				HideButton(m_credits);
				HideButton(m_creditsSelected);
				break;					
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		// These must be found before Mode is first set below, because the setter moves them.
		m_newGameSelected = transform.FindChild("mainmenu_new_selected");
		m_continueGameSelected = transform.FindChild("continue_selected");
		m_loadGameSelected = transform.FindChild("loadgame_selected");
		m_creditsSelected = transform.FindChild("credits_selected");
		m_newGame = transform.FindChild("mainmenu_new");
		m_continueGame = transform.FindChild("continue");
		m_loadGame = transform.FindChild("loadgame");
		m_credits = transform.FindChild("credits");
		
		m_settingsButton = GameUI.CreateButtonInfo("Game Settings", IconTypes.Settings);
		
		LastSaveSlot = -1;
		
		// Get the last save file
		HasPreviousGame = false;
		
		// A stored slot counts as a previous game only if its file still exists in the save
		// folder; a missing LastSaveAuto key means a normal save.
		if (PlayerPrefs.HasKey("LastSaveSlot")) {
			LastSaveSlot = PlayerPrefs.GetInt("LastSaveSlot");
			HasPreviousGame = true;
			LastSaveAuto = false;
			if (PlayerPrefs.HasKey("LastSaveAuto")) {
				LastSaveAuto = PlayerPrefs.GetInt("LastSaveAuto") != 0;
			}
			
			string savename = LastSaveAuto ? SaveLoadXml.GetAutoSaveGameFile(LastSaveSlot) : SaveLoadXml.GetSaveGameFile(LastSaveSlot);
			savename = Path.Combine(SaveLoadXml.GetSaveFolder(), savename);
			
			if (!File.Exists(savename)) {
				HasPreviousGame = false;
			}
		}
		
		
		// Set up game settings
		Game.SetMode(GameMode.MainMenu);
		
		// Set only after HasPreviousGame is known, so Continue is shown or hidden correctly.
		Mode = UIMode.Main;
		
		// Start the music
		FlowController.Instance.PlayMusic(Music);
		
		// Make things render normal
		RenderSettings.fog = false;
		RenderSettings.ambientLight = Color.white;
	}
	
	/// <summary>
	/// Hides by moving the transform to local z -5000 and keeps x and y; ShowButton puts it back at
	/// z 100, so nothing is deactivated.
	/// </summary>
	private void HideButton(Transform t) {
		Vector3 p = new Vector3(t.localPosition.x, t.localPosition.y, -5000);
		t.localPosition = p;
	}
	
	private void ShowButton(Transform t) {
		Vector3 p = new Vector3(t.localPosition.x, t.localPosition.y, 100);
		t.localPosition = p;
	}
	
	private void OnGUI() {
		GameUI.Setup();	
		
		if (Mode == UIMode.Main) {
			MainMenuGUI();
			if (!DebugHideText) {
				if (GameUI.Button(GameUI.Width - GameUI.ButtonWidth - GameUI.ButtonSpacing, GameUI.Height - GameUI.ButtonHeight - GameUI.ButtonSpacing, m_settingsButton)) {
					// Disabling this component stops its OnGUI while the game menu is up, with
					// saving and loading turned off there; OnDone re-enables it.
					enabled = false;
					var menu = UIManager.ShowDialog(UIManager.Instance.GameMenu) as GameMenuUI;
					menu.SaveLoadEnabled = false;
					menu.OnDone = () => {
						enabled = true;
					};
				}
			}
		} else if (Mode == UIMode.NewGame) {
			// Switching to NewGameSelect right away keeps the next OnGUI pass from opening the
			// dialog a second time.
			NewGameGUI();
			Mode = UIMode.NewGameSelect;
		} else if (Mode == UIMode.LoadGame) {
			LoadGameGUI();
			Mode = UIMode.LoadGameSelect;
		} 

		
		if (!DebugHideText) {
			GameUI.Label(GameUI.Width - 4, 0, GoogleAnalytics.Instance.AppVersion, TextAlignment.Right);
			GameUI.Label(4, GameUI.Height - 12, "Copyright 2013 Example Studio");
		}
	}

	private void NewGameGUI() {
		// Auto-save slots are excluded here. Choosing a slot records it in FlowController with
		// LoadGame false and opens game creation; cancelling either dialog returns to Main.
		ChooseLoadSaveSlotUI dlg = UIManager.ShowDialog(SaveSlotDialog) as ChooseLoadSaveSlotUI;
		dlg.IsLoading = false;
		dlg.AllowAutoSave = false;
		dlg.Title = "Choose Game Slot";
		dlg.OnSlotChosen = (slot, autoSave) => {

			FlowController.Instance.LoadGame = false;
			FlowController.Instance.SaveSlot = slot;
			
			var createDlg = UIManager.ShowDialog(GameCreationDialog);
			createDlg.OnCancel = () => {
				Mode = UIMode.Main;
			};
		};
		
		dlg.OnCancel = () => {
			Mode = UIMode.Main;
		};
	}

	private string GetWorldSizeDescription(GameWorldSize size) {
		switch(size) {
		case GameWorldSize.Tiny:
			return "Short and simple. A few hours to complete.";
		case GameWorldSize.Small:
			return "A decent size, lots to see.";
		default:
			return "Standard sized world.";
		case GameWorldSize.Large:
			return "Provide dozens of hours of exploration.";
		case GameWorldSize.Huge:
			return "Huge. You have been warned.";
		case GameWorldSize.Enormous:
			return "This world is kind of silly large.";
		}
	}
	
	private void LoadGame(int slot, bool autoSave) {
		// The wizard dialog loads the game only once it reports done, and SelectWizard keeps the
		// menu textures hidden meanwhile.
		var saveInfo = autoSave ? SaveLoadXml.GetAutoSaveGameInfo (slot) : SaveLoadXml.GetSaveGameInfo (slot);
		var savedGameVersion = SaveLoadXml.GetVersionFromInfo (saveInfo);
		if (savedGameVersion < 17) {
			WizardSelectUI dlg = UIManager.ShowDialog(WizardSelectDialog) as WizardSelectUI;
			dlg.OnDone = () => {
				LoadGameNow(slot, autoSave);
			};
			Mode = UIMode.SelectWizard;
			
			// Show select wizard dialog
		} else {
			LoadGameNow(slot, autoSave);
		}
	}

	private void LoadGameNow(int slot, bool autoSave) {
		// FlowController carries the load flag, slot and auto-save choice into the Game scene.
		FlowController.Instance.LoadGame = true;
		FlowController.Instance.SaveSlot = slot;
		FlowController.Instance.AutoSave = autoSave;
		Application.LoadLevel("Game");
	}
	
	private void LoadGameGUI() {
		ChooseLoadSaveSlotUI dlg = UIManager.ShowDialog(SaveSlotDialog) as ChooseLoadSaveSlotUI;
		dlg.IsLoading = true;
		dlg.AllowAutoSave = true;
		dlg.OnSlotChosen = (slot, autoSave) => {
			LoadGame(slot, autoSave);
		};
		dlg.OnCancel = () => {
			Mode = UIMode.Main;
		};
	}
	
	private void MainMenuGUI() {
		// Each option follows one pattern: inside its rectangle the highlighted texture replaces
		// the normal one and releasing the left button acts; outside, the normal texture is
		// restored every pass.
		if (NewGameRect.Contains(GameUI.MousePosition)) {
			ShowButton(m_newGameSelected);
			HideButton(m_newGame);
			if (GameUI.GetMouseButtonUp(0)) {
				Mode = UIMode.NewGame;
				GameUI.Click();
			}
		} else {
			ShowButton(m_newGame);
			HideButton(m_newGameSelected);
		}
		
		// Continue is only tested when Start found the save file, and loads that slot through
		// LoadGame.
		if (HasPreviousGame) {
			if (ContinueGameRect.Contains(GameUI.MousePosition)) {
				ShowButton(m_continueGameSelected);
				HideButton(m_continueGame);
				
				if (GameUI.GetMouseButtonUp(0)) {
					GameUI.Click();
					LoadGame(LastSaveSlot, LastSaveAuto);
				}
			} else {
				ShowButton(m_continueGame);
				HideButton(m_continueGameSelected);
			}
		}
		
		if (LoadGameRect.Contains(GameUI.MousePosition)) {
			ShowButton(m_loadGameSelected);
			HideButton(m_loadGame);
			if (GameUI.GetMouseButtonUp(0)) {
				GameUI.Click();
				Mode = UIMode.LoadGame;
			}
		} else {
			ShowButton(m_loadGame);
			HideButton(m_loadGameSelected);
		}

		if (CreditsRect.Contains(GameUI.MousePosition)) {
			ShowButton(m_creditsSelected);
			HideButton(m_credits);
			if (GameUI.GetMouseButtonUp(0)) {
				Application.LoadLevel("Credits");
			}
		}
		else
		{
			ShowButton(m_credits);
			HideButton(m_creditsSelected);
		}
		
		// Quarter-opaque boxes let the rectangles be lined up with the artwork.
		if (DebugHitBoxes) {
			GUI.color = new Color(1f, 1f, 1f, 0.25f);
			GUI.Box(NewGameRect, string.Empty);
			GUI.Box(LoadGameRect, string.Empty);
			GUI.Box(ContinueGameRect, string.Empty);
			GUI.Box(CreditsRect, string.Empty);
		}
	}
	
	private ButtonInfo m_settingsButton;

}

/*
 * Drives the main menu by feeding input lines to Program.Step and checks the printed draw calls
 * for each path: choosing a new-game slot, listing and loading saves, the wizard choice for an old
 * save, continue, credits and settings. Each test gets its own temporary persistent data folder
 * with an empty Saves directory. Tests run one at a time because they share the console, the
 * static data path and scene singletons.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public partial class Jobs {
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a fresh folder and its saves do
	/// not leak into other tests.
	/// </summary>
	private string m_dir = Directory.CreateTempSubdirectory().FullName;

	public Jobs() {
		// Points SaveLoadXml's save folder at this test's directory.
		Application.persistentDataPath = m_dir;
		Directory.CreateDirectory(Path.Combine(m_dir, "Saves"));
	}

	/// <summary>
	/// Removes any FlowController left from an earlier load before loading the level.
	/// </summary>
	private static void Load(string level) {
		if (FlowController.Instance) {
			UnityEngine.Object.Destroy(FlowController.Instance.gameObject);
		}
		Program.Load(level);
	}

	/// <summary>
	/// Runs each line through Program.Step in order and returns all console output written
	/// meanwhile; the console stays redirected afterwards.
	/// </summary>
	private static string Run(params string[] lines) {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		foreach (string line in lines) {
			Program.Step(line);
		}
		return output.ToString();
	}

	/// <summary>
	/// Writes a minimal save whose description is "Day N", so version 20 is listed as Day 20.
	/// </summary>
	private void Save(string file, int version) {
		File.WriteAllText(Path.Combine(m_dir, "Saves", file), $"<SaveGame><Version>{version}</Version><Description>Day {version}</Description></SaveGame>");
	}

	/// <summary>
	/// Records the last saved slot and whether it was an auto-save (1) or a manual save (0).
	/// </summary>
	private void LastSave(int slot, int auto = 0) {
		File.WriteAllText(Path.Combine(m_dir, "prefs.txt"), $"LastSaveSlot={slot}\nLastSaveAuto={auto}");
	}

	[Fact]
	public void MainMenuShowsEntriesAndPlaysMusic() {
		Load("MainMenu");
		// Hovering at (400, 390) highlights New Game, as the selected sprite shows.
		string o = Run("mouse 400 390");
		Assert.Contains("Audio play menu_music (loop)", o);
		Assert.Contains("Label (764, 0, 32, 20) v1.0", o);
		Assert.Contains("Copyright 2013", o);
		Assert.Contains("[Settings] Game Settings", o);
		Assert.Contains("Sprites mainmenu_new_selected loadgame credits", o);

		// No previous game: Load Game still lists the slots
		o = Run("click 400 440", "wait 0.1", "wait 0.1");
		Assert.Contains("Slot 1: Empty", o);
	}

	[Fact]
	public void NewGameChoosesSlotThenCreatesGame() {
		// An auto-save exists, yet the new-game slot chooser must not list it.
		Save("autosave0.xml", 20);
		Load("MainMenu");
		string o = Run("click 400 390", "wait 0.1", "wait 0.1");
		Assert.Contains("Label (336, 32, 128, 20) Choose Game Slot", o);
		Assert.DoesNotContain("Auto save", o);

		// This click leaves the chooser; New Game's sprite shows unselected again.
		o = Run("click 400 200", "wait 0.1");
		Assert.Contains("Sprites mainmenu_new loadgame credits", o);

		// Slot 1 sits in the row at y 120; picking it starts a new game there and shows Start
		// Game.
		o = Run("click 400 390", "wait 0.1", "wait 0.1", "click 400 120", "wait 0.1", "wait 0.1");
		Assert.False(FlowController.Instance.LoadGame);
		Assert.Equal(1, FlowController.Instance.SaveSlot);
		Assert.Contains("Button (240, 72, 320, 32) Start Game", o);
		o = Run("click 400 120", "wait 0.1");
		Assert.Contains("Sprites mainmenu_new loadgame credits", o);

		// Slot 0 at y 80, then Start Game at the same y, loads the Game level.
		o = Run("click 400 390", "wait 0.1", "wait 0.1", "click 400 80", "wait 0.1", "wait 0.1", "click 400 80");
		Assert.Contains("Level Game", o);
	}

	[Fact]
	public void LoadGameListsSavesAndLoadsTheChosenOne() {
		// The list numbers slots from one, so empty slot 0 shows as Slot 1, autosave0 as Auto save
		// 1 and save1 as Slot 2.
		Save("save1.xml", 17);
		Save("autosave0.xml", 20);
		LastSave(1);
		Load("MainMenu");
		string o = Run("click 400 440", "wait 0.1", "wait 0.1");
		Assert.Contains("Label (348, 72, 104, 20) Slot 1: Empty", o);
		Assert.Contains("Button (240, 112, 320, 32) Auto save 1: Day 20", o);
		Assert.Contains("Button (240, 152, 320, 32) Slot 2: Day 17", o);

		// The first click lands on the empty slot's label, which is not a button; the second picks
		// auto-save slot 0.
		o = Run("click 400 80", "click 400 120");
		Assert.True(FlowController.Instance.LoadGame);
		Assert.Equal(0, FlowController.Instance.SaveSlot);
		Assert.True(FlowController.Instance.AutoSave);
		Assert.Contains("Level Game", o);
	}

	[Fact]
	public void OldSaveAsksForWizardFirst() {
		// This version 16 save leads to the wizard chooser instead of loading the game straight
		// away.
		Save("save0.xml", 16);
		LastSave(0);
		Load("MainMenu");
		string o = Run("click 400 440", "wait 0.1", "wait 0.1", "click 400 80", "wait 0.1", "wait 0.1");
		Assert.Contains("Choose Your Wizard", o);
		Assert.DoesNotContain("Level Game", o);

		WizardSelectUI wizards = GameObject.Find("WizardSelectUI").GetComponent<WizardSelectUI>();
		// Picking the first wizard row records Ice Wizard and then loads the game.
		o = Run("click 400 120");
		Assert.Equal("Ice Wizard", wizards.SelectedWizard);
		Assert.Contains("Level Game", o);
	}

	[Fact]
	public void ContinueLoadsTheLastSave() {
		// The last-save record alone does not show Continue; it appears only once save2.xml
		// exists.
		LastSave(2);
		Load("MainMenu");
		Assert.DoesNotContain("continue", Run("mouse 0 0"));

		Save("save2.xml", 17);
		Load("MainMenu");
		Assert.Contains("Sprites mainmenu_new loadgame continue_selected credits", Run("mouse 400 490"));
		string o = Run("click 400 490");
		Assert.Equal(2, FlowController.Instance.SaveSlot);
		Assert.False(FlowController.Instance.AutoSave);
		Assert.Contains("Level Game", o);

		// With the auto flag set, Continue follows autosave2.xml instead.
		LastSave(2, 1);
		Load("MainMenu");
		Assert.DoesNotContain("continue", Run("mouse 0 0"));
		Save("autosave2.xml", 17);
		Load("MainMenu");
		Run("click 400 490");
		Assert.True(FlowController.Instance.AutoSave);
	}

	[Fact]
	public void CreditsLoadsCredits() {
		Load("MainMenu");
		Assert.Contains("Level Credits", Run("click 400 540"));
	}

	[Fact]
	public void GameSettingsMenuReturnsToMainMenu() {
		Load("MainMenu");
		MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();
		// The bottom-right button opens the game menu with saving and loading off and disables the
		// main menu until Done is clicked.
		string o = Run("click 700 570", "wait 0.1");
		Assert.False(menu.enabled);
		Assert.False(UIManager.Instance.GameMenu.GetComponent<GameMenuUI>().SaveLoadEnabled);
		Assert.Contains("Button (240, 72, 320, 32) Done", o);

		Run("click 400 80");
		Assert.True(menu.enabled);
		// The main menu draws again on the next frame.
		Assert.Contains("[Settings] Game Settings", Run("wait 0.1"));
	}
}

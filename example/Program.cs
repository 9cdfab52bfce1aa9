// Plays the Unity player's part: builds the scenes' objects (art is a blank placeholder), runs a frame
// after each input line and prints what the GUI draws and the level when it changes.
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Name of the level whose objects Loaded last built; null makes the next Loaded call build
	/// again even if the name is unchanged.
	/// </summary>
	private static string s_level;

	public static void Main(string[] args) {
		// The first argument is required; it becomes the folder where PlayerPrefs looks for
		// prefs.txt.
		Application.persistentDataPath = args[0];
		Load("MainMenu");
		string line;
		// Each input line runs exactly one frame, and the loop ends at the end of input.
		while ((line = Console.ReadLine()) != null) {
			Step(line);
		}
	}

	public static void Step(string line) {
		// The first word picks the command and rest is everything after it, trimmed; an empty or
		// unknown command only runs a 0.1 s frame.
		string[] words = line.Split(' ');
		string rest = line.Substring(words[0].Length).Trim();
		float deltaTime = 0.1f;
		switch (words[0]) {
		case "click":
			// Releases button 0 for this frame only, since Host.Frame clears it afterwards; the
			// mouse position is then set as for "mouse".
			Input.mouseButtonUp = 0;
			goto case "mouse";
		case "mouse":
			// Input y counts up from the bottom: "mouse 350 200" stores (350, 400) on the 600-high
			// screen, and GUI.Button flips it back to 200.
			Input.mousePosition = new Vector3(float.Parse(words[1]), Screen.height - float.Parse(words[2]), 0);
			break;
		case "key":
			// The rest must be a KeyCode name such as Escape or M; anything else throws.
			Input.keyDown = Enum.Parse<KeyCode>(rest);
			break;
		case "wait":
			// Lengthens only this frame, so Time.time moves on by the given number of seconds.
			deltaTime = float.Parse(rest);
			break;
		case "message":
			MessageLog.AddMessage(rest);
			break;
		case "status":
			// Status lines are dropped unless MessageLog.Instance tests true.
			if (MessageLog.Instance) {
				MessageLog.SetStatus(rest);
			}
			break;
		}

		// The printed time is the time after this frame, because Host.Frame adds deltaTime first.
		Console.WriteLine("== {0} (time {1:0.##})", line, Time.time + deltaTime);
		Host.Frame(deltaTime);
		GameObject menu = GameObject.Find("MainMenu");
		if (menu) {
			// Names the MainMenu object's direct children whose local z is above zero; skipped
			// when no object of that name is live.
			Console.WriteLine("Sprites " + string.Join(" ", menu.transform.Cast<Transform>().Where(t => t.localPosition.z > 0).Select(t => t.name)));
		}
		// Picks up a level loaded during the frame, such as Game from the Start Game button, and
		// builds its objects.
		Loaded();
	}

	public static void Load(string level) {
		Application.LoadLevel(level);
		// Clearing the remembered name makes Loaded build the scene even when the same level is
		// loaded again.
		s_level = null;
		Loaded();
	}

	private static void Loaded() {
		if (Application.loadedLevelName == s_level) {
			return;
		}
		s_level = Application.loadedLevelName;
		Console.WriteLine("Level " + s_level);
		// Only these two names have scenes; any other level is announced and left empty.
		if (s_level == "MainMenu") {
			MainMenuScene();
		} else if (s_level == "Game") {
			GameScene();
		}
	}

	private static GameObject Child(GameObject parent, string name) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	private static T Dialog<T>(UIManager ui) where T : UIDialog, new() {
		// Named after its type and disabled: its Awake has already run, but it neither starts nor
		// draws until UIManager.ShowDialog enables it.
		T dialog = Child(ui.gameObject, typeof(T).Name).AddComponent<T>();
		dialog.enabled = false;
		return dialog;
	}

	private static void MainMenuScene() {
		GameObject flow = new GameObject("FlowController");
		// FlowController plays music and clicks through this AudioSource on its own object.
		flow.AddComponent<AudioSource>();
		flow.AddComponent<FlowController>().ClickSound = new AudioClip { name = "click" };
		new GameObject("GoogleAnalytics").AddComponent<GoogleAnalytics>().AppVersion = "v1.0";

		UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
		ui.GameMenu = Dialog<GameMenuUI>(ui);
		ChooseLoadSaveSlotUI slots = Dialog<ChooseLoadSaveSlotUI>(ui);
		slots.Slots = 3;
		slots.Title = "Load Game";
		WizardSelectUI wizards = Dialog<WizardSelectUI>(ui);
		wizards.Wizards = new[] { "Fire Wizard", "Ice Wizard", "Storm Wizard" };

		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.Music = new AudioClip { name = "menu_music" };
		menu.SaveSlotDialog = slots;
		menu.WizardSelectDialog = wizards;
		menu.GameCreationDialog = Dialog<GameCreationUI>(ui);
		menu.NewGameRect = new Rect(300, 380, 200, 40);
		menu.LoadGameRect = new Rect(300, 430, 200, 40);
		menu.ContinueGameRect = new Rect(300, 480, 200, 40);
		menu.CreditsRect = new Rect(300, 530, 200, 40);
		// Gives eight children in all, a plain sprite and a _selected sprite for each menu entry.
		foreach (string sprite in new[] { "mainmenu_new", "loadgame", "continue", "credits" }) {
			Child(menu.gameObject, sprite);
			Child(menu.gameObject, sprite + "_selected");
		}
	}

	// One 5 x 4 floor: E entrance, X exit, M an item, # rock; a closed secret door between
	// map cells (0, 2) and (1, 2). The party has explored all but the bottom row.
	private static void GameScene() {
		GameObject dungeonObject = new GameObject("Dungeon");
		Dungeon dungeon = dungeonObject.AddComponent<Dungeon>();
		BlockGridManager grid = dungeonObject.AddComponent<BlockGridManager>();
		dungeon.Width = 5;
		dungeon.Height = 4;
		dungeon.Style.Settings.floorsGoDown = true;

		DungeonGenerator.Map map = new DungeonGenerator.Map();
		string[] rows = { "E....", ".#M#.", "....X", "#...." };
		for (int y = 0; y < 4; y++) {
			for (int x = 0; x < 5; x++) {
				char c = rows[y][x];
				Point p = new Point(x, y);
				if (c == '#') {
					continue;
				}
				map.Cells[p] = new DungeonGenerator.Cell();
				// Map Y grows southwards but grid Y grows northwards, so row y becomes grid y 3 -
				// y: the entrance at map (0, 0) is grid (0, 3), where the party starts. The bottom
				// row and rock cells stay unvisited.
				if (y < 3) {
					grid.Visit(new Point(x, 3 - y));
				}
				// E gives 0 (Entrance), X gives 1 (Exit) and M gives 3 (Misc); any other character
				// gives -1 and no special cell.
				int type = "EX_M".IndexOf(c);
				if (type >= 0) {
					map.SpecialCells.Add(new DungeonGenerator.SpecialCell { Location = p, Type = (DungeonGenerator.SpecialCellType)type });
				}
			}
		}
		foreach (Point p in map.CellLocations) {
			for (int d = 0; d < 4; d++) {
				// Each side that faces rock or the map's edge gets a wall, bit d for Direction d:
				// the entrance at (0, 0) gets North 1 and West 8, so Walls is 9.
				if (!map.Cells.ContainsKey(map.MoveTo(p, (DungeonGenerator.Direction)d))) {
					map[p].Walls |= 1 << d;
				}
			}
		}
		// The secret door is set on both cells, as East (2) of (0, 2) and West (8) of (1, 2), each
		// time as both wall and door.
		map[new Point(0, 2)].Walls |= 2;
		map[new Point(0, 2)].Doors |= 2;
		map[new Point(1, 2)].Walls |= 8;
		map[new Point(1, 2)].Doors |= 8;
		// One tower with one floor, so every tower-floor index is 0 and the single Objects and
		// Monsters entries serve it.
		dungeon.Floors = new DungeonGenerator.Map[,] { { map } };

		GridTransform door = Child(dungeonObject, "SecretDoor").AddComponent<GridTransform>();
		// Grid (0, 1) is map cell (0, 2) under the 3 - y flip.
		door.Position = new Point(0, 1);
		door.Direction = GridDirection.South;
		door.gameObject.AddComponent<MovingDoor>();
		dungeon.SecretDoors.Add(door);

		GameObject objects = Child(dungeonObject, "Objects");
		GameObject sw = Child(objects, "Switch");
		// Local x and z are the grid cell BlockGridManager reads: the switch is grid (2, 3), which
		// is map (2, 0), and the item below is grid (2, 2), which is map (2, 1), the M cell.
		sw.transform.localPosition = new Vector3(2, 0, 3);
		sw.AddComponent<Switch>().Dir = GridDirection.North;
		GameObject item = Child(objects, "Item");
		// Layer 8 puts the item under GameManager.Layers.AnyItemMask (256).
		item.layer = GameManager.Layers.Item;
		item.transform.localPosition = new Vector3(2, 0, 2);
		GameObject monsters = Child(dungeonObject, "Monsters");
		// Grid (4, 3) is map (4, 0), in the explored top row.
		Child(monsters, "Monster").AddComponent<GridTransform>().Position = new Point(4, 3);
		dungeon.DynamicObjects = new[] { objects.transform };
		dungeon.Monsters = new[] { monsters.transform };

		GameObject adventure = new GameObject("AdventureManager");
		MissionManager missions = adventure.AddComponent<MissionManager>();
		missions.Mission = "Find the amulet";
		missions.m_missionComplete = true;
		adventure.AddComponent<TurnManager>();

		GameObject party = new GameObject("Party");
		GridTransform gt = party.AddComponent<GridTransform>();
		// The party starts on the entrance, facing East.
		gt.Position = new Point(0, 3);
		gt.Direction = GridDirection.East;
		party.AddComponent<PartyComponent>().Party.Members.Add(new Creature { HitPoints = 10, Skills = { new Skill { Name = "Detect Monsters" } } });
		party.AddComponent<PlayerController>();
		MapUI mapUI = party.AddComponent<MapUI>();
		// Hidden until PlayerController sees the M key.
		mapUI.enabled = false;
		mapUI.PlayerTransform = gt;
		mapUI.Background = new Texture { name = "map_background" };
		mapUI.BackgroundWidth = 300;
		mapUI.BackgroundHeight = 300;
		mapUI.MapRect = new Rect(270, 170, 260, 260);
		mapUI.MapIconSpacing = 16;
		mapUI.FlashRate = 2;
		mapUI.MapIcons = new TextureAtlas { Texture = new Texture { name = "mapicons" } };
		string icons = "player player_north player_east player_south player_west exit entrance teleporter object dot switch_n switch_e switch_s switch_w";
		foreach (string name in Enumerable.Range(0, 256).Select(i => string.Format("mapicon_{0:000}", i)).Concat(icons.Split(' '))) {
			// Each name takes the next index in a grid of 32 columns of 16-unit icons: index 256,
			// "player", sits at Rect (0, 128) with UV origin (0, 0.5); there are 270 entries in
			// all.
			int i = mapUI.MapIcons.Entries.Count;
			mapUI.MapIcons.Entries.Add(new TextureAtlasEntry { Name = name, Rect = new Rect(i % 32 * 16, i / 32 * 16, 16, 16), UvRect = new Rect(i % 32 / 32f, i / 32 / 16f, 1 / 32f, 1 / 16f) });
		}

		MessageLog log = new GameObject("MessageLog").AddComponent<MessageLog>();
		log.Lifetime = 5;
		log.Position = new Vector2(10, 10);
		log.LineHeight = 20;
		log.LineSpacing = 20;
	}
}

/*
 * Opens the map in the Game level and checks the drawn icons, their cells and tints, plus
 * auto-move, the exit button, and the message log and status lines. Map cell (x, y) is drawn as a
 * 16-pixel square with its top-left corner at (358 + 16x, 266 + 16y), so each check matches a draw
 * call by position and by the icon's UV rectangle in the map atlas.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public partial class Jobs {
	/// <summary>
	/// Pressing M makes PlayerController enable the party's MapUI, which is returned for the
	/// checks.
	/// </summary>
	private static MapUI OpenMap() {
		Load("Game");
		Run("key M");
		return GameObject.Find("Party").GetComponent<MapUI>();
	}

	/// <summary>
	/// Cell (2, 1) gives "(390, 282, 16, 16)".
	/// </summary>
	private static string At(int x, int y) {
		return string.Format("({0}, {1}, 16, 16)", 358 + 16 * x, 266 + 16 * y);
	}

	/// <summary>
	/// Builds the exact draw-call text for an atlas icon at a cell, looking the icon up by name for
	/// its UV rectangle.
	/// </summary>
	private static string Icon(MapUI ui, string name, int x, int y) {
		return "DrawTextureWithTexCoords " + At(x, y) + " mapicons " + ui.MapIcons.Entries[ui.MapIcons.FindIndex(name)].UvRect;
	}

	[Fact]
	public void MapShowsTheExploredFloor() {
		MapUI ui = OpenMap();
		string o = Run("wait 0.1");
		Assert.Contains(Icon(ui, "mapicon_009", 0, 0) + "\n", o);
		Assert.Contains(Icon(ui, "mapicon_014", 0, 2) + "\n", o);
		// Nothing at all is drawn in cell (1, 3).
		Assert.DoesNotContain(At(1, 3), o);
		Assert.Contains(Icon(ui, "entrance", 0, 0), o);
		Assert.Contains(Icon(ui, "exit", 4, 2), o);
		Assert.Contains(Icon(ui, "object", 2, 1), o);
		// The switch starts off and is tinted red.
		Assert.Contains(Icon(ui, "switch_n", 2, 0) + " RGBA(1, 0, 0, 1)", o);
		Assert.Contains(Icon(ui, "player_west", 0, 0) + " RGBA(0, 1, 0, ", o);
		Assert.Contains(Icon(ui, "player", 4, 0) + " RGBA(1, 0, 0, ", o);
		// The mission text is drawn with its complete tag.
		Assert.Contains("Label (250, 150, 300, 60) Find the amulet (complete)", o);
	}

	[Fact]
	public void MapFollowsDoorsJammersSwitchesAndSkills() {
		MapUI ui = OpenMap();
		Dungeon dungeon = Dungeon.Instance;
		// Each change below shows on the next drawn frame: an opened secret door, floors going up,
		// a jammer of range 2 at (4, 3), the switch turned on and a downed party member.
		dungeon.SecretDoors[0].GetComponent<MovingDoor>().IsOpen = true;
		dungeon.Style.Settings.floorsGoDown = false;
		GameObject jammer = new GameObject("Jammer");
		jammer.AddComponent<GridTransform>().Position = new Point(4, 3);
		dungeon.Jammers.Add(jammer.AddComponent<Jammer>());
		dungeon.Jammers[0].Range = 2;
		GameObject.Find("Switch").GetComponent<Switch>().State = true;
		GameObject.Find("Party").GetComponent<PartyComponent>().Party.Members[0].HitPoints = 0;

		string o = Run("wait 0.1");
		Assert.Contains(Icon(ui, "mapicon_044", 0, 2), o);
		// Cells near the jammer are left undrawn.
		Assert.DoesNotContain(At(3, 0), o);
		Assert.DoesNotContain(At(4, 1), o);
		// With floors going up, the entrance and exit icons trade places.
		Assert.Contains(Icon(ui, "exit", 0, 0), o);
		Assert.Contains(Icon(ui, "entrance", 4, 2), o);
		Assert.Contains(Icon(ui, "switch_n", 2, 0) + " RGBA(0, 1, 0, 1)", o);
		// No red tint remains anywhere in the frame.
		Assert.DoesNotContain("RGBA(1, 0, 0", o);
	}

	[Fact]
	public void AutoMoveWalksTheExploredWay() {
		MapUI ui = OpenMap();
		GridTransform party = ui.PlayerTransform;
		// This click toggles auto-move; clicking it twice later leaves auto-move off.
		Run("click 150 400");
		// (382, 322) falls in cell (1, 3), which gets no yellow path dot, while (366, 306) falls
		// in cell (0, 2) and shows a dot at (0, 1) on the way there.
		Assert.DoesNotContain("RGBA(1, 1, 0, 0.5)", Run("mouse 382 322"));
		Assert.Contains(Icon(ui, "dot", 0, 1) + " RGBA(1, 1, 0, 0.5)", Run("mouse 366 306"));

		// Clicking that target closes the map; three frames later the party stands at (0, 1)
		// facing south, one turn on.
		Run("click 366 306", "wait 0.1", "wait 0.1", "wait 0.1");
		Assert.False(ui.enabled);
		Assert.Equal(new Point(0, 1), party.Position);
		Assert.Equal(GridDirection.South, party.Direction);
		Assert.Equal(1, TurnManager.Instance.Turn);

		string o = Run("key M", "click 150 400", "click 150 400", "mouse 366 282");
		// Only output after the last "==" counts, so earlier draws in this run are ignored.
		Assert.Contains("[Move] Auto Move", o.Substring(o.LastIndexOf("==")));
		Assert.DoesNotContain("RGBA(1, 1, 0, 0.5)", o.Substring(o.LastIndexOf("==")));
	}

	[Fact]
	public void ExitDungeonShowsWhenTheMissionIsComplete() {
		OpenMap();
		MissionManager missions = GameObject.Find("AdventureManager").GetComponent<MissionManager>();
		// The exit button follows the mission flag, which the test sets directly.
		missions.m_missionComplete = false;
		Assert.DoesNotContain("Exit Dungeon", Run("wait 0.1"));

		missions.m_missionComplete = true;
		Assert.Contains("[World] Exit Dungeon RGBA(1, 1, 1, ", Run("wait 0.1"));
		// Clicking the exit button loads the World level.
		Assert.Contains("Level World", Run("click 400 400"));
	}

	[Fact]
	public void MapOpensOnKeyAndClosesOnClickOrCancel() {
		MapUI ui = OpenMap();
		Assert.True(ui.enabled);
		// A click at (100, 100) keeps the map open, one at the centre (400, 300) closes it, and
		// Escape closes it too.
		Run("click 100 100");
		Assert.True(ui.enabled);
		Run("click 400 300");
		Assert.False(ui.enabled);
		Run("key M");
		Assert.True(ui.enabled);
		Run("key Escape");
		Assert.False(ui.enabled);
	}

	[Fact]
	public void MessagesShowFadeAndExpire() {
		Load("Game");
		MessageLog log = MessageLog.Instance;
		int count = 0;
		// Counts each message as OnNewMessage reports it.
		log.OnNewMessage += m => count++;
		MessageLog.AddMessage("Hello");
		MessageLog.AddMessage("Hit", Color.red);
		string o = Run("wait 0.1");
		Assert.Equal(2, count);
		Assert.Contains("Label (10, 30, 800, 20) <color=#FFFFFFFF>Hello</color>\n", o);
		Assert.Contains("Label (10, 50, 800, 20) <color=#FF0000FF>Hit</color>", o);
		// After 3 seconds Hello's alpha is below 1; 2 seconds later it is gone while Hit still
		// shows.
		Assert.Contains("<color=#FFFFFFFF>Hello</color> RGBA(1, 1, 1, 0.", Run("wait 3"));
		o = Run("wait 2");
		Assert.DoesNotContain("Hello", o);
		Assert.Contains("Hit", o);
		MessageLog.ClearMessages();
		Assert.DoesNotContain("Hit", Run("wait 0.1"));

		// A second MessageLog destroys itself, so Instance stays the first one.
		GameObject second = new GameObject("MessageLog");
		second.AddComponent<MessageLog>();
		Assert.False(second);
		Assert.Same(log, MessageLog.Instance);

		// Adding a message after leaving the Game level must not throw.
		Load("MainMenu");
		MessageLog.AddMessage("Nobody reads this");
	}

	[Fact]
	public void StatusLinesShowAndMoveUpInBattle() {
		Load("Game");
		MessageLog.SetStatus("Your turn");
		// A single status line is drawn at y 120.
		Assert.Contains("Label (364, 120, 72, 20) Your turn", Run("wait 0.1"));

		// In battle, status lines are drawn from y 410 in 20-pixel rows instead.
		TurnManager.Instance.Mode = TurnManager.TurnModes.Battle;
		MessageLog.SetStatus(new List<string> { "Attack", "Defend" });
		string o = Run("wait 0.1");
		Assert.Contains("Label (376, 410, 48, 20) Attack", o);
		Assert.Contains("Label (376, 430, 48, 20) Defend", o);

		// Clearing the status removes every line from the next frame.
		MessageLog.ClearStatus();
		Assert.DoesNotContain("Defend", Run("wait 0.1"));
	}
}

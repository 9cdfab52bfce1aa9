/*
 * Draws the explored map of the party's current floor as a GUI overlay and lets the player pick a
 * destination for automatic movement. Each OnGUI pass rebuilds everything from the dungeon: wall
 * and door icons, special cells, switches, a flashing player marker and, when allowed, monster
 * markers. It skips cells not yet visited or near an active jammer. Floors share one global grid,
 * offset by tower and floor index with a one-cell gap, and map Y is flipped against it. In MoveTo
 * mode the hovered cell gives a path over explored cells, which becomes turn and step actions for
 * PlayerController; the map closes by disabling itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;

public class MapUI : MonoBehaviour {
	public Texture Background;
	public float BackgroundWidth;
	public float BackgroundHeight;

	public bool ShowAll;
	public bool ShowMonsters;
	
	public float FlashRate;
	
	public TextureAtlas MapIcons;
	
	public Rect MapRect;
	public float MapIconSpacing;
	
	public Color SwitchOn = Color.green;
	public Color SwitchOff = Color.red;
	
	public GridTransform PlayerTransform;
	
	Dungeon m_dungeon;
	BlockGridManager m_grid;
	MissionManager m_missions;	
	private MapMode m_mode;
	
	int m_pointIcon;
	
	int[] m_iconMapping;
	int [] m_playerIcons;
	int m_floorDownArrow;
	int m_floorUpArrow;
	int m_teleporter;
	int m_object;
	int m_dot;
	
	int[] m_switches;
	
	ButtonInfo m_moveButton;
	ButtonInfo m_completedButton;
	
	ExploredMap m_exploredMap;
	WorldPath m_currentPath;
	
	private enum MapMode {
		Default,
		MoveTo
	}
	
	private void Start() {
		m_missions = GameObject.Find("AdventureManager").GetComponent<MissionManager>();
		m_dungeon = GameObject.Find("Dungeon").GetComponent<Dungeon>();
		m_grid = GameObject.Find("Dungeon").GetComponent<BlockGridManager>();
		
		// Table from a 0 to 255 wall-and-door code, built in OnGUI, to the atlas entries
		// mapicon_000 to mapicon_255.
		m_iconMapping = new int[256];
		
		for (int i = 0; i < m_iconMapping.Length; i++) {
			string n = string.Format("mapicon_{0:000}", i);
			m_iconMapping[i] = MapIcons.FindIndex(n);
		}
		
		m_pointIcon = MapIcons.FindIndex("player");
		
		m_playerIcons = new int[]{
			MapIcons.FindIndex ("player_north"),
			MapIcons.FindIndex ("player_east"),
			MapIcons.FindIndex ("player_south"),
			MapIcons.FindIndex ("player_west"),
		};
		m_floorDownArrow = MapIcons.FindIndex ("exit");
		m_floorUpArrow = MapIcons.FindIndex("entrance");
		m_teleporter = MapIcons.FindIndex("teleporter");
		m_object = MapIcons.FindIndex("object");
		
		m_dot = MapIcons.FindIndex("dot");
		
		m_switches = new int[] {
			MapIcons.FindIndex ("switch_n"),
			MapIcons.FindIndex ("switch_e"),
			MapIcons.FindIndex ("switch_s"),
			MapIcons.FindIndex ("switch_w"),
		};
		
		m_completedButton = GameUI.CreateButtonInfo("Exit Dungeon", IconTypes.World);
		m_moveButton = GameUI.CreateButtonInfo("Auto Move", IconTypes.Move);
	}
	
	
	/// <summary>
	/// Jammed means an enabled jammer on the same tower floor lies strictly closer than its Range
	/// on both axes; with Range 3 an offset of 2 is jammed, an offset of 3 is not.
	/// </summary>
	private bool IsJammed(Point gp) {
		foreach(var j in Dungeon.Instance.Jammers) {
			if (!j.enabled) {
				continue;
			}
			
			var jp = j.GetComponent<GridTransform>().Position;
			if (Dungeon.Instance.GetTowerFloorIndex(gp) != Dungeon.Instance.GetTowerFloorIndex(jp)) {
				continue;
			}
			
			if (Mathf.Abs(jp.X - gp.X) < j.Range && Mathf.Abs(jp.Y - gp.Y) < j.Range) {
				return true;
			}
		}
		
		return false;
	}
	
	void DrawIcon(int index, Point p) {
		if (index == -1) {
			return;
		}
		
		// Maps smaller than 16 cells are centred: with Width 12 and spacing 20 the icons start 40
		// pixels right of MapRect.x.
		float fy = (16-m_dungeon.Height) * MapIconSpacing / 2;
		float fx = (16-m_dungeon.Width) * MapIconSpacing / 2;
		
		TextureAtlasEntry e = MapIcons.Entries[index];
		Rect r = new Rect (fx + MapRect.x + p.X * MapIconSpacing, fy + MapRect.y + p.Y * MapIconSpacing,
			e.Rect.width, e.Rect.height);
		GUI.DrawTextureWithTexCoords(r, MapIcons.Texture, e.UvRect);
	}
	
	void OnGUI() {
		GameUI.Setup();
		
		GridTransform gt = PlayerTransform;

		int x0 = m_dungeon.GetTowerIndex(gt.Position);
		int y0 = m_dungeon.GetFloorIndex(gt.Position);

		Rect rect = GameUI.CenterRect(BackgroundWidth, BackgroundHeight);
		
		GUI.DrawTexture(rect, Background);
		
		int w = m_dungeon.Width;
		int h = m_dungeon.Height;
		
		DungeonGenerator.Map map = m_dungeon.GetFloor(gt.Position);
		
		foreach(Point p in map.CellLocations) {
			// With w = h = 10, tower 1, floor 2 and cell (3,0) this gives (1*11+3, 2*11+9) =
			// (14,31).
			Point gp = new Point(x0 * (w+1) + p.X, y0 * (h+1) + (h - p.Y - 1));
			if (!ShowAll) {
				if (!m_grid.HasVisited(gp)) {
					continue;
				}
	
				if (IsJammed(gp)) {
					continue;
				}
			}			
			
			DungeonGenerator.Cell cell = map[p];
				
			int flags = 1|2|4|8;
			
			int walls = cell.Walls;
			int doors = cell.Doors;
			
			if ((doors & flags) != 0) {
				// A closed secret door clears the door bit on the edge between its own cell and
				// its paired neighbour, checked either way round, so that edge is drawn as the
				// plain wall until the door opens.
				foreach (var sd in m_dungeon.SecretDoors) {
					if (sd.GetComponent<MovingDoor>().IsOpen) {
						continue;
					}
					
					Point sdp = sd.Position;
					
					GridDirection wd;
					switch(sd.Direction) {
					case GridDirection.East:
					default:
						wd = (GridDirection)(((int)sd.Direction + 1) % 4);
						break;
					case GridDirection.North:
					case GridDirection.South:
						wd = (GridDirection)(((int)sd.Direction + 3) % 4);
						break;
					}
					
					Point p2 = GridTransform.DirectionToPoint(wd) + sdp;
					
					for (int i = 0; i < 4; i++) {
						if ((doors & (1 << i)) == 0) {
							continue;
						}
						
						DungeonGenerator.Direction dir = (DungeonGenerator.Direction)i;
						
						switch(dir) {
						case DungeonGenerator.Direction.East:
						case DungeonGenerator.Direction.West:
							dir = DungeonGenerator.Map.GetOppositeDirection(dir);
							break;
						}
						
						Point p4 = map.MoveTo (gp, DungeonGenerator.Map.GetOppositeDirection(dir));
						if (sdp == gp && p2 == p4) {
							doors &= ~(1 << i);
						} else if (p2 == gp && sdp == p4) {
							doors &= ~(1 << i);
						}
					}
				}
			}
			
			// Walls lose their door bits and keep the low four bits, and doors move to bits 4 to
			// 7: walls 1011 with doors 0010 in binary give 9 + 32 = 41, drawing mapicon_041.
			walls &= ~doors;
			walls &= flags;
			
			walls += (doors & flags) << 4;
			
			DrawIcon(m_iconMapping[walls], p);
		}
		
		foreach (DungeonGenerator.SpecialCell sc in map.SpecialCells) {
			Point p2 = sc.Location;
			Point gp = new Point(x0 * (w+1) + p2.X, y0 * (h+1) + (h - p2.Y-1));
			
			if (IsJammed(gp)) {
				continue;
			}
			
			int index = -1;
			
			// Which arrow marks entrance and exit follows the style's floorsGoDown setting; Misc
			// cells get an icon only when items lie there, and every special icon needs the cell
			// visited, even with ShowAll.
			if (sc.Type == DungeonGenerator.SpecialCellType.Entrance) {
				if (Dungeon.Instance.Style.Settings.floorsGoDown) {
					index = m_floorUpArrow;
				} else {
					index = m_floorDownArrow;
				}
			} else if (sc.Type == DungeonGenerator.SpecialCellType.Exit) {
				if (Dungeon.Instance.Style.Settings.floorsGoDown) {
					index = m_floorDownArrow;
				} else {
					index = m_floorUpArrow;
				}
			} else if (sc.Type == DungeonGenerator.SpecialCellType.Teleporter) {
				index = m_teleporter;
			} else if (sc.Type == DungeonGenerator.SpecialCellType.Misc) {
				if (m_grid.FindObjects(gp, GameManager.Layers.AnyItemMask).Count > 0) {
					index = m_object;
				}
			}
			
			if (index != -1 && m_grid.HasVisited(gp)) {
				DrawIcon(index, p2);
			}			
		}
		
		Transform dynamicObjects = m_dungeon.GetDynamicObjects(m_dungeon.GetTowerFloorIndex(gt.Position));
		
		Switch []sws = dynamicObjects.GetComponentsInChildren<Switch>();
		
		// A switch's world x and z plus its direction's offset are truncated to pick its grid
		// cell; only directions 2 and 3 are shifted.
		Vector2[] offsets = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(0, 0),
			new Vector2(0, 0.6f),
			new Vector2(0.6f, 0)
		};
		
		foreach (var sw in sws) {
			Vector3 p = sw.transform.position;
			Vector2 offset = offsets[(int)sw.Dir];
			
			Point pp = new Point((int)(p.x + offset.x), (int)(p.z + offset.y));
			
			if (!m_grid.HasVisited(pp)) {
				continue;
			}
			
			if (IsJammed(pp)) {
				continue;
			}
			
			Point dp = m_dungeon.WorldToFloor(pp);
			
			Point dp2 = new Point(dp.X, (h - dp.Y - 1));
			
			GUI.color = sw.State ? SwitchOn : SwitchOff;
			DrawIcon(m_switches[(int)sw.Dir], dp2);
		}
		
		Point pt = gt.Position;
		
		// Maps facing to the icon order north, east, south, west; direction value 1 uses icon 3,
		// player_west.
		int[] dirs = {0, 3, 2, 1};
		int tdir = dirs[(int)gt.Direction];
		
		int icon = m_playerIcons[tdir];
		
		GUI.color = new Color(0, 1, 0, Mathf.Abs(Mathf.Sin(Time.time * FlashRate)));
		DrawIcon(icon, new Point(pt.X%(w+1), y0 * (h+1) + (h-pt.Y-1)));
		GUI.color = Color.white;
		
		PartyComponent pc = gt.GetComponent<PartyComponent>();
		
		// Each monster's flash phase depends on its position, so the markers do not pulse
		// together.
		Creature cc = pc.Party.LivingMembers.FirstOrDefault (c => c.Skills.Find (s => s.Name == "Detect Monsters"));
		if (ShowMonsters || cc != null) {
			var floorIndex = m_dungeon.GetTowerFloorIndex (gt.Position);
			var monsters = m_dungeon.GetMonsters (floorIndex);
			foreach (Transform t in monsters) {
				var mp = t.GetComponent<GridTransform> ().Position;
				GUI.color = new Color (1, 0, 0, Mathf.Abs (Mathf.Sin (Time.time + mp.X + mp.Y * FlashRate)));
				DrawIcon (m_pointIcon, new Point (mp.X % (w + 1), y0 * (h + 1) + (h - mp.Y - 1)));
			}
			GUI.color = Color.white;
		}
		
		Rect mr = new Rect(MapRect.x - 20, MapRect.y - 20, rect.width, 60);
		GameUI.Label(mr, m_missions.GetMissionText());
		
		// Pressing exit returns at once, skipping the rest of this pass.
		if (m_missions.m_missionComplete) {
			if (GameUI.Button(MapRect.xMax - GameUI.ButtonWidth - GameUI.ButtonSpacing, MapRect.yMax - GameUI.ButtonHeight - GameUI.ButtonSpacing, m_completedButton, GameUI.ButtonOptions.Pulse)) {
				m_missions.ExitDungeon();
				return;
			}
		}
		
		if (m_mode == MapMode.MoveTo) {
			if (GameUI.Button(MapRect.x - GameUI.ButtonWidth - GameUI.ButtonSpacing, MapRect.yMax - GameUI.ButtonHeight - GameUI.ButtonSpacing, GameUI.CancelButton)) {
				m_mode = MapMode.Default;
				m_currentPath = null;
			}
		} else {
			// Entering MoveTo stores the visited, non-jammed cells of this floor, in map
			// coordinates, as the area paths are searched over.
			if (GameUI.Button(MapRect.x - GameUI.ButtonWidth - GameUI.ButtonSpacing, MapRect.yMax - GameUI.ButtonHeight - GameUI.ButtonSpacing, m_moveButton)) {
				m_mode = MapMode.MoveTo;
				
				List<Point> locations = new List<Point>();
				
				foreach (Point p in map.CellLocations) {
					Point gp = new Point(x0 * (w+1) + p.X, y0 * (h+1) + (h - p.Y - 1));
					if (!m_grid.HasVisited(gp)) {
						continue;
					}
		
					if (IsJammed(gp)) {
						continue;
					}
		
					locations.Add(p);
				}
				
				m_exploredMap = new ExploredMap(y0, x0, locations);
			}
		}
		
		if (m_mode == MapMode.MoveTo) {
			var mp = GameUI.MousePosition;
			
			// Inverts DrawIcon's placement: spacing 20, a 12-wide map and the mouse 130 pixels
			// right of MapRect.x give dx 90 and cell 4.
			float dx = mp.x - MapRect.x - (16 - m_dungeon.Width) * MapIconSpacing/2;
			float dy = mp.y - (16 - m_dungeon.Height) * MapIconSpacing/2 - MapRect.y;
			
			int x = (int)(dx / MapIconSpacing);
			int y = (int)(dy / MapIconSpacing);
			
			Point curPos = new Point(gt.Position.X % (w + 1), y0 * (h+1) + (h - gt.Position.Y - 1));
			Point nextPos = new Point(x, y);
			
			// Searched again every pass; null means no route, so nothing is drawn and a click does
			// nothing.
			m_currentPath = m_exploredMap.FindPath(curPos, nextPos);
				
			if (m_currentPath != null) {
				GUI.color = new Color(1,1,0,0.5f);
				foreach(Point p in m_currentPath.Path) {
					DrawIcon(m_dot, p);
				}
				
				GUI.color = Color.white;
			}
			
			if (m_currentPath != null) {
				// Flips positions back to dungeon Y before building actions; the path list is
				// changed in place and replaced next pass.
				curPos = new Point(curPos.X, h - 1 - curPos.Y);
				for (int i = 0; i < m_currentPath.Path.Count; i++) {
					m_currentPath.Path[i] = new Point(m_currentPath.Path[i].X, h - 1 - m_currentPath.Path[i].Y);
				}
			}
			
			if (GameUI.GetMouseButtonUp(0)) {
				if (m_currentPath != null) {
					// A one-point path, the player's own cell, queues nothing, yet the click still
					// leaves MoveTo and closes the map.
					if (m_currentPath.Path.Count > 1) {
						List<UserAction> actions = CreateActionsFromPath(curPos, gt.Direction, m_currentPath);

						GetComponent<PlayerController>().SetActions(actions);
						
						TurnManager.Instance.UserActed();
					}
					
					m_mode = MapMode.Default;
					enabled = false;
					m_currentPath = null;
				}
			}
		} else if (rect.Contains (GameUI.MousePosition) && GameUI.GetMouseButtonUp(0)) {
			enabled = false;
		}
		
		if (GameUI.KeyPressed(KeyCommand.Cancel)) {
			m_mode = MapMode.Default;
			enabled = false;
			m_currentPath = null;
		}
	}
	
	/// <summary>
	/// Path[0] is the current cell, so each later point is one step. A direction one above curDir
	/// mod 4 adds a rotation 1 turn, three above adds rotation -1, opposite adds two rotation 1
	/// turns, then a default UserAction follows for the step. Facing 0 with the next point in
	/// direction 3 gives a -1 turn and a step.
	/// </summary>
	private static List<UserAction> CreateActionsFromPath(Point curPos, GridDirection curDir, WorldPath path) {
		List<UserAction> ret = new List<UserAction>();
		
		for (int i = 1; i < path.Path.Count; i++) {
			Point next = path.Path[i];
			
			GridDirection gd = GridTransform.PointToDirection(next - curPos);
			
			if ((int)gd == ((int)curDir + 1) % 4) {
				ret.Add(new UserAction { action = UserActions.Turn, rotation = 1 });
			} else if ((int)gd == ((int)curDir + 3) % 4) {
				ret.Add(new UserAction { action = UserActions.Turn, rotation = -1 });
				curDir = (GridDirection)(((int)curDir - 1 + 4) % 4);
				if (curDir != gd) {
					Debug.LogWarning (string.Format ("{0} != {1}", curDir, gd));
				}
			} else if (gd != curDir) {
				ret.Add(new UserAction { action = UserActions.Turn, rotation = 1 });
				ret.Add(new UserAction { action = UserActions.Turn, rotation = 1 });
			}
			
			ret.Add(new UserAction());
			
			curDir = gd;
			curPos = next;
		}
		
		return ret;
	}
	
}

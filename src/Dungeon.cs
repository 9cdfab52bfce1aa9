/*
 * Lays each tower's floors out on one shared grid, each in a block of Width + 1 by Height + 1
 * cells. Dividing a point by those sizes gives the tower and floor, the remainder gives the cell
 * in that floor's map, and the tower-floor index gives the slot in DynamicObjects and Monsters.
 * Awake sets Dungeon.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonSettings {
	public bool floorsGoDown;
}

public class DungeonStyle {
	public DungeonSettings Settings = new DungeonSettings();
}

// Floor f of tower t lies on the grid at X from t*(Width+1) and Y from f*(Height+1)
public class Dungeon : MonoBehaviour {
	public static Dungeon Instance;

	public int Width;
	public int Height;
	public DungeonStyle Style = new DungeonStyle();

	// [tower, floor]
	public DungeonGenerator.Map[,] Floors;

	// By tower-floor index
	public Transform[] DynamicObjects;
	public Transform[] Monsters;

	public List<Jammer> Jammers = new List<Jammer>();
	public List<GridTransform> SecretDoors = new List<GridTransform>();

	private void Awake() {
		Instance = this;
	}

	public int GetTowerIndex(Point p) {
		return p.X / (Width + 1);
	}

	public int GetFloorIndex(Point p) {
		return p.Y / (Height + 1);
	}

	/// <summary>
	/// With Width 5 and Height 4, point (13, 6) is tower 2 and floor 1; with three floors per tower
	/// its index is 2 * 3 + 1 = 7, and WorldToFloor gives (1, 1).
	/// </summary>
	public int GetTowerFloorIndex(Point p) {
		return GetTowerIndex(p) * Floors.GetLength(1) + GetFloorIndex(p);
	}

	public DungeonGenerator.Map GetFloor(Point p) {
		return Floors[GetTowerIndex(p), GetFloorIndex(p)];
	}

	public Point WorldToFloor(Point p) {
		return new Point(p.X % (Width + 1), p.Y % (Height + 1));
	}

	public Transform GetDynamicObjects(int towerFloor) {
		return DynamicObjects[towerFloor];
	}

	public Transform GetMonsters(int towerFloor) {
		return Monsters[towerFloor];
	}
}

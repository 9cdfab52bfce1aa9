using System.Collections.Generic;

// The floor plans of a dungeon; the scene's dungeon is built by the host
public static class DungeonGenerator {
	public enum Direction {
		North,
		East,
		South,
		West
	}

	public enum SpecialCellType {
		Entrance,
		Exit,
		Teleporter,
		Misc
	}

	// Bit i of Walls and Doors is for Direction i; a door is also a wall
	public class Cell {
		public int Walls;
		public int Doors;
	}

	public class SpecialCell {
		public Point Location;
		public SpecialCellType Type;
	}

	// One floor, in map cells: Y grows southwards
	public class Map {
		public Dictionary<Point, Cell> Cells = new Dictionary<Point, Cell>();
		public List<SpecialCell> SpecialCells = new List<SpecialCell>();

		private static readonly Point[] s_offsets = { new Point(0, -1), new Point(1, 0), new Point(0, 1), new Point(-1, 0) };

		public IEnumerable<Point> CellLocations {
			get {
				return Cells.Keys;
			}
		}

		public Cell this[Point p] {
			get {
				return Cells[p];
			}
		}

		public static Direction GetOppositeDirection(Direction d) {
			return (Direction)(((int)d + 2) % 4);
		}

		public Point MoveTo(Point p, Direction d) {
			return p + s_offsets[(int)d];
		}
	}
}

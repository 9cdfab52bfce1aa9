/*
 * Finds routes across the cells of one floor that the party has explored. The constructor takes
 * the map from Dungeon.Instance, so a Dungeon must already be awake. FindPath returns every cell
 * from start to goal inclusive, so from == to gives a single cell.
 */
using System.Collections.Generic;

namespace AssemblyCSharp {
	public class WorldPath {
		public List<Point> Path;
	}

	public class ExploredMap {
		private DungeonGenerator.Map m_map;
		private HashSet<Point> m_locations;

		public ExploredMap(int floor, int tower, List<Point> locations) {
			m_map = Dungeon.Instance.Floors[tower, floor];
			m_locations = new HashSet<Point>(locations);
		}

		// Breadth-first over explored cells, through open sides and doors; null when none leads there
		public WorldPath FindPath(Point from, Point to) {
			Dictionary<Point, Point> previous = new Dictionary<Point, Point>();
			Queue<Point> open = new Queue<Point>();
			previous[from] = from;
			open.Enqueue(from);

			while (open.Count > 0) {
				Point p = open.Dequeue();
				if (p == to) {
					List<Point> path = new List<Point> { p };
					while (p != from) {
						p = previous[p];
						path.Insert(0, p);
					}
					return new WorldPath { Path = path };
				}

				DungeonGenerator.Cell cell = m_map[p];
				for (int d = 0; d < 4; d++) {
					Point next = m_map.MoveTo(p, (DungeonGenerator.Direction)d);
					// A side blocks only when its wall bit is set and its door bit is not;
					// unexplored cells are never entered, and each cell is queued at most once.
					if ((cell.Walls & ~cell.Doors & (1 << d)) == 0 && m_locations.Contains(next) && !previous.ContainsKey(next)) {
						previous[next] = p;
						open.Enqueue(next);
					}
				}
			}
			return null;
		}
	}
}

using UnityEngine;

public enum GridDirection {
	North,
	East,
	South,
	West
}

// Where an object stands on the grid and which way it faces; north is +Y
public class GridTransform : MonoBehaviour {
	public Point Position;
	public GridDirection Direction;

	private static readonly Point[] s_directions = { new Point(0, 1), new Point(1, 0), new Point(0, -1), new Point(-1, 0) };

	public static Point DirectionToPoint(GridDirection direction) {
		return s_directions[(int)direction];
	}

	public static GridDirection PointToDirection(Point p) {
		return (GridDirection)System.Array.IndexOf(s_directions, p);
	}
}

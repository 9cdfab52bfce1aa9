using UnityEngine;
using System.Collections.Generic;

// Knows which grid cells the party has stood on and what lies in them (an object's x and z are its cell)
public class BlockGridManager : MonoBehaviour {
	private HashSet<Point> m_visited = new HashSet<Point>();

	public bool HasVisited(Point p) {
		return m_visited.Contains(p);
	}

	public void Visit(Point p) {
		m_visited.Add(p);
	}

	public List<GameObject> FindObjects(Point p, int layerMask) {
		List<GameObject> found = new List<GameObject>();
		foreach (Transform t in GetComponentsInChildren<Transform>()) {
			Vector3 pos = t.position;
			if ((layerMask & (1 << t.gameObject.layer)) != 0 && (int)pos.x == p.X && (int)pos.z == p.Y) {
				found.Add(t.gameObject);
			}
		}
		return found;
	}
}

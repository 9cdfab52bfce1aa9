using UnityEngine;

// Hides the cells within Range of it from the map
public class Jammer : MonoBehaviour {
	public float Range;
}

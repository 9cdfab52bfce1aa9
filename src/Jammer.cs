/*
 * Holds only a jammer's range; the map tests attach it beside a GridTransform.
 */
using UnityEngine;

public class Jammer : MonoBehaviour {
	public float Range;
}

/*
 * Holds a switch's facing and on/off state, which the map tints.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
	public GridDirection Dir;
	public bool State;
}

/*
 * Holds only whether a door is open; the map test sets it.
 */
using UnityEngine;

public class MovingDoor : MonoBehaviour {
	public bool IsOpen;
}

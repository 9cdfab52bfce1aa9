using UnityEngine;

// A switch on the wall of its cell that faces Dir
public class Switch : MonoBehaviour {
	public GridDirection Dir;
	public bool State;
}

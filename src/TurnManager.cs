/*
 * Sets Instance on Awake, switches the game to Adventure mode on Start, and counts each UserActed
 * call as a turn.
 */
using UnityEngine;

public class TurnManager : MonoBehaviour {
	public enum TurnModes {
		Explore,
		Battle
	}

	public static TurnManager Instance;

	public TurnModes Mode;
	public int Turn;

	private void Awake() {
		Instance = this;
	}

	private void Start() {
		Game.SetMode(GameMode.Adventure);
	}

	public void UserActed() {
		Turn++;
	}
}

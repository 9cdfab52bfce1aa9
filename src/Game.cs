/// <summary>
/// Holds the game's mode and world-size enums, and the current mode, which SetMode sets.
/// </summary>
public enum GameMode {
	MainMenu,
	Adventure
}

public enum GameWorldSize {
	Tiny,
	Small,
	Normal,
	Large,
	Huge,
	Enormous
}

public static class Game {
	public static GameMode CurrentMode;

	public static void SetMode(GameMode mode) {
		CurrentMode = mode;
	}
}

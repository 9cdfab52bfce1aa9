/// <summary>
/// Item objects use layer 8, so AnyItemMask is 256.
/// </summary>
public static class GameManager {
	public static class Layers {
		public const int Item = 8;
		public const int AnyItemMask = 1 << Item;
	}
}

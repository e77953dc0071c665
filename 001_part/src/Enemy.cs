/// <summary>
/// The racing levels' enemies; these levels keep no enemy state, so there is nothing to reset.
/// </summary>
public static class Enemy {
	public static void Reset() {
	}
}

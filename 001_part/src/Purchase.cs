/// <summary>
/// Purchase state: isPaused is true while a purchase overlay is open.
/// </summary>
public static class Purchase {
	public static bool isPaused;
}

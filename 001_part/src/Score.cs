using UnityEngine;

/// <summary>
/// The racing level's shared state: lap time and count, game over, share screen and menu position.
/// </summary>
public static class Score {
	public static int lapCount;
	public static bool gameOver;
	public static bool shareScreen;
	public static bool shareButtons;
	public static int alkuMenu;
	public static bool lukko;
	public static int top, bottom, left, right;
	static float lapStart;

	// Grows with the level's time; setting it restarts the count from that value.
	public static float lapTime {
		get { return Time.time - lapStart; }
		set { lapStart = Time.time - value; }
	}

	public static void Reset() {
		lapCount = 0;
		gameOver = false;
		shareScreen = false;
		shareButtons = false;
	}

	public static void Start() {
		lapTime = 0;
		gameOver = false;
	}

	public static void Borders(int top, int bottom, int left, int right) {
		Score.top = top;
		Score.bottom = bottom;
		Score.left = left;
		Score.right = right;
	}

	public static void Restart() {
		Application.LoadLevel(Application.loadedLevelName);
	}

	public static void Lap(int count) {
		lapCount += count;
	}

	public static void Lukitse(bool lukitse) {
		lukko = lukitse;
	}
}

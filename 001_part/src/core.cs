/*
 * Scene controller for a level. Awake resets Enemy and Score, sets the play borders and picks
 * Score.alkuMenu from the scene name. Start warms shaders and creates the banner, then the
 * interstitial 0.1 seconds later. Update watches Score.gameOver and runs Restart once.
 */
using UnityEngine;
using System.Collections;

public class core : MonoBehaviour {
	[System.NonSerialized]
	public static bool isPaused;
	public int top = 280;
	public int bottom = -280;
	public int left = -280;
	public int right = 280;
	[System.NonSerialized]
	public static float playerSpeed = 5.0f;
	[System.NonSerialized]
	public static float enemySpeed = 16.0f;
	
	private bool restarted;
	
	void Awake () {
		Enemy.Reset();
		Application.targetFrameRate = 60;
		Score.Reset();
		Score.Start();
		Score.Borders(top, bottom, left, right);
		// Scenes not listed here get 1.
		if(Application.loadedLevelName == "mall") Score.alkuMenu = 2;
		else if(Application.loadedLevelName == "suburbia") Score.alkuMenu = 3;
		else if(Application.loadedLevelName == "cemetery") Score.alkuMenu = 4;
		else if(Application.loadedLevelName == "highway") Score.alkuMenu = 5;
		else if(Application.loadedLevelName == "square") Score.alkuMenu = 6;
		else if(Application.loadedLevelName == "oldtown") Score.alkuMenu = 7;
		else if(Application.loadedLevelName == "desert") Score.alkuMenu = 8;
		else if(Application.loadedLevelName == "arena") Score.alkuMenu = 9;
		else if(Application.loadedLevelName == "airport") Score.alkuMenu = 10;
		else Score.alkuMenu = 1;
		// Unloads unused assets and forces a garbage collection before play begins.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	IEnumerator Start() {
		restarted = false;
		Shader.WarmupAllShaders();
		Mainos.LuoBanneri();
		yield return new WaitForSeconds(0.1f);
		Mainos.LuoInterstitiaali();
	}
	
	void Update() {
		// The restarted flag stops a new coroutine from starting every frame while gameOver stays
		// true.
		if(Score.gameOver && !restarted)
			StartCoroutine(Restart());
	}
	
	IEnumerator Restart() {
		restarted = true;
		// The share path waits 1.0 seconds and enables the share buttons before restarting;
		// otherwise the wait is 1.6 seconds.
		if(Score.shareScreen == true) {
			yield return new WaitForSeconds(1.0f);
			Score.shareButtons = true;
			Score.Restart();
		}
		else {
			yield return new WaitForSeconds(1.6f);
			Score.Restart();
		}
	}
}

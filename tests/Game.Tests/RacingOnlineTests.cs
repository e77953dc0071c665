/*
 * Drives the racing game's name prompt scene through the test engine and checks what it writes to
 * PlayerPrefs, what its texts show and what the engine logs. The leaderboard server on a free
 * local port is started only by tests that call Serve. The constructor resets the engine and
 * points the proxy at port 1, so tests that never call Serve see no server. Load opens the prompt,
 * Confirm types a name and clicks confirm, and Text and Pref read back what the scene shows or
 * saved.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// The racing game's name prompt against the leaderboard server stand-in (started by each test
// that needs it, reached through the proxy setting as a run reaches it through http_proxy).
public class RacingOnlineTests : IDisposable {
	/// <summary>
	/// Set by each Serve call to the port Server.Start(0) picked; it is static, so a later Serve
	/// overwrites it.
	/// </summary>
	static int port;

	public RacingOnlineTests() {
		// Reset comes first, so the prompt scene is registered on the reset engine under the name
		// Load uses.
		Engine.Reset();
		Engine.RegisterScene("prompt", Scenes.prompt);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");   // nothing serves until Serve()
	}

	/// <summary>
	/// Called after each test whether or not that test called Serve.
	/// </summary>
	public void Dispose() { Servers.Server.Stop(); }

	static void Serve() {
		// Port 0 lets the OS pick a free port, and the proxy sends HttpClient requests for other
		// hosts, such as the scores URL Job3 reads, to this server.
		port = Servers.Server.Start(0);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
	}
	/// <summary>
	/// Two frames let the prompt do its start-up writes (RecordName, Posted) before the caller
	/// asserts.
	/// </summary>
	static void Load() { Application.LoadLevel("prompt"); Engine.Step(2); }
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Unity's GetFloat returns 0 for a key that was never set.
	/// </summary>
	static float Pref(string key) { return PlayerPrefs.GetFloat(key); }

	// Types the name into the prompt and presses confirm.
	static void Confirm(string name) {
		Engine.Type(name);
		Engine.Step(2);
		Engine.Click("confirm");
		// 1.5 s gives the confirm request time to reach the server and the answer time to land in
		// guide and PlayerPrefs.
		Engine.Run(1.5f);
	}

	[Fact]
	public void Job1_NameIsSeededShownAndTypedInCapitals() {
		Load();
		// With nothing saved before Load, RecordName is seeded with the default "Player name".
		Assert.Equal("Player name", PlayerPrefs.GetString("RecordName"));
		Assert.Equal("Player name", Text("myNameIs"));
		var prompt = GameObject.Find("namePrompt").GetComponent<Renderer>();
		Assert.True(prompt.enabled);
		// The expected value shows how typing is stored: marks are dropped from accented letters,
		// letters become capitals, and the hyphen and exclamation mark become underscores, so
		// "Pökä-Mies!" ends as "POKA_MIES_".
		Engine.Type("Pökä-Mies!");
		Engine.Step(2);
		Assert.Equal("POKA_MIES_", PlayerPrefs.GetString("PlayerName"));
		// Sixteen letters are typed, but only the first twelve are kept, in capitals.
		Engine.Type("abcdefghijklmnop");
		Engine.Step(2);
		Assert.Equal("ABCDEFGHIJKL", PlayerPrefs.GetString("PlayerName"));
		// NameEntered at 1 is expected to hide the prompt by the next frame.
		PlayerPrefs.SetInt("NameEntered", 1);
		Engine.Step();
		Assert.False(prompt.enabled);
	}

	[Fact]
	public void RecordNameComesFromPlayerNameAndIsKept() {
		PlayerPrefs.SetString("PlayerName", "RACER");
		Load();
		Assert.Equal("RACER", PlayerPrefs.GetString("RecordName"));
		// RecordName was copied from PlayerName on the first load; the second load must not copy
		// again, so myNameIs still shows the first name.
		PlayerPrefs.SetString("PlayerName", "OTHER");
		Load();
		Assert.Equal("RACER", Text("myNameIs"));
	}

	[Fact]
	public void Job2_NewNameIsRegistered() {
		Serve();
		Load();
		Confirm("ALICE");
		Assert.Equal("name changed.", Text("guide"));
		Assert.Equal("ALICE", PlayerPrefs.GetString("RecordName"));
		// The saved password is the device's unique identifier followed by the name.
		Assert.Equal(SystemInfo.deviceUniqueIdentifier + "ALICE", PlayerPrefs.GetString("Password"));
		Assert.Equal(1, PlayerPrefs.GetInt("NameChanged"));
		Assert.Equal("ALICE", Text("myNameIs"));
	}

	[Fact]
	public void Job2_KnownUserIsRecognisedAndLargerServerScoresReplaceLocalOnes() {
		Serve();
		Load();
		Confirm("BOB");
		var hs = GameObject.Find("checkIfScoreSent").GetComponent<HS2>();
		// Two scores are posted with the saved password through HS2 coroutines, and Step(2) lets
		// them finish before the reset.
		hs.StartCoroutine(hs.postScore("BOB", PlayerPrefs.GetString("Password"), "mall_time", 12.34f));
		hs.StartCoroutine(hs.postScore("BOB", PlayerPrefs.GetString("Password"), "cemetery_time", 10f));
		Engine.Step(2);

		Engine.Reset(); // the same device, installed again
		// The local mall time 5 is below the server's 12.34, and cemetery 99 is above its 10, so
		// only mall is expected to take the server value.
		PlayerPrefs.SetFloat("mall_time", 5);
		PlayerPrefs.SetFloat("cemetery_time", 99);
		Load();
		Confirm("BOB");
		Assert.Contains("text: guide: user recognized.", Engine.lines);
		// The precision of 3 compares the floats to three decimal places.
		Assert.Equal(12.34f, Pref("mall_time"), 3);
		Assert.Equal(99f, Pref("cemetery_time"));
		Assert.Equal("BOB", PlayerPrefs.GetString("RecordName"));
		Assert.Equal(1, PlayerPrefs.GetInt("NameChanged"));
	}

	[Fact]
	public void Job2_WrongPasswordGivesLoginErrorAndReloadsThePrompt() {
		Serve();
		Load();
		Confirm("CAROL");
		// A changed password makes the next confirm fail to log in. The prompt is then expected to
		// load a second time, NameChanged to be 0 and RecordName to keep the first name.
		PlayerPrefs.SetString("Password", "not the password");
		Confirm("CAROL2");
		Assert.Contains("text: guide: login error.", Engine.lines);
		Assert.Equal(2, Engine.lines.FindAll(l => l == "scene: prompt").Count);
		Assert.Equal(0, PlayerPrefs.GetInt("NameChanged"));
		Assert.Equal("CAROL", PlayerPrefs.GetString("RecordName"));
	}

	[Fact]
	public async System.Threading.Tasks.Task Job3_UnpostedScoreIsPostedInHundredths() {
		Serve();
		Load();
		Confirm("DAVE");
		// Posted at 0 with a prompt_time saved marks an unposted score, and the second Load is
		// expected to post it and set Posted to 1.
		PlayerPrefs.SetInt("Posted", 0);
		PlayerPrefs.SetFloat("prompt_time", 42.5f);
		Load();
		Assert.Equal(1, PlayerPrefs.GetInt("Posted"));
		// The query carries, as hash, the MD5 of the name plus the server's SecretKey, and, as
		// password, the MD5 of the saved password. 42.5 s is expected back as 4250, the time in
		// hundredths.
		string hash = Md5.Md5Sum("DAVE" + Servers.Leaderboard.SecretKey), pass = Md5.Md5Sum(PlayerPrefs.GetString("Password"));
		Assert.Equal("4250", await new HttpClient().GetStringAsync("http://scores.example/scoreServer/game/get.php?username=DAVE&password=" + pass + "&level=prompt_time&hash=" + hash));
	}

	[Fact]
	public void Job3_RejectedPostLeavesPostedAtZero() {
		Serve();
		// This name was never registered on the fresh server, so the post on load is expected to
		// fail with a login error and Posted to stay 0.
		PlayerPrefs.SetString("RecordName", "NOBODY");
		PlayerPrefs.SetInt("Posted", 0);
		Load();
		Assert.Equal(0, PlayerPrefs.GetInt("Posted"));
		Assert.Contains("log: score not posted: login error.", Engine.lines);
	}

	[Fact]
	public void Job4_ShareButtonsOpenTheirLinksAndTwitterFlashes() {
		Load();
		var tw = GameObject.Find("twitter");
		var n = tw.GetComponent<nappi>();
		// While the button is held, it is expected to open the tweet link and show its clicked
		// texture. It goes back to the usual texture within 0.2 s of release.
		Engine.Press(tw);
		Engine.Step(1);
		Assert.Equal("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(n.text) + "&url=https%3a%2f%2fitunes.apple.com%2ffi%2fapp%2fidYOUR_APP_ID&related=%40studio_example&lang=en", Application.openedURLs[0]);
		Assert.Same(n.clicked, tw.GetComponent<Renderer>().material.mainTexture);
		Engine.Release();
		Engine.Run(0.2f);
		Assert.Same(n.usual, tw.GetComponent<Renderer>().material.mainTexture);
		Engine.Tap(GameObject.Find("facebook"));
		Assert.Equal(2, Application.openedURLs.Count);
		// Only the prefix is checked, since the picture path goes on after it.
		Assert.StartsWith("http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=https%3a%2f%2fitunes.apple.com%2ffi%2fapp%2fidYOUR_APP_ID&picture=http%3a%2f%2fstudio.example%2flogo%2f", Application.openedURLs[1]);
	}

	[Fact]
	public void Job5_UnlockedAchievementsSetPurchasedKeysOnceSignedIn() {
		Load();
		Assert.Equal(0, PlayerPrefs.GetInt("Registered"));
		// Signing in sets Registered to 1.
		Engine.Click("sign in");
		Engine.Run(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Registered"));
		// Unlocks the ids ending 00 to 06 and the one ending 20, eight in all, which the
		// purchased-key checks below count on.
		for (int i = 0; i < 7; i++) GooglePlayManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_0" + i);
		GooglePlayManager.instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_20");
		Engine.Key(KeyCode.Escape); // back to the prompt: the helpers start again
		Engine.Step(2);
		Assert.Equal(GPAchievementState.STATE_UNLOCKED, GooglePlayManager.instance.GetAchievement("achievement_zombie_splasher_100").state);
		Assert.Equal(1, PlayerPrefs.GetInt("VANPurchased"));
		Assert.Equal(1, PlayerPrefs.GetInt("PICKUPPurchased"));
		Assert.Equal(1, PlayerPrefs.GetInt("airportPurchased")); // the last one counts too
		Assert.Equal(1, PlayerPrefs.GetInt("TRUCKPurchased")); // 8 unlocked
		Assert.Equal(0, PlayerPrefs.GetInt("PLANEPurchased"));
		Assert.Equal(0, PlayerPrefs.GetInt("DUMMYPurchased")); // unlocked, but fewer than 15
		Assert.False(PlayerPrefs.HasKey("BUSPurchased"));

		// After the reset, achievements are expected back in the revealed state.
		Engine.Click("ResetAllAchievements");
		Engine.Step();
		Assert.Equal(GPAchievementState.STATE_REVEALED, GooglePlayManager.instance.GetAchievement("YOUR_ACHIEVEMENT_ID_00").state);
		Engine.Click("sign out");
		Engine.Run(1);
		Assert.Equal(0, PlayerPrefs.GetInt("Registered"));
	}

	[Fact]
	public void NotSignedInNothingIsUnlockedOrLoaded() {
		// Registered is set but no sign-in happened, so the helpers are expected to log "not
		// connected", leave the achievement unknown and write no TRUCKPurchased key.
		PlayerPrefs.SetInt("Registered", 1);
		Load();
		Assert.Null(GooglePlayManager.instance.GetAchievement("achievement_zombie_splasher_100"));
		Assert.False(PlayerPrefs.HasKey("TRUCKPurchased"));
		Assert.Contains("googleplay: not connected", Engine.lines);
	}

	[Fact]
	public void NoServer_GuideSaysNoConnectionAndScoreStaysUnposted() {
		// Serve is not called here, so the constructor's proxy on port 1 leaves both the post on
		// load and the name change without a server.
		PlayerPrefs.SetInt("Posted", 0);
		Load();
		Assert.Equal(0, PlayerPrefs.GetInt("Posted"));
		Confirm("EVE");
		Assert.Equal("no internet connection.\ntry again later.", Text("guide"));
		Assert.Equal("Player name", PlayerPrefs.GetString("RecordName"));
	}

	[Fact]
	public void WrongHash_NameIsNotChanged() {
		Serve();
		Load();
		// Reflection swaps changeName's private secretKey, so the hash sent no longer matches and
		// the server answers "invalid hash.".
		typeof(changeName).GetField("secretKey", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameObject.Find("changeName").GetComponent<changeName>(), "ANOTHER_KEY");
		Confirm("FRANK");
		Assert.Equal("invalid hash.", Text("guide"));
		Assert.Equal(0, PlayerPrefs.GetInt("NameChanged"));
		Assert.Equal("Player name", PlayerPrefs.GetString("RecordName"));
	}

	[Fact]
	public void NonNumericScore_LocalScoreIsKept() {
		Serve();
		Load();
		Confirm("GINA");
		Engine.Reset();
		// The local time 50 has no server score to compete with, so it is expected to stay.
		PlayerPrefs.SetFloat("suburbia_time", 50);
		Load();
		Confirm("GINA"); // get.php answers "no score." for every level
		Assert.Equal(50f, Pref("suburbia_time"));
		Assert.Equal(1, PlayerPrefs.GetInt("NameChanged"));
	}
}

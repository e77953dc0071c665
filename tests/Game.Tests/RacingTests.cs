/*
 * Loads the racing game's scenes through the test engine. It checks gates and laps, the lap-time
 * text, the carousel counter, the level's start and restart, the title menu, steering, prop hits,
 * traffic, Escape, ads and volumes. Load resets the engine, registers the scenes and clears
 * Mainos.bannerView before loading, so each test starts in a fresh scene. Static fields such as
 * Score.lapCount and Score.gameOver are not reset by Load, so tests that read them set them first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The racing game's level and menu, through the start's scenes.
public class RacingTests {
	static void Load(string scene) {
		Engine.Reset();
		Program.Register();
		// Cleared before the load, so any banner view read afterwards was made by this load.
		Mainos.bannerView = null;
		Application.LoadLevel(scene);
		Engine.Step(2);
	}
	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// Reports a contact between the two named objects, then steps one frame so the scripts react
	/// before the caller asserts.
	/// </summary>
	static void Touch(string a, string b) { Engine.Touch(Find(a), Find(b)); Engine.Step(1); }
	/// <summary>
	/// Green marks the gate to pass next and red one already passed.
	/// </summary>
	static Color GateColor(int i) { return Find("gate" + i).GetComponent<Renderer>().material.color; }

	[Fact]
	public void GatesInOrderCountLapsAndKeepBestAndSlowest() {
		Load("mall");
		Assert.Equal(Color.green, GateColor(0));
		Touch("player", "gate0");
		Assert.Equal(Color.green, GateColor(1));
		Assert.Equal(Color.red, GateColor(0));
		Touch("player", "gate2");                       // out of order: ignored
		Assert.Equal(Color.green, GateColor(1));
		// Each lap passes gates 1 to 3, waits 20 s and then 10 s, and closes at gate 0. lap_time
		// keeps the best, about 10 s, and SlowestLap the slowest, about 20 s; the ranges allow for
		// the frames spent on touches.
		foreach (var lap in new[] { 20f, 10f }) {
			for (int i = 1; i < 4; i++) Touch("player", "gate" + i);
			Engine.Run(lap);
			Touch("player", "gate0");
		}
		Assert.Equal(2, Score.lapCount);
		Assert.InRange(PlayerPrefs.GetFloat("lap_time"), 10f, 10.2f);
		Assert.InRange(PlayerPrefs.GetFloat("SlowestLap"), 20f, 20.2f);
		Assert.Matches(@"^00:1\d\.\d\d$", Find("lapTime").GetComponent<TextMesh>().text);
		// 2.5 s later the lap time is expected to have faded to alpha 0, with the counter reading
		// LAP #2.
		Engine.Run(2.5f);
		Assert.Equal("LAP #2", Find("lapCounter").GetComponent<TextMesh>().text);
		Assert.True(Find("lapTime").GetComponent<TextMesh>().color.a <= 0);
	}

	[Theory]
	[InlineData(0.05f, "00:00.05")]      // under a tenth: padded before it is cut
	[InlineData(600f, "10:00.00")]       // ten minutes: no leading zero
	public void LapTimeFormat(float seconds, string shown) {
		Load("mall");
		var text = Find("lapTime").GetComponent<lapTimeTextStatic>();
		// FormatTime is called directly, without laps, and its result is read from the component's
		// tm text mesh.
		text.FormatTime(seconds);
		Assert.Equal(shown, text.tm.text);
	}

	[Fact]
	public void CarouselStoresCountFromTheFifthLap() {
		Load("mall");
		// Each pass of the loop goes through the three carousel gates once. carouselCount stays 0
		// for laps 0 to 4 and equals the lap number from lap 5, so it ends at 5.
		for (int lap = 0; lap <= 5; lap++) {
			for (int i = 0; i < 3; i++) Touch("player", "carouselGate" + i);
			Assert.Equal(lap >= 5 ? lap : 0, PlayerPrefs.GetInt("carouselCount"));
		}
		Assert.Equal("5", Find("carouselCount").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void CoreStartsTheLevelAndRestartsItAfterGameOver() {
		// Leftover values: loading suburbia is expected to reset lapCount and gameOver and to set
		// alkuMenu to 3.
		Score.lapCount = 7;
		Score.gameOver = true;
		Load("suburbia");
		Assert.Equal(0, Score.lapCount);
		Assert.False(Score.gameOver);
		Assert.Equal(3, Score.alkuMenu);
		Assert.Equal("SUBURBIA", Find("levelName").GetComponent<TextMesh>().text);
		Assert.Contains("ads: banner hidden", Engine.lines);
		// Game over during play is expected to reload the scene after more than 1.5 s and no later
		// than 1.7 s.
		Score.gameOver = true;
		Engine.Run(1.5f);
		Assert.Single(Engine.lines, l => l == "scene: suburbia");
		Engine.Run(0.2f);
		Assert.Equal(2, Engine.lines.Count(l => l == "scene: suburbia"));
		Assert.False(Score.gameOver);
	}

	[Fact]
	public void MenuScrollsWrapsClampsAndStartsTheEntry() {
		Score.alkuMenu = 1;
		Load("title");
		var menu = Find("target").GetComponent<menuScroll>();
		Engine.Tap(Find("backwardButton"));
		Engine.Run(1);
		Assert.Equal(0, menu.mones);                   // clamps at 0
		for (int i = 0; i < 11; i++) { Engine.Tap(Find("forwardButton")); Engine.Run(1); }
		Assert.Equal(menu.aloitusnumero, menu.mones);  // past the end wraps to aloitusnumero
		// The X axis is held for one frame, then released, moving one entry: alkuMenu becomes 2
		// and target sits at z -20. Target keeps that z when title is loaded again after mall.
		Engine.Axis("1_X axis", 1);
		Engine.Step(1);
		Engine.Axis("1_X axis", 0);
		Engine.Run(1);
		Assert.Equal(2, Score.alkuMenu);
		Assert.Equal(-20, menu.transform.position.z, 3);
		Engine.Button("joystick 1 button 0");
		Engine.Step(2);
		Assert.Equal("mall", Application.loadedLevelName);
		Application.LoadLevel("title");
		Engine.Step(1);
		Assert.Equal(-20, Find("target").transform.position.z, 3);
		// Loading kustomize is expected to reset alkuMenu to 0.
		Application.LoadLevel("kustomize");
		Engine.Step(1);
		Assert.Equal(0, Score.alkuMenu);
	}

	[Fact]
	public void TouchButtonsAndAxisSetTheSteering() {
		Load("mall");
		// Holding the left touch button sets getButtons.left; after release, the Horizontal axis
		// at 1 sets right and clears left.
		Engine.Press(Find("buttonLeft"));
		Engine.Step(1);
		Assert.True(getButtons.left);
		Engine.Release();
		Engine.Axis("Horizontal", 1);
		Engine.Step(1);
		Assert.True(getButtons.right);
		Assert.False(getButtons.left);
	}

	[Fact]
	public void HitsTipPropsOverAndTheThirdTagsItExplodable() {
		Load("mall");
		var prop = Find("prop");
		// The tag is checked before each player hit: it stays Untagged through the first three
		// checks, and after the third hit the prop has a Rigidbody and the Explodable tag.
		for (int i = 0; i < 3; i++) {
			Assert.Equal("Untagged", prop.tag);
			Touch("prop", "player");
		}
		Assert.NotNull(prop.GetComponent<Rigidbody>());
		Assert.Equal("Explodable", prop.tag);
		// heavyProp gets no Rigidbody from the player and has 2 hitpoints after one tank hit. With
		// Score.gameOver set, another tank hit leaves it at 2.
		Touch("heavyProp", "player");
		Assert.Null(Find("heavyProp").GetComponent<Rigidbody>());
		Touch("heavyProp", "tank");
		Assert.Equal(2, Find("heavyProp").GetComponent<kaatuvainen>().hitpoints);
		Score.gameOver = true;
		Touch("heavyProp", "tank");
		Assert.Equal(2, Find("heavyProp").GetComponent<kaatuvainen>().hitpoints);
	}

	[Fact]
	public void TrafficWaitsDrivesAndLoops() {
		Load("mall");
		var car = Find("car").transform;
		Assert.Equal(-100, car.position.z, 3);
		Engine.Run(3.9f);                                // the wait is at most delay + 1 s
		Assert.True(car.position.z > -100);
		Assert.Equal(10f, car.GetComponent<Rigidbody>().velocity.magnitude, 3);   // moveSpeed per second, whatever the frame rate
		Engine.Run(3.1f);                                // 30 units at 10 per second, then back to the start
		Assert.True(car.position.z < -90);
		var civilian = Find("civilian").transform;
		Engine.Run(2);
		Assert.InRange(civilian.position.z, 1, 29);
		Engine.Run(2);
		Assert.True(civilian.position.z < 29);         // looper teleported it back near the start
		// After 10 s the shuttle is expected to be heading back to routeStart.
		var shuttle = Find("shuttle").GetComponent<looper1>();
		Engine.Run(10);
		Assert.Equal(Find("routeStart").transform.position, shuttle.navMeshComponent.destination);
	}

	[Fact]
	public void EscapeQuitsUnlessPausedAndLoadsItsScenes() {
		Load("title");
		// While paused, Escape does nothing. Unpaused, it quits from title and goes to title from
		// kustomize and from mall.
		Purchase.isPaused = true;
		Engine.Key(KeyCode.Escape); Engine.Step(1);
		Assert.False(Application.quitCalled);
		Purchase.isPaused = false;
		Engine.Key(KeyCode.Escape); Engine.Step(1);
		Assert.True(Application.quitCalled);
		Load("kustomize");
		Purchase.isPaused = true;
		Engine.Key(KeyCode.Escape); Engine.Step(1);
		Assert.Equal("kustomize", Application.loadedLevelName);
		Purchase.isPaused = false;
		Engine.Key(KeyCode.Escape); Engine.Step(1);
		Assert.Equal("title", Application.loadedLevelName);
		Load("mall");
		Engine.Key(KeyCode.Escape); Engine.Step(1);
		Assert.Equal("title", Application.loadedLevelName);
		// Intro is expected to switch to title on its own, after more than 1.5 s and no later than
		// 1.7 s.
		Load("intro");
		Engine.Run(1.5f);
		Assert.Equal("intro", Application.loadedLevelName);
		Engine.Run(0.2f);
		Assert.Equal("title", Application.loadedLevelName);
	}

	[Fact]
	public void AdsBannerAndTesterButtons() {
		Load("mall");
		// The banner starts hidden on mall; the tester buttons show and hide it, and RETURN to
		// TITLE loads title.
		Assert.False(Mainos.bannerView.visible);
		Engine.Click("Show Banner"); Engine.Step(1);
		Assert.True(Mainos.bannerView.visible);
		Engine.Click("Hide Banner"); Engine.Step(1);
		Assert.False(Mainos.bannerView.visible);
		Engine.Click("RETURN to TITLE"); Engine.Step(1);
		Assert.Equal("title", Application.loadedLevelName);
	}

	[Fact]
	public void LimiterFlagsAfterThreeAdsAndClearsAfterSixGames() {
		// No scene is loaded: the Mainos static methods are called directly after the reset.
		Engine.Reset();
		Mainos.rajoitin = 0;
		Mainos.NollaaRajoitin();
		Assert.Equal(0, Mainos.rajoitin);                // nothing until the limit is reached
		// Four requests leave rajoitin at 3 and set MainosRajoite to 1.
		for (int i = 0; i < 4; i++) Mainos.PyydaInterstitiaali();
		Assert.Equal(3, Mainos.rajoitin);
		Assert.Equal(1, PlayerPrefs.GetInt("MainosRajoite"));
		// The flag is checked before each of six calls, one per game, and stays 1 until the sixth
		// call clears it.
		for (int game = 1; game <= 6; game++) {
			Assert.Equal(1, PlayerPrefs.GetInt("MainosRajoite"));
			Mainos.NollaaRajoitin();
		}
		Assert.Equal(0, PlayerPrefs.GetInt("MainosRajoite"));
	}

	[Fact]
	public void VolumesComeFromThePrefs() {
		Engine.Reset();
		// Written before Register and the load, so the scene reads them at start. SFXVolume at 0
		// later is expected to apply within a frame.
		PlayerPrefs.SetFloat("MusicVolume", 0.25f);
		PlayerPrefs.SetFloat("SFXVolume", 1);
		Program.Register();
		Application.LoadLevel("mall");
		Engine.Step(2);
		Assert.Equal(0.25f, Find("music").GetComponent<AudioSource>().volume);
		Assert.Equal(1f, Find("engineSound").GetComponent<AudioSource>().volume);
		PlayerPrefs.SetFloat("SFXVolume", 0);
		Engine.Step(1);
		Assert.Equal(0f, Find("engineSound").GetComponent<AudioSource>().volume);   // lowered in play, too
	}
}

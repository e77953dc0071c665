/*
 * Tests a twin-runner game at two levels. Level tests build a LevelGen.Level directly from seed 7
 * and read its rows, coins, rules and modifiers. Scene tests reset the engine harness, register
 * the program, fix the shared static flags and seed 3, then load a scene and drive it by stepping
 * time, pressing zones, tapping objects or clicking dev GUI labels. Tests change static flags such
 * as SceneScript.playerDeadOnSpike and Background.lastSceneWasEndGame midway, so Load and NewLevel
 * set them back to known values before each test. The helpers then locate the live scene objects,
 * turn heights into level rows and drop pooled prefabs onto the player.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameNetworking;
using LevelGen;
using UnityEngine;
using Xunit;
using T = LevelGen.LevelSegment.Type;
using Side = LevelGen.LevelSegment.Side;
using Mod = LevelGen.Level.LevelModifier;

// The runner: its level generator and rules, and the game through the start's scenes.
public class RunnerTests {

	/// <summary>
	/// Puts every static flag the tests touch back to a fixed value before loading, so one test's
	/// changes cannot carry into the next. A dataPath is passed only by the best-score test, which
	/// needs a private save location.
	/// </summary>
	static void Load(string scene, string dataPath = null) {
		Engine.Reset(dataPath);
		Program.Register();
		Random.seed = 3;
		CommonApp.isDebugEnabled = false;
		SceneScript.playerDeadOnSpike = true;
		SceneScript.devDisableSpikes = false;
		SceneScript.devDisableOscilation = true;
		SceneScript.applyGravityOnSecondJump = false;
		DevGui.enableParticles = true;
		Background.lastSceneWasEndGame = false;
		MainMenuTwins.menuAnim = 0;
		Achievement.Instance.ResetAchievements();
		Application.LoadLevel(scene);
		Engine.Step(2);
	}

	/// <summary>
	/// Both properties search the scene again on every read, so they return the new instances after
	/// a scene reload rather than stale ones.
	/// </summary>
	static SceneScript Scene { get { return Object.FindObjectOfType<SceneScript>(); } }
	static GameScript Game { get { return Object.FindObjectOfType<GameScript>(); } }
	/// <summary>
	/// Works out to 0.113886 world units per level row. The scene test also expects spikes at 0.99
	/// of this distance from the centre line.
	/// </summary>
	static float TileHeight { get { return 0.1f * 1.14f * 0.999f; } }

	// The level row of a piece placed by the scene at height y.
	static int Row(float y) { return Mathf.RoundToInt((y + 1f) / TileHeight - 2.5f); }

	// A pooled copy of a prefab put where the player is (the contacts pick it up on the next step).
	static ObjBaked DropOnPlayer(GameObject prefab, PlayerScript p) {
		// The copy is parented to the scene's dynamic panel, the same panel the coin checks in
		// SceneBuildsRowsFromTheLevel scan.
		ObjBaked o = CommonApp.CreateObject(Scene.panelDynamic, prefab).GetComponent<ObjBaked>();
		// Moving the rigidbody onto the player's rigidbody position makes the two overlap without
		// waiting for the level to bring the object down.
		o.rb2d.position = p.rb2d.position;
		Engine.Step(2);
		return o;
	}

	// A touch held for a while (a jump needs more than the 0.05 s of its first window to end).
	static void Press(string zone, float seconds) {
		// The zone is looked up by its GameObject name, for example "Left".
		Engine.Press(GameObject.Find(zone));
		Engine.Run(seconds);
		Engine.Release();
		// One more step after the release lets the scene react to the touch ending before the
		// caller asserts.
		Engine.Step(1);
	}

	/// <summary>
	/// Achievement state is queried by the id the networking behaviour gives for the enum's integer
	/// value, the same id the game reports under.
	/// </summary>
	static string AchId(AchManager.Achs a) { return GameNetworkingBehaviour.Instance.GetAchievementId((int)a); }

	/// <summary>
	/// Uses no data path and seed 7, so every level test starts from the same rows. The end-game
	/// flag is cleared because it shortens the clean start. The player side is passed as a
	/// delegate, so rules that read it see the current value; -1 is the left side here.
	/// </summary>
	static LevelGen.Level NewLevel(float playerSide = -1f) {
		Engine.Reset();
		Random.seed = 7;
		Background.lastSceneWasEndGame = false;
		return new LevelGen.Level(0, 25, () => playerSide);
	}

	static bool BothSpikes(LevelGen.Level l, int i) {
		return l.GetTileAt(i, Side.Left) == T.Spike && l.GetTileAt(i, Side.Right) == T.Spike;
	}

	// Clean floor first, then holes, spikes on one side, coins and a duplicator as the level grows.
	[Fact]
	public void LevelStartsCleanThenMixesHolesSpikesCoinsAndDuplicators() {
		LevelGen.Level level = NewLevel();
		// Rows 0 to 49 must be floor on both sides.
		for (int i = 0; i < 50; i++) {
			Assert.Equal(T.Floor, level.GetTileAt(i, Side.Left));
			Assert.Equal(T.Floor, level.GetTileAt(i, Side.Right));
		}
		int holes = 0, left = 0, right = 0;
		for (int i = 50; i < 1500; i++) {
			if (level.GetTileAt(i, Side.Left) == T.Hole) {
				holes++;
				// A hole always takes the whole row, so whenever the left tile is a hole the right
				// one must be a hole too.
				Assert.Equal(T.Hole, level.GetTileAt(i, Side.Right));
			}
			if (level.GetTileAt(i, Side.Left) == T.Spike) left++;
			if (level.GetTileAt(i, Side.Right) == T.Spike) right++;
		}
		Assert.True(holes > 50 && left > 50 && right > 50, holes + " " + left + " " + right);
		// Generating 1500 rows raises the difficulty, and by then it reads exactly 1.
		Assert.Equal(1f, level.Difficulty);
		Assert.True(level.LastDuplicatorPos > 50);
		Assert.NotNull(level.GetNextCoin(int.MaxValue));
	}

	// A new level after the end menu keeps only the asked clean floor.
	[Fact]
	public void CleanFloorIsHalvedAfterTheEndMenu() {
		// Called only for its reset and seed. The level under test is built after the flag is set,
		// and the flag is cleared right away so later tests see the normal start.
		NewLevel();
		Background.lastSceneWasEndGame = true;
		LevelGen.Level level = new LevelGen.Level(0, 25, () => 1f);
		Background.lastSceneWasEndGame = false;
		Assert.Equal(30, level.GetLevelCurrentLenght());
	}

	[Fact]
	public void EasyStartHasNoRowWithSpikesOnBothSides() {
		LevelGen.Level level = NewLevel();
		// Reading rows generates them and raises the difficulty, which is what ends this loop once
		// it reaches 0.09.
		for (int i = 0; level.Difficulty < 0.09f; i++) Assert.False(BothSpikes(level, i), "row " + i);
	}

	[Fact]
	public void HardLevelsPutSpikesOnBothSidesOfARow() {
		LevelGen.Level level = NewLevel();
		// The full difficulty is added before any row is read, so every generated piece is chosen
		// at the hardest setting.
		level.AddDifficulty(1f);
		bool found = false;
		for (int i = 0; i < 1000 && !found; i++) found = BothSpikes(level, i);
		Assert.True(found);
	}

	// The first phase of twin mode takes its pieces from a layout without holes.
	[Fact]
	public void TwinModeStartsWithoutHoles() {
		LevelGen.Level level = NewLevel();
		// Reading row 400 forces generation that far first, so the twin-mode pieces begin at the
		// length read below.
		level.GetTileAt(400, Side.Left);
		level.SetModifier(Mod.TwinMode, true);
		Assert.True(level.GetModifier(Mod.TwinMode, Mod.TwinStartingPhase));
		int from = level.GetLevelCurrentLenght();
		for (int i = from; i < from + 45; i++) Assert.NotEqual(T.Hole, level.GetTileAt(i, Side.Left));
		level.SetModifier(Mod.TwinMode, false);
		// A second disable, after twin mode is already off, leaves TwinStartingPhase as the only
		// bit set in the modifier mask.
		level.SetModifier(Mod.TwinMode, false);
		Assert.Equal((int)Mod.TwinStartingPhase, level.GetModifiers());
	}

	[Fact]
	public void CoinsComeOutInTrackOrderUpToThePosition() {
		LevelGen.Level level = NewLevel();
		level.WipeCoins();
		// The first array holds row offsets and the second holds heights, added to base 100; left
		// heights come out negative. Traced: left gives (105, -2) and (101, -3), and right gives
		// (103, 1).
		level.EnqueueCoins(new float[] { 5f, 1f }, new float[] { 2f, 3f }, Side.Left, 100);
		level.EnqueueCoins(new float[] { 3f }, new float[] { 1f }, Side.Right, 100);
		LevelGen.Level.CoinEnqueued c = level.GetNextCoin(200);
		Assert.Equal(101f, c.Priority);
		Assert.Equal(-3f, c.height);
		Assert.Equal(1f, level.GetNextCoin(200).height);
		// Only coins with a priority strictly below the argument are returned. The 105 coin stays
		// queued at 105 and comes out at 106.
		Assert.Null(level.GetNextCoin(105));
		Assert.Equal(-2f, level.GetNextCoin(106).height);
		Assert.Null(level.GetNextCoin(int.MaxValue));
	}

	[Fact]
	public void RuleObjectOnEndCountsTheTilesBeforeTheEnd() {
		T[] a = { T.Floor, T.Floor, T.Floor, T.Spike, T.Spike, T.Floor };
		T[] allSpikes = new T[6];
		RuleObjectOnEnd max2 = new RuleObjectOnEnd(T.Spike, 2, 1, RuleObjectOnEnd.Mode.MaxObjectsOnEnd);
		LevelSegment s = new LevelSegment(0, a, allSpikes);
		// The left side passes and the right side fails. That gives OnlyOne and OneOrBoth true and
		// Both false below.
		Assert.True(max2.MeetsRule(s, SegmentRule.MustMeetSide.Left));
		Assert.False(max2.MeetsRule(s, SegmentRule.MustMeetSide.Right));
		Assert.True(max2.MeetsRule(s, SegmentRule.MustMeetSide.OnlyOne));    // met on the left alone
		Assert.False(max2.MeetsRule(s, SegmentRule.MustMeetSide.Both));
		Assert.True(max2.MeetsRule(s, SegmentRule.MustMeetSide.OneOrBoth));
		RuleObjectOnEnd noHoles = new RuleObjectOnEnd(T.Hole, 0, 0, RuleObjectOnEnd.Mode.MaxObjectsTotal);
		RuleObjectOnEnd min2Spikes = new RuleObjectOnEnd(T.Spike, 2, 0, RuleObjectOnEnd.Mode.MinObjectsTotal);
		// The left side has no holes and exactly two spikes. A minimum of 2 is met and a minimum
		// of 3 is not.
		Assert.True(new SegmentRuleSet(SegmentRule.MustMeetSide.Left, noHoles, min2Spikes).MeetsWith(s));
		Assert.False(new SegmentRuleSet(SegmentRule.MustMeetSide.Left, noHoles, new RuleObjectOnEnd(T.Spike, 3, 0, RuleObjectOnEnd.Mode.MinObjectsTotal)).MeetsWith(s));
		// With OR, the failing "at most 0 spikes" rule is outweighed by the passing no-holes rule.
		Assert.True(new SegmentRuleSet(SegmentRule.MustMeetSide.Left, SegmentRule.MustMeetRule.OR, new RuleObjectOnEnd(T.Spike, 0, 0, RuleObjectOnEnd.Mode.MaxObjectsTotal), noHoles).MeetsWith(s));
		// A piece whose rules refuse the one before it cannot follow it.
		LevelSegment after = new LevelSegment(0, "FF", null, null, null, null, new SegmentRuleSet[] { new SegmentRuleSet(SegmentRule.MustMeetSide.Right, max2) });
		// The follower's rule set checks the right side of the piece before it. That side fails
		// max2 on s, so s is refused, while the all-floor piece passes.
		Assert.False(after.CanGoAfter(s));
		Assert.True(after.CanGoAfter(new LevelSegment(0, "FFFFFF")));
	}

	[Fact]
	public void LevelRulesReadDifficultyModifiersAndPlayerSide() {
		LevelGen.Level level = NewLevel(-1f);
		LevelSegment s = new LevelSegment(0, "F");
		// Player side -1 lies in the range -1..0. Passing true inverts the result.
		Assert.True(new RuleLevelParameter(LevelGen.Level.LevelParams.PlayerSide, -1f, 0f, false).MeetsRule(s, SegmentRule.MustMeetSide.None));
		Assert.False(new RuleLevelParameter(LevelGen.Level.LevelParams.PlayerSide, -1f, 0f, true).MeetsRule(s, SegmentRule.MustMeetSide.None));
		level.AddDifficulty(0.5f);
		// Reading a row after AddDifficulty lets the level pick up the change before the
		// difficulty rule reads it.
		level.GetTileAt(60, Side.Left);
		Assert.True(new RuleLevelParameter(LevelGen.Level.LevelParams.Difficulty, 0.3f, 0.8f, false).MeetsRule(s, SegmentRule.MustMeetSide.None));
		// The rules read the static current level, which is the one NewLevel just built, not the
		// segment passed in.
		RuleLevelModifier noTwin = new RuleLevelModifier(true, true, Mod.TwinMode);
		RuleLevelModifier twin = new RuleLevelModifier(true, false, Mod.TwinMode);
		Assert.True(noTwin.MeetsRule(s, SegmentRule.MustMeetSide.None));
		level.SetModifier(Mod.TwinMode, true);
		Assert.True(twin.MeetsRule(s, SegmentRule.MustMeetSide.None));
		Assert.False(noTwin.MeetsRule(s, SegmentRule.MustMeetSide.None));
	}

	[Fact]
	public void ModifiersEditTheCopyOfAPiece() {
		NewLevel(1f);
		LevelSegment prev = new LevelSegment(0, "F");
		SegmentModifier hole = new ModifierAddObjectAt(2, 1, T.Hole, LevelSegment.InsertionMode.Add);
		// The added holes land at rows 1 and 2 on both sides, shifting the spike to row 3. With
		// start 10 the last hole is at 10 + 2 = 12. The hole count is 2 because a hole row counts
		// once, not once per side.
		LevelSegment s = new LevelSegment(0, "FS", "FF", new SegmentModifier[] { hole }, null).GetCopyWithModifiers(prev, 10);
		Assert.Equal("Floor   Hole   Hole   Spike   \nFloor   Hole   Hole   Floor   ", s.ToString());
		Assert.Equal(12, s.GetLastObjectPos(T.Hole));
		Assert.Equal(2, s.GetHoleCount());
		s = new LevelSegment(0, "SF", "FF", new SegmentModifier[] { new ModifierMakeSymmetric() }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(0, Side.Right));
		s = new LevelSegment(0, "SF", "FF", new SegmentModifier[] { new ModifierSwapSides() }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(0, Side.Right));
		// The hole moves from row 0 to row 2, and reading Side.Both at that row also gives Hole.
		s = new LevelSegment(0, "HFF", "FFF", new SegmentModifier[] { new ModifierInverstSides() }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Hole, s.GetTypeAt(2, Side.Left));
		Assert.Equal(T.Hole, s.GetTypeAt(2, Side.Both));
		// Coins for the side the player is not on: the player is on the right, so they go left.
		LevelGen.Level.currentLevel.WipeCoins();
		// The player side is 1 (right), so NotPlayerSide puts the coin on the left. Offset 1 plus
		// start 40 gives priority 41, and height 2 becomes -2.
		new LevelSegment(0, "FFFF", null, null, new SegmentModifier[] { new ModifierAddCoins(new float[] { 1f }, new float[] { 2f }, Side.NotPlayerSide) }).GetCopyWithModifiers(prev, 40);
		LevelGen.Level.CoinEnqueued c = LevelGen.Level.currentLevel.GetNextCoin(100);
		Assert.Equal(41f, c.Priority);
		Assert.Equal(-2f, c.height);
		// A modifier whose rules refuse the previous piece does nothing.
		SegmentRuleSet never = new SegmentRuleSet(SegmentRule.MustMeetSide.None, new RuleRandomProbability(-1f));
		s = new LevelSegment(0, "SF", "FF", new SegmentModifier[] { new ModifierSwapSides(never) }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(0, Side.Left));
	}

	// Rows of floor, spikes and coins come from the level through the pools; spikes behind are hidden.
	[Fact]
	public void SceneBuildsRowsFromTheLevel() {
		Load("MiniGame");
		// With spike deaths off, the player survives the 12 seconds needed to build many rows.
		SceneScript.playerDeadOnSpike = false;
		Engine.Run(12f);
		// Height of the lowest row the game has advanced to. Active spikes and coins must not be
		// below it.
		float bottom = TileHeight * Game.gameAdvance - 1f;
		Transform[] spikes = Scene.panelSpikes.transform.Cast<Transform>().ToArray();
		Assert.Contains(spikes, t => t.gameObject.activeSelf);
		foreach (Transform t in spikes) {
			if (!t.gameObject.activeSelf) continue;
			Assert.True(t.position.y >= bottom);
			Side side = t.position.x < 0f ? Side.Left : Side.Right;
			Assert.Equal(0.99f * 0.1f * 1.14f * 0.999f, Mathf.Abs(t.position.x), 3);
			// The spike's height is turned back into a level row, and that row must hold a spike
			// on the same side.
			Assert.Equal(T.Spike, Game.currentLevel.GetTileAt(Row(t.position.y), side));
		}
		// Pooled spikes that have passed out of view are deactivated rather than destroyed.
		Assert.Contains(spikes, t => !t.gameObject.activeSelf);
		Transform[] coins = Scene.panelDynamic.transform.Cast<Transform>().ToArray();
		Assert.NotEmpty(coins);
		Assert.All(coins, t => Assert.True(!t.gameObject.activeSelf || t.position.y >= bottom));
		Assert.True(Scene.panelFloor.transform.childCount > 1);
	}

	// A tap jumps the player away from the floor; over a hole the player falls to the other side.
	[Fact]
	public void TapJumpsAndAHoleTakesThePlayerAcross() {
		Load("MiniGame");
		SceneScript.playerDeadOnSpike = false;
		PlayerScript p = Scene.playerObject;
		Engine.Run(1f);
		float x = p.rb2d.position.x;
		// The player starts on the left half, standing on its floor.
		Assert.True(x < 0f && p.IsOnGround());
		Press("Left", 0.07f);
		// The 0.07 s hold is longer than the 0.05 s first window, so the jump completes and
		// carries the player further left than 0.05.
		Assert.True(p.rb2d.position.x < x - 0.05f);
		Engine.Run(0.5f);
		Assert.Equal(x, p.rb2d.position.x, 3);
		while (p.rb2d.position.x < 0f && Time.time < 30f) Engine.Step(1);
		Assert.Equal(T.Hole, Game.currentLevel.GetTileAt(Row(p.rb2d.position.y), Side.Left));
		Engine.Run(1f);
		Assert.True(p.rb2d.position.x > 0f);
	}

	// A duplicator makes a mirrored twin and doubles the score; a spike on a twin, or the twins
	// touching, ends twin mode.
	[Fact]
	public void DuplicatorMakesTwinsUntilOneIsLost() {
		Load("MiniGame");
		SceneScript.playerDeadOnSpike = false;
		Engine.Run(1f);
		PlayerScript p = Scene.playerObject;
		DropOnPlayer(Scene.objectDoublerPrefab, p);
		PlayerScript twin = Scene.playerCloneObject;
		Assert.NotNull(twin);
		// The twin's x mirrors the player's x to one decimal place.
		Assert.Equal(-p.rb2d.position.x, twin.rb2d.position.x, 1);
		Assert.True(Game.currentLevel.GetModifier(Mod.TwinMode));
		int before = Game.GetPoints();
		Engine.Run(1f);
		// Alone the player earns 8 points in 2 s, as PointsGrowWithDistanceAndCoins shows, so 7 to
		// 9 points in 1 s means the score is doubled.
		Assert.InRange(Game.GetPoints() - before, 7, 9);
		SceneScript.playerDeadOnSpike = true;
		// A hand-made collision with the spike prefab's collider stands in for touching a spike.
		// The flag set just above makes it fatal.
		twin.SendMessage("OnCollisionEnter2D", new Collision2D { collider = Scene.objectSpikePrefab.GetComponent<Collider2D>() });
		Assert.Null(Scene.playerCloneObject);
		Assert.False(Game.currentLevel.GetModifier(Mod.TwinMode));
		DropOnPlayer(Scene.objectDoublerPrefab, p);
		// Putting the new twin on the player makes them touch. Afterwards the player object is
		// gone, the clone remains and twin mode is off.
		Scene.playerCloneObject.rb2d.position = p.rb2d.position;
		Engine.Step(2);
		Assert.Null(Scene.playerObject);
		Assert.NotNull(Scene.playerCloneObject);
		Assert.False(Game.currentLevel.GetModifier(Mod.TwinMode));
	}

	// Points grow with the distance and a coin adds 10; the meters label shows them.
	[Fact]
	public void PointsGrowWithDistanceAndCoins() {
		Load("MiniGame");
		Engine.Run(2f);
		Assert.Equal(8, Game.GetPoints());
		DropOnPlayer(Scene.coinPrefab, Scene.playerObject);
		// A coin adds 10 to the 8 distance points.
		Assert.Equal(18, Game.GetPoints());
		Assert.Equal("18", GameObject.Find("Meters").GetComponent<UnityEngine.UI.Text>().text);
		Engine.Run(0.3f);
		// The coin's pickup sound is logged exactly once.
		Assert.Single(Engine.lines, l => l.StartsWith("log: sound: CollectOrb"));
	}

	// The last player on a spike ends the run; the best score is kept across runs; the end menu
	// comes after the finish animation, pulses on a new best, goes home or plays again.
	[Fact]
	public void FinishSavesTheBestScoreAndShowsTheEndMenu() {
		// A fresh temporary data folder keeps best scores from other runs out of this test.
		// Resetting with the same folder at the end proves the score was saved.
		string data = Path.Combine(Path.GetTempPath(), "runner-test-" + System.Guid.NewGuid().ToString("N"));
		Load("MiniGame", data);
		Engine.Run(2f);
		Scene.playerObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = Scene.objectSpikePrefab.GetComponent<Collider2D>() });
		int score = DataManager.m_score;
		Assert.True(score >= 8);
		Assert.Equal(score, DataManager.m_bestScore);
		// One second after death the game scene still shows the final score. The end menu loads
		// only after another second.
		Engine.Run(1f);
		Assert.Equal("MiniGame", Application.loadedLevelName);
		Assert.Equal(score.ToString(), GameObject.Find("FinalScore").GetComponent<UnityEngine.UI.Text>().text);
		Engine.Run(1f);
		Assert.Equal("EndGameMenu", Application.loadedLevelName);
		Assert.Contains("text: BestScore: " + score, Engine.lines);
		Engine.Run(0.5f);
		// A new best makes the best panel pulse above scale 1.05.
		Assert.True(GameObject.Find("BestPanel").transform.localScale.x > 1.05f);
		Engine.Tap(GameObject.Find("Replay"));
		Engine.Run(1f);
		Assert.Equal("MiniGame", Application.loadedLevelName);
		// Subtracting 100 keeps this run below the stored best. The best must stay unchanged and
		// the panel must not pulse.
		Game.AddPoints(-100);
		Scene.playerObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = Scene.objectSpikePrefab.GetComponent<Collider2D>() });
		Engine.Run(2f);
		Assert.Equal("EndGameMenu", Application.loadedLevelName);
		Assert.Equal(score, DataManager.m_bestScore);
		Engine.Run(0.5f);
		Assert.Equal(1f, GameObject.Find("BestPanel").transform.localScale.x);
		Engine.Tap(GameObject.Find("Home"));
		Engine.Run(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Engine.Reset(data);
		Assert.Equal(score, DataManager.m_bestScore);
	}

	// The achievements the run reports reach the service.
	[Fact]
	public void RunReportsAchievements() {
		Load("MiniGame");
		SceneScript.playerDeadOnSpike = true;
		Engine.Run(1f);
		PlayerScript p = Scene.playerObject;
		for (int i = 0; i < 50; i++) {
			// Mirroring the player's x 50 times flips its side 50 times, which unlocks Bipolar.
			p.rb2d.position = new Vector2(-p.rb2d.position.x, p.rb2d.position.y);
			Engine.Step(2);
		}
		Assert.True(Achievement.Instance.GetAchievementUnlocked(AchId(AchManager.Achs.Bipolar)));
		for (int i = 0; i < 34; i++) DropOnPlayer(Scene.coinPrefab, p);
		// 34 coins against a goal of 500 give 6.8 percent.
		Assert.Equal(100f * 34 / 500, Achievement.Instance.GetAchievementCompletedPercent(AchId(AchManager.Achs.Pointer)), 3);
		Collision2D spike = new Collision2D { collider = Scene.objectSpikePrefab.GetComponent<Collider2D>() };
		for (int i = 0; i < 5; i++) {
			Scene.DuplicatePlayer();
			Scene.playerCloneObject.SendMessage("OnCollisionEnter2D", spike);
		}
		// Five twins lost to spikes against 75 give about 6.667 percent, and losing a twin unlocks
		// NoLove.
		Assert.Equal(100f * 5 / 75, Achievement.Instance.GetAchievementCompletedPercent(AchId(AchManager.Achs.Pairing)), 3);
		Assert.True(Achievement.Instance.GetAchievementUnlocked(AchId(AchManager.Achs.NoLove)));
		Scene.DuplicatePlayer();
		// The score is raised by 801 before this twin dies, and Conjoined unlocks.
		Game.AddPoints(801);
		Scene.playerCloneObject.SendMessage("OnCollisionEnter2D", spike);
		Assert.True(Achievement.Instance.GetAchievementUnlocked(AchId(AchManager.Achs.Conjoined)));
		Press("Left", 0.07f);
		DropOnPlayer(Scene.coinPrefab, p);
		// A coin taken after a jump does not unlock LastFortune by itself. It unlocks only when
		// the player then dies.
		Assert.False(Achievement.Instance.GetAchievementUnlocked(AchId(AchManager.Achs.LastFortune)));
		p.SendMessage("OnCollisionEnter2D", spike);
		Assert.True(Achievement.Instance.GetAchievementUnlocked(AchId(AchManager.Achs.LastFortune)));
		AchManager.AchievedAchievement(AchManager.Achs.KeepItSimple, AchManager.mKeepItSimpleSteps);
		Assert.True(Achievement.Instance.GetAchievementUnlocked(AchId(AchManager.Achs.KeepItSimple)));
	}

	// The menu's background scrolls stars and clouds; Play turns it and loads the game; the play
	// label switches its animation.
	[Fact]
	public void MainMenuScrollsAndPlayTurnsTheBackground() {
		Load("MainMenu");
		Background bg = Object.FindObjectOfType<Background>();
		Engine.Run(1f);
		Assert.True(bg.panelStars.transform.childCount > 5 && bg.panelClouds.transform.childCount > 0);
		Assert.InRange(bg.movingDecoration.localPosition.x, 0.19f, 0.21f);
		Engine.Tap(GameObject.Find("PlayLabel"));
		// Load set menuAnim to 0, so 1 shows the tap switched the label's animation.
		Assert.Equal(1, MainMenuTwins.menuAnim);
		Engine.Run(1f);
		Assert.Contains("text: PlayText1: PL", Engine.lines);
		Engine.Tap(GameObject.Find("PlayButton"));
		Engine.Run(0.4f);
		// At 0.4 s the background is part way through its turn. It ends at 270 degrees once the
		// game scene is loaded.
		Assert.InRange(bg.transform.eulerAngles.z, 280f, 350f);
		Engine.Run(0.5f);
		Assert.Equal("MiniGame", Application.loadedLevelName);
		Assert.Equal(270f, bg.transform.eulerAngles.z, 1);
		Assert.False(bg.gradientForRotation.activeSelf);
		// The same Background instance survives the scene load.
		Assert.Same(bg, Object.FindObjectOfType<Background>());
	}

	// In a debug build the dev GUI's toggles change the flags they name; otherwise it is gone.
	[Fact]
	public void DevGuiTogglesItsFlags() {
		Load("MiniGame");
		// Load turns debug off, so the plain game scene has no dev GUI.
		Assert.Null(Object.FindObjectOfType<DevGui>());
		Load("DevMiniGame");
		Engine.Click("Open Dev GUI");
		Engine.Step(1);
		float difficulty = Game.currentLevel.Difficulty;
		// Each label shows its flag's current state, and a click flips it. The level label
		// includes the difficulty as a percentage with one decimal, so it is read first.
		foreach (string label in new[] { "Inmunity: Off", "Spikes: On", "Oscillation: Off", "+Grav: Off", "Party: On", "+Level: " + (difficulty * 100f).ToString("F1") + "%" }) {
			Engine.Click(label);
			Engine.Step(1);
		}
		Assert.False(SceneScript.playerDeadOnSpike);
		Assert.True(SceneScript.devDisableSpikes);
		Assert.False(SceneScript.devDisableOscilation);
		Assert.True(SceneScript.applyGravityOnSecondJump);
		Assert.False(DevGui.enableParticles);
		Engine.Run(4f);
		// With the level button clicked, 4 s of play raise the difficulty by at least 0.1.
		Assert.True(Game.currentLevel.Difficulty >= difficulty + 0.1f);
		Engine.Click("+Twin");
		Engine.Step(1);
		Assert.NotNull(Scene.playerCloneObject);
		// The same click is sent as a text command through Program.Do instead of Engine.Click.
		Program.Do("click -Twin:");
		Engine.Step(1);
		Assert.Null(Scene.playerCloneObject);
		CommonApp.isDebugEnabled = false;
	}
}

using System.Collections.Generic;
using LevelGen;
using UnityEngine;
using Xunit;
using T = LevelGen.LevelSegment.Type;
using Side = LevelGen.LevelSegment.Side;
using Mod = LevelGen.Level.LevelModifier;

public class RunnerTests {

	static LevelGen.Level NewLevel(float playerSide = -1f) {
		Engine.Reset();
		Random.seed = 7;
		Background.lastSceneWasEndGame = false;
		return new LevelGen.Level(0, 25, () => playerSide);
	}

	static bool BothSpikes(LevelGen.Level l, int i) {
		return l.GetTileAt(i, Side.Left) == T.Spike && l.GetTileAt(i, Side.Right) == T.Spike;
	}

	// Job 1: clean floor first, then holes, spikes on one side, coins and a duplicator as the level grows.
	[Fact]
	public void LevelStartsCleanThenMixesHolesSpikesCoinsAndDuplicators() {
		LevelGen.Level level = NewLevel();
		for (int i = 0; i < 50; i++) {
			Assert.Equal(T.Floor, level.GetTileAt(i, Side.Left));
			Assert.Equal(T.Floor, level.GetTileAt(i, Side.Right));
		}
		int holes = 0, left = 0, right = 0;
		for (int i = 50; i < 1500; i++) {
			if (level.GetTileAt(i, Side.Left) == T.Hole) {
				holes++;
				Assert.Equal(T.Hole, level.GetTileAt(i, Side.Right));
			}
			if (level.GetTileAt(i, Side.Left) == T.Spike) left++;
			if (level.GetTileAt(i, Side.Right) == T.Spike) right++;
		}
		Assert.True(holes > 50 && left > 50 && right > 50, holes + " " + left + " " + right);
		Assert.Equal(1f, level.Difficulty);
		Assert.True(level.LastDuplicatorPos > 50);
		Assert.NotNull(level.GetNextCoin(int.MaxValue));
	}

	// A new level after the end menu keeps only the asked clean floor.
	[Fact]
	public void CleanFloorIsHalvedAfterTheEndMenu() {
		NewLevel();
		Background.lastSceneWasEndGame = true;
		LevelGen.Level level = new LevelGen.Level(0, 25, () => 1f);
		Background.lastSceneWasEndGame = false;
		Assert.Equal(30, level.GetLevelCurrentLenght());
	}

	[Fact]
	public void EasyStartHasNoRowWithSpikesOnBothSides() {
		LevelGen.Level level = NewLevel();
		for (int i = 0; level.Difficulty < 0.09f; i++) Assert.False(BothSpikes(level, i), "row " + i);
	}

	[Fact]
	public void HardLevelsPutSpikesOnBothSidesOfARow() {
		LevelGen.Level level = NewLevel();
		level.AddDifficulty(1f);
		bool found = false;
		for (int i = 0; i < 1000 && !found; i++) found = BothSpikes(level, i);
		Assert.True(found);
	}

	// The first phase of twin mode takes its pieces from a layout without holes.
	[Fact]
	public void TwinModeStartsWithoutHoles() {
		LevelGen.Level level = NewLevel();
		level.GetTileAt(400, Side.Left);
		level.SetModifier(Mod.TwinMode, true);
		Assert.True(level.GetModifier(Mod.TwinMode, Mod.TwinStartingPhase));
		int from = level.GetLevelCurrentLenght();
		for (int i = from; i < from + 45; i++) Assert.NotEqual(T.Hole, level.GetTileAt(i, Side.Left));
		level.SetModifier(Mod.TwinMode, false);
		level.SetModifier(Mod.TwinMode, false);
		Assert.Equal((int)Mod.TwinStartingPhase, level.GetModifiers());
	}

	[Fact]
	public void CoinsComeOutInTrackOrderUpToThePosition() {
		LevelGen.Level level = NewLevel();
		level.WipeCoins();
		level.EnqueueCoins(new float[] { 5f, 1f }, new float[] { 2f, 3f }, Side.Left, 100);
		level.EnqueueCoins(new float[] { 3f }, new float[] { 1f }, Side.Right, 100);
		LevelGen.Level.CoinEnqueued c = level.GetNextCoin(200);
		Assert.Equal(101f, c.Priority);
		Assert.Equal(-3f, c.height);
		Assert.Equal(1f, level.GetNextCoin(200).height);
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
		Assert.True(max2.MeetsRule(s, SegmentRule.MustMeetSide.Left));
		Assert.False(max2.MeetsRule(s, SegmentRule.MustMeetSide.Right));
		Assert.True(max2.MeetsRule(s, SegmentRule.MustMeetSide.OnlyOne));
		Assert.False(max2.MeetsRule(s, SegmentRule.MustMeetSide.Both));
		Assert.True(max2.MeetsRule(s, SegmentRule.MustMeetSide.OneOrBoth));
		RuleObjectOnEnd noHoles = new RuleObjectOnEnd(T.Hole, 0, 0, RuleObjectOnEnd.Mode.MaxObjectsTotal);
		RuleObjectOnEnd min2Spikes = new RuleObjectOnEnd(T.Spike, 2, 0, RuleObjectOnEnd.Mode.MinObjectsTotal);
		Assert.True(new SegmentRuleSet(SegmentRule.MustMeetSide.Left, noHoles, min2Spikes).MeetsWith(s));
		Assert.False(new SegmentRuleSet(SegmentRule.MustMeetSide.Left, noHoles, new RuleObjectOnEnd(T.Spike, 3, 0, RuleObjectOnEnd.Mode.MinObjectsTotal)).MeetsWith(s));
		Assert.True(new SegmentRuleSet(SegmentRule.MustMeetSide.Left, SegmentRule.MustMeetRule.OR, new RuleObjectOnEnd(T.Spike, 0, 0, RuleObjectOnEnd.Mode.MaxObjectsTotal), noHoles).MeetsWith(s));
		// A piece whose rules refuse the one before it cannot follow it.
		LevelSegment after = new LevelSegment(0, "FF", null, null, null, null, new SegmentRuleSet[] { new SegmentRuleSet(SegmentRule.MustMeetSide.Right, max2) });
		Assert.False(after.CanGoAfter(s));
		Assert.True(after.CanGoAfter(new LevelSegment(0, "FFFFFF")));
	}

	[Fact]
	public void LevelRulesReadDifficultyModifiersAndPlayerSide() {
		LevelGen.Level level = NewLevel(-1f);
		LevelSegment s = new LevelSegment(0, "F");
		Assert.True(new RuleLevelParameter(LevelGen.Level.LevelParams.PlayerSide, -1f, 0f, false).MeetsRule(s, SegmentRule.MustMeetSide.None));
		Assert.False(new RuleLevelParameter(LevelGen.Level.LevelParams.PlayerSide, -1f, 0f, true).MeetsRule(s, SegmentRule.MustMeetSide.None));
		level.AddDifficulty(0.5f);
		level.GetTileAt(60, Side.Left);
		Assert.True(new RuleLevelParameter(LevelGen.Level.LevelParams.Difficulty, 0.3f, 0.8f, false).MeetsRule(s, SegmentRule.MustMeetSide.None));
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
		LevelSegment s = new LevelSegment(0, "FS", "FF", new SegmentModifier[] { hole }, null).GetCopyWithModifiers(prev, 10);
		Assert.Equal("Floor   Hole   Hole   Spike   \nFloor   Hole   Hole   Floor   ", s.ToString());
		Assert.Equal(12, s.GetLastObjectPos(T.Hole));
		Assert.Equal(2, s.GetHoleCount());
		s = new LevelSegment(0, "SF", "FF", new SegmentModifier[] { new ModifierMakeSymmetric() }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(0, Side.Right));
		s = new LevelSegment(0, "SF", "FF", new SegmentModifier[] { new ModifierSwapSides() }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(0, Side.Right));
		s = new LevelSegment(0, "SFF", "FFF", new SegmentModifier[] { new ModifierInverstSides() }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(2, Side.Left));
		// Coins for the side the player is not on: the player is on the right, so they go left.
		LevelGen.Level.currentLevel.WipeCoins();
		new LevelSegment(0, "FFFF", null, null, new SegmentModifier[] { new ModifierAddCoins(new float[] { 1f }, new float[] { 2f }, Side.NotPlayerSide) }).GetCopyWithModifiers(prev, 40);
		LevelGen.Level.CoinEnqueued c = LevelGen.Level.currentLevel.GetNextCoin(100);
		Assert.Equal(41f, c.Priority);
		Assert.Equal(-2f, c.height);
		// A modifier whose rules refuse the previous piece does nothing.
		SegmentRuleSet never = new SegmentRuleSet(SegmentRule.MustMeetSide.None, new RuleRandomProbability(-1f));
		s = new LevelSegment(0, "SF", "FF", new SegmentModifier[] { new ModifierSwapSides(never) }, null).GetCopyWithModifiers(prev);
		Assert.Equal(T.Spike, s.GetTypeAt(0, Side.Left));
	}
}

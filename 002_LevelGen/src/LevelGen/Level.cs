/*
 * Builds an endless two-lane track on demand. Tile types for the left and right sides are kept in
 * two parallel lists, and they are extended only when GetTileAt asks for a position that has not
 * been built yet. On each extension, GenerateSegments first picks one weighted LevelLayout from
 * the modifier flags and the distance parameters. It then draws candidate segments until one is
 * accepted next to the previous segment, copies it with its modifiers applied, and appends it.
 * Appending updates the distance trackers and the difficulty, which the shared static rules read
 * back through GetParameter and GetModifier. Coins are queued by absolute track position and
 * pulled out in order through GetNextCoin.
 */
using UnityEngine;
using System.Collections.Generic;
using Priority_Queue;

namespace LevelGen {
    public class Level {
        /// <summary>
        /// Set by the constructor to the most recently built Level, so a new Level replaces the
        /// previous one here.
        /// </summary>
        private static Level _currentLevel;
        public static Level currentLevel { get { return _currentLevel; } }
        #region Tools
        /// <summary>
        /// Callback type for the player-side query; the constructor's delegate is stored in
        /// getPlayerSide and invoked on every PlayerSide lookup.
        /// </summary>
        public delegate float GetFloatDelegate();
        private GetFloatDelegate getPlayerSide;

        /// <summary>
        /// Bit flags combined in modifiers. Each member is a single bit (1, 4, 8, 16, 32, 64), so
        /// several can be ORed into one mask and tested together; no member uses the value 2.
        /// </summary>
        public enum LevelModifier {
            LevelStating = 1 << 0,
            TwinMode = 1 << 2,
            TwinStartingPhase = 1 << 3,
            PlayerIsOnLeft = 1 << 4,
            DoubleFloor = 1 << 5,
            SuperSpeed = 1 << 6
        }

        /// <summary>
        /// Keys for GetParameter. The LastHole, LastSpike and TwinStartedOn keys return distances
        /// (current length minus a stored position), so rules can ask how long ago something ended
        /// rather than where it was.
        /// </summary>
        public enum LevelParams {
            Difficulty,
            LevelLenght,
            LastHoleEnded,
            LastSpikeEnded,
            LastSpikeLeftEnded,
            LastSpikeRightEnded,
            LastDuplicatorPos,
            TwinStartedOn,
            LastCoinSide,
            LastCoin,
            LastCoinLeft,
            LastCoinRight,
            PlayerSide,
            DoubleLevelStartedPos,
            DoubleLevelCurrentLen,
            DoubleLevelNextSpawn,
            SuperSpeedOnLeft
        }
        /// <summary>
        /// Bitwise OR of the enabled LevelModifier values; it changes only through SetModifier.
        /// </summary>
        private int modifiers;
        /// <summary>
        /// Recomputed at the end of AddSegmentToLevel as length / maxDifficultyAt plus
        /// addedDifficulty, clamped to 0..1; it stays stale between appends.
        /// </summary>
        private float difficulty;
        /// <summary>
        /// Extra difficulty stacked on the length-based part; it only grows, through AddDifficulty.
        /// </summary>
        private float addedDifficulty;
        private float midLevelHeight = 16f;
        /// <summary>
        /// Margin used by IsLevelDoublerPresent and IsTwinsModePresent; for example, twins count as
        /// present until the track is 32 tiles past the duplicator position.
        /// </summary>
        private float levelHeight = 32f;
        /// <summary>
        /// Tiles generated so far; it matches typesLeft.Count and typesRight.Count because
        /// AddSegmentToLevel grows all three together.
        /// </summary>
        private float currentLevelLenght;

        #region Parameters
        /// <summary>
        /// Starts at 50, so LastHoleEnded is negative until the track passes 50. With no hole
        /// placed, length 60 gives 10, and length 71 gives 21, the first value above
        /// maxHoleSeparation (20) that selects the holes-only layout.
        /// </summary>
        private float lastHoleEndedPos = 50f;
        private float lastSpikeEndedPos;
        private float lastSpikeEndedLeftPos;
        private float lastSpikeEndedRightPos;
        /// <summary>
        /// Starts at -10, so the first duplicator check sees a distance of length + 10. At length
        /// 35 that is 45, inside the 40..60 random band; at length 51 it is 61, which forces a
        /// duplicator.
        /// </summary>
        private float lastDuplicatorPos = -10f;
        /// <summary>
        /// Captured from CurrentLevelLength when TwinMode is enabled; TwinStartedOn and
        /// CheckTwinMode measure from here.
        /// </summary>
        private float twinModeStartedPos;
        private float lastCoinLeft;
        private float lastCoinRight;
        /// <summary>
        /// Together with doubleLevelCurrentLen, this marks the doubled-floor stretch set by
        /// StartDoubleLevelMode: start one tile past the length at that call, with a length drawn
        /// from rangeLevelDoublerLen.
        /// </summary>
        private float doubleLevelStartedPos;
        private float doubleLevelCurrentLen;
        private bool doubleLevelShouldSpawn = false;
        private float nextLevelDoublerPos;
        /// <summary>
        /// With this start value and lastSuperSpeedZoneLen at 0, ShouldSpawnSuperSpeedOnPos matches
        /// only pos -58, and ShouldSpawnSuperSpeed sees a distance of length + 100.
        /// </summary>
        private int nextSuperSpeedZone = -100;
        private float lastSuperSpeedZoneLen;
        #endregion

        /// <summary>
        /// Most recently appended segment. GenerateSegments tests candidates only when this is
        /// non-null, so at least one segment must be appended before generation.
        /// </summary>
        private LevelSegment lastSegment;

        /// <summary>
        /// Length at which the length-based difficulty reaches 1; length 750 gives 0.5 and length
        /// 150 gives 0.1, the threshold for leaving the starting layout.
        /// </summary>
        private float maxDifficultyAt = 1500f;

        /// <summary>
        /// Once twin mode has run this many tiles, CheckTwinMode clears TwinStartingPhase and
        /// GetAppropiateLayout stops choosing the phase-2 twin layout.
        /// </summary>
        private float twinModePhaseLenght = 500f;
        /// <summary>
        /// For the first 50 tiles after TwinMode is enabled, GetAppropiateLayout picks the phase-1
        /// twin layout.
        /// </summary>
        private float twinModeInitialPhaseLenght = 50f;
        /// <summary>
        /// When LastHoleEnded exceeds this, the holes-only layout wins over the spike and regular
        /// layouts.
        /// </summary>
        private float maxHoleSeparation = 20f;

        /// <summary>
        /// A random threshold is drawn from each of these ranges on every GetAppropiateLayout call
        /// that reaches the spike check, so the spike-forcing distance varies from call to call.
        /// </summary>
        private ValueRange maxSpikeSeparationSameSide = new ValueRange(11f, 8f);
        private ValueRange maxSpikeSeparationAnySide = new ValueRange(13f, 10f);

        private ValueRange rangeCoinsSpawnPos = new ValueRange(15f, 60f);
        /// <summary>
        /// Read as min 40 and max 60 by ShouldSpawnDuplicator. A distance of 40 or less never
        /// spawns, more than 60 always spawns, and values in between roll spawnDupeChance.
        /// </summary>
        private ValueRange rangeDuplicatorSpawn = new ValueRange(40f, 60f);
        /// <summary>
        /// Chance per ShouldSpawnDuplicator call, compared against a uniform draw in 0..1.
        /// </summary>
        private float spawnDupeChance = 0.05f;

        /// <summary>
        /// Only min (180) is read, in ShouldSpawnDoubleFloor, as the gap needed both after the last
        /// doubled stretch and after nextLevelDoublerPos.
        /// </summary>
        private ValueRange rangeLevelDoublerDist = new ValueRange(180f, 210f);
        private ValueRange rangeLevelDoublerLen = new ValueRange(90f, 130f);
        /// <summary>
        /// ShouldSpawnDoubleFloor refuses while the track is shorter than this.
        /// </summary>
        private float doubleLevelCanSpawnFromPos = 300f;

        /// <summary>
        /// Only min (50) is read, as the gap ShouldSpawnSuperSpeed needs past the end of the last
        /// super-speed zone.
        /// </summary>
        private ValueRange rangeSuperSpeedSeparation = new ValueRange(50f, 70f);
        private ValueRange rangeSuperSpeedLength = new ValueRange(200f, 400f);
        private float superSpeedCanSpawnFromPos = 50f;
        /// <summary>
        /// While true, ShouldSpawnSuperSpeed returns false; CheckSuperSpeed resets it when the zone
        /// is passed.
        /// </summary>
        private bool superSpeedSpawned = false;
        private bool superSpeedSpawnedOnLeft;

        /// <summary>
        /// Parallel tile lists where the index is the track position. The large preset capacity
        /// lets long runs append without regrowing the backing arrays.
        /// </summary>
        private List<LevelSegment.Type> typesLeft = new List<LevelSegment.Type>(200000);
        private List<LevelSegment.Type> typesRight = new List<LevelSegment.Type>(200000);

        /// <summary>
        /// Min-priority queue keyed on absolute track position, so the nearest coin comes out
        /// first; a FastPriorityQueue holds at most the node count it was created with, here 200.
        /// </summary>
        private FastPriorityQueue<CoinEnqueued> coinsEnqueued = new FastPriorityQueue<CoinEnqueued>(200);

        /// <summary>
        /// Enabling ORs the bit in. Disabling subtracts it only when it is set; for example,
        /// modifiers 4 (TwinMode) with DoubleFloor (32) disabled stays 4, where a blind subtraction
        /// would give -28 and corrupt the other bits.
        /// </summary>
        public void SetModifier(LevelModifier mod, bool enabled) {
            if (enabled)
                modifiers |= (int)mod;
            else {
                if ((modifiers & (int)mod) > 0)
                    modifiers -= (int)mod;
            }
            // Enabling TwinMode also enters the starting phase and records where it began.
            // Disabling TwinMode leaves TwinStartingPhase set until the next CheckTwinMode clears
            // it.
            switch (mod) {
                case LevelModifier.TwinMode:
                    if (enabled) {
                        SetModifier(LevelModifier.TwinStartingPhase, true);
                        twinModeStartedPos = CurrentLevelLength;
                    }
                    break;
            }
        }

        /// <summary>
        /// Truncated to int; ShouldSpawnDuplicator uses this truncated value in its first test and
        /// the float field in its second.
        /// </summary>
        public int LastDuplicatorPos { get { return (int)lastDuplicatorPos; } }
        public float Difficulty { get { return difficulty; } }
        /// <summary>
        /// Truncates toward zero, while GetLevelCurrentLenght rounds; the two agree whenever the
        /// length is whole.
        /// </summary>
        public int CurrentLevelLength { get { return (int)currentLevelLenght; } }
        #region Json
        public int GetModifiers() {
            return modifiers;
        }

        /// <summary>
        /// True only when every listed flag is set. GetModifier(TwinMode, TwinStartingPhase) builds
        /// the mask 4 | 8 = 12 and needs (modifiers &amp; 12) == 12; with no arguments the mask is
        /// 0 and the result is true.
        /// </summary>
        public bool GetModifier(params LevelModifier[] modsType) {
            int val = 0;//IMPORTANT! WITHOUT THIS LEVEL WOULD BREAK!
            foreach (LevelModifier mod in modsType)
                val |= (int)mod;
            return (modifiers & val) == (val);
        }

        /// <summary>
        /// Same all-bits test for a mask already combined, such as the value returned by
        /// GetModifiers.
        /// </summary>
        public bool GetModifier(int mods) {
            return (modifiers & mods) == (mods);
        }

        /// <summary>
        /// Every LevelParams member has a case here, so the default 0 is reached only for an
        /// integer cast outside the enum.
        /// </summary>
        public float GetParameter(LevelParams param) {
            switch (param) {
                case LevelParams.Difficulty:
                    return difficulty;
                case LevelParams.LevelLenght:
                    return currentLevelLenght;
                case LevelParams.LastDuplicatorPos:
                    return lastDuplicatorPos;
                case LevelParams.LastHoleEnded:
                    // Distance since the last hole, for example length 200 with lastHoleEndedPos
                    // 190 gives 10; it is negative while the stored position lies ahead of the
                    // length.
                    return currentLevelLenght - lastHoleEndedPos;
                case LevelParams.LastSpikeEnded:
                    return currentLevelLenght - lastSpikeEndedPos;
                case LevelParams.LastSpikeLeftEnded:
                    return currentLevelLenght - lastSpikeEndedLeftPos;
                case LevelParams.LastSpikeRightEnded:
                    return currentLevelLenght - lastSpikeEndedRightPos;
                case LevelParams.TwinStartedOn:
                    // Compared in GetAppropiateLayout with 50 and 500 to choose between the
                    // phase-1 and phase-2 twin layouts.
                    return currentLevelLenght - twinModeStartedPos;
                case LevelParams.LastCoinSide:
                    // Returns -1 when the latest left coin lies further than the latest right one,
                    // and +1 otherwise, ties included.
                    return lastCoinLeft > lastCoinRight ? -1f : 1f;
                case LevelParams.LastCoin:
                    // Whichever of the two stored coin positions is larger.
                    return lastCoinLeft > lastCoinRight ? lastCoinLeft : lastCoinRight;
                case LevelParams.LastCoinLeft:
                    return lastCoinLeft;
                case LevelParams.LastCoinRight:
                    return lastCoinRight;
                case LevelParams.PlayerSide:
                    // Invokes the constructor's delegate on each call, so the player's side is
                    // read live rather than cached.
                    return GetPlayerSide();
                case LevelParams.DoubleLevelStartedPos:
                    return doubleLevelStartedPos;
                case LevelParams.DoubleLevelCurrentLen:
                    return doubleLevelCurrentLen;
                case LevelParams.DoubleLevelNextSpawn:
                    return nextLevelDoublerPos;
                case LevelParams.SuperSpeedOnLeft:
                    // Uses the same -1 for left and +1 for right as the player side, so the -1..0
                    // and 0..1 parameter rules test either value the same way.
                    return superSpeedSpawnedOnLeft ? -1f : 1f;
                default:
                    return 0f;
            }
        }

        public float GetPlayerSide() {
            return getPlayerSide();
        }

        /// <summary>
        /// The value is a fraction of the full 0..1 scale and takes effect at the next
        /// AddSegmentToLevel. For example, at length 300, AddDifficulty(0.1) lifts difficulty from
        /// 0.2 to 0.3 once the next segment is appended.
        /// </summary>
        public void AddDifficulty(float percent)
        {
            addedDifficulty += percent;
        }

        /// <summary>
        /// Produces two text rows, left tiles then right tiles, each name followed by three spaces.
        /// The second loop can use typesLeft.Count because both lists always hold the same number
        /// of tiles. Repeated string concatenation makes the cost grow with the square of the track
        /// length.
        /// </summary>
        public override string ToString() {
            string left = string.Empty;
            string right = string.Empty;
            for (int i = 0; i < typesLeft.Count; i++) {
                left = left + typesLeft[i].ToString() + "   ";
            }
            for (int i = 0; i < typesLeft.Count; i++) {
                right = right + typesRight[i].ToString() + "   ";
            }
            return left + "\n" + right;
        }

        #endregion
        #endregion


        /// <summary>
        /// Static, so every Level shares these rule objects. Static field initializers run in text
        /// order, so each rule, rule set, modifier and segment below must stay declared after
        /// everything it references, or it captures null.
        /// </summary>
        private static SegmentRule ruleLevelPhaseInitial = new RuleLevelParameter(LevelParams.Difficulty, 0f, 0.4f, false);
        private static SegmentRule ruleLevelPhaseMiddle = new RuleLevelParameter(LevelParams.Difficulty, 0.3f, 0.8f, false);//only meassures if its at least 30%
        private static SegmentRule ruleLevelPhaseAdvanced = new RuleLevelParameter(LevelParams.Difficulty, 0.7f, 1.1f, false);
        private static SegmentRule ruleLevelPhaseFinal = new RuleLevelParameter(LevelParams.Difficulty, 0.7f, 1.1f, false);

        //Added a little after initialPhase acabe
        private static SegmentRule ruleLevelPhasePastInitial0 = new RuleLevelParameter(LevelParams.Difficulty, 0.05f, 1.1f, false);
        /// <summary>
        /// Difficulty windows that open at 0.1 and 0.15; segments and modifiers use them to stay
        /// out of the easiest stretch.
        /// </summary>
        private static SegmentRule ruleLevelPhasePastInitial1 = new RuleLevelParameter(LevelParams.Difficulty, 0.1f, 1.1f, false);
        private static SegmentRule ruleLevelPhasePastInitial2 = new RuleLevelParameter(LevelParams.Difficulty, 0.15f, 1.1f, false);

        //Added a little after middle acabe
        private static SegmentRule ruleLevelPhasePastMiddle1 = new RuleLevelParameter(LevelParams.Difficulty, 0.3f, 1.1f, false);
        private static SegmentRule ruleLevelPhasePastMiddle2 = new RuleLevelParameter(LevelParams.Difficulty, 0.5f, 1.1f, false);
        private static SegmentRule ruleLevelPhasePastAdvanced1 = new RuleLevelParameter(LevelParams.Difficulty, 0.7f, 1.1f, false);

        //Added a little before middle acabe
        private static SegmentRule ruleLevelPhasePreMiddle1 = new RuleLevelParameter(LevelParams.Difficulty, 0f, 0.3f, false);

        /// <summary>
        /// Rule objects testing the TwinMode and TwinStartingPhase flags; their flag arguments are
        /// read by RuleLevelModifier.
        /// </summary>
        private static SegmentRule ruleModNoTwin = new RuleLevelModifier(true, true, LevelModifier.TwinMode);
        private static SegmentRule ruleModTwin = new RuleLevelModifier(true, false, LevelModifier.TwinMode);
        private static SegmentRule ruleModTwinInitialPhase = new RuleLevelModifier(true, false, LevelModifier.TwinStartingPhase);

        /// <summary>
        /// Rules on the LastHoleEnded distance, with upper bounds of 15, 10, 4 and 2 tiles.
        /// </summary>
        private static SegmentRule ruleParaLastHoleOn15 = new RuleLevelParameter(LevelParams.LastHoleEnded, 0f, 15f, true);
        private static SegmentRule ruleParaLastHoleOn10 = new RuleLevelParameter(LevelParams.LastHoleEnded, 0f, 10f, true);
        private static SegmentRule ruleParaLastHoleOn4 = new RuleLevelParameter(LevelParams.LastHoleEnded, 0f, 4f, true);
        private static SegmentRule ruleParaLastHoleOn2 = new RuleLevelParameter(LevelParams.LastHoleEnded, 0f, 2f, true);
        private static SegmentRule ruleParaTwinPhaseEnded = new RuleLevelParameter(LevelParams.TwinStartedOn, 0f, 80f, true);
        /// <summary>
        /// The 0 boundary belongs to both ranges as written, so how a side value of exactly 0 is
        /// judged depends on the RuleLevelParameter bounds handling.
        /// </summary>
        private static SegmentRule ruleParaPlayerIsOnLeft = new RuleLevelParameter(LevelParams.PlayerSide, -1f, 0f, false);
        private static SegmentRule ruleParaPlayerIsNotOnLeft = new RuleLevelParameter(LevelParams.PlayerSide, 0f, 1f, false);

        private static SegmentRule ruleParaSpeedOnLeft = new RuleLevelParameter(LevelParams.SuperSpeedOnLeft, -1f, 0f, false);
        private static SegmentRule ruleParaSpeedNotOnLeft = new RuleLevelParameter(LevelParams.SuperSpeedOnLeft, 0f, 1f, false);


        /// <summary>
        /// Chance rules with fixed probabilities, wrapped below into rule sets that modifiers use
        /// to make their effect conditional.
        /// </summary>
        private static SegmentRule ruleSpawnProbable10 = new RuleRandomProbability(0.1f);
        private static SegmentRule ruleSpawnProbable25 = new RuleRandomProbability(0.25f);
        private static SegmentRule ruleSpawnProbable50 = new RuleRandomProbability(0.5f);
        private static SegmentRule ruleSpawnProbable75 = new RuleRandomProbability(0.75f);
        private static SegmentRule ruleSpawnProbable90 = new RuleRandomProbability(0.9f);


        /// <summary>
        /// RuleObjectOnEnd rules looking at spikes or holes at the end of the neighbouring segment,
        /// one with a count of 4 and mode MinObjectsOnEnd.
        /// </summary>
        private static SegmentRule ruleSegmentNoSpikesOn = new RuleObjectOnEnd(LevelSegment.Type.Spike, 0, 0, RuleObjectOnEnd.Mode.MaxObjectsTotal);
        private static SegmentRule ruleSegmentNoHoles = new RuleObjectOnEnd(LevelSegment.Type.Hole, 0, 0, RuleObjectOnEnd.Mode.MaxObjectsTotal);
        private static SegmentRule ruleSegmentHoleBeforeMin4 = new RuleObjectOnEnd(LevelSegment.Type.Hole, 4, 0, RuleObjectOnEnd.Mode.MinObjectsOnEnd);


        /// <summary>
        /// Each rule set wraps one rule with a side requirement; the phase and parameter sets use
        /// MustMeetSide.None, while the spike and hole sets choose Left, Right or Both.
        /// </summary>
        private static SegmentRuleSet setRulePhaseInitial = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhaseInitial);
        private static SegmentRuleSet setRulePhaseMiddle = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhaseMiddle);
        private static SegmentRuleSet setRulePhaseAdvanced = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhaseAdvanced);
        private static SegmentRuleSet setRulePhaseFinal = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhaseFinal);

        private static SegmentRuleSet setRulePhasePastInitial1 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhasePastInitial1);
        private static SegmentRuleSet setRulePhasePastInitial2 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhasePastInitial2);

        private static SegmentRuleSet setRulePhasePastMiddle1 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhasePastMiddle1);
        private static SegmentRuleSet setRulePhasePastMiddle2 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhasePastMiddle2);
        private static SegmentRuleSet setRulePhasePastAdvanced1 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhasePastAdvanced1);

        private static SegmentRuleSet setRulePhasePreMiddle = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleLevelPhasePreMiddle1);

        private static SegmentRuleSet setRuleModNoTwinModeInitialPhase = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleModTwinInitialPhase);
        private static SegmentRuleSet setRuleModNoTwinMode = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleModNoTwin);
        private static SegmentRuleSet setRuleModTwinMode = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleModTwin);


        private static SegmentRuleSet setRuleLastHoleOn2 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaLastHoleOn2);
        private static SegmentRuleSet setRuleLastHoleOn4 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaLastHoleOn4);
        private static SegmentRuleSet setRuleLastHoleOn10 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaLastHoleOn10);
        private static SegmentRuleSet setRuleLastHoleOn15 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaLastHoleOn15);

        private static SegmentRuleSet setRuleTwinPhaseEnded = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaTwinPhaseEnded);
        private static SegmentRuleSet setRuleTwinPhase1Active = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleModTwinInitialPhase);

        private static SegmentRuleSet setRulePlayerIsOnLeft = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaPlayerIsOnLeft);
        private static SegmentRuleSet setRulePlayerIsNotOnLeft = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaPlayerIsNotOnLeft);

        private static SegmentRuleSet setRuleParaSpeedOnLeft = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaSpeedOnLeft);
        private static SegmentRuleSet setRuleParaSpeedNotOnLeft = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleParaSpeedNotOnLeft);


        private static SegmentRuleSet setRuleSpawnProbable10 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleSpawnProbable10);
        private static SegmentRuleSet setRuleSpawnProbable25 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleSpawnProbable25);
        private static SegmentRuleSet setRuleSpawnProbable50 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleSpawnProbable50);
        private static SegmentRuleSet setRuleSpawnProbable75 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleSpawnProbable75);
        private static SegmentRuleSet setRuleSpawnProbable90 = new SegmentRuleSet(SegmentRule.MustMeetSide.None, ruleSpawnProbable90);

        private static SegmentRuleSet setRuleSegmentNoSpikesOnLeft = new SegmentRuleSet(SegmentRule.MustMeetSide.Left, ruleSegmentNoSpikesOn);
        private static SegmentRuleSet setRuleSegmentNoSpikesOnRight = new SegmentRuleSet(SegmentRule.MustMeetSide.Right, ruleSegmentNoSpikesOn);
        private static SegmentRuleSet setRuleSegmentNoSpikesBefore = new SegmentRuleSet(SegmentRule.MustMeetSide.Both, ruleSegmentNoSpikesOn);

        private static SegmentRuleSet setRuleSegmentNoHoleBefore = new SegmentRuleSet(SegmentRule.MustMeetSide.Right, ruleSegmentNoHoles);
        private static SegmentRuleSet setRuleSegmentHoleBeforeMin4 = new SegmentRuleSet(SegmentRule.MustMeetSide.Right, ruleSegmentHoleBeforeMin4);
        /// <summary>
        /// Combines two rules with MustMeetRule.OR, so either no holes on the right side or a
        /// difficulty in the 0.05..1.1 window satisfies it.
        /// </summary>
        private static SegmentRuleSet setRuleSegmentNoHoleBeforeOnEasy = new SegmentRuleSet(SegmentRule.MustMeetSide.Right, SegmentRule.MustMeetRule.OR, ruleSegmentNoHoles, ruleLevelPhasePastInitial0);



        /// <summary>
        /// Shared modifier instances; the same object is reused by several segments, so any per-use
        /// state has to come from the arguments of GetCopyWithModifiers rather than from the
        /// modifier itself.
        /// </summary>
        private static SegmentModifier modAddHoles = new ModifierAddObjectAt(1, 2, LevelSegment.Type.Hole, LevelSegment.InsertionMode.Add, setRuleSpawnProbable25);
        private static SegmentModifier modReplaceSpikes = new ModifierAddObjectAt(2, 5, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable25);
        /// <summary>
        /// Replaces tiles with spikes only when twin mode is off, difficulty has passed 0.15 and a
        /// 25% roll succeeds, since all three rule sets are attached.
        /// </summary>
        private static SegmentModifier modReplaceSpikesIfNoTwin = new ModifierAddObjectAt(2, 6, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleModNoTwinMode, setRulePhasePastInitial2, setRuleSpawnProbable25);
        private static SegmentModifier modReplace1Spike2BeforeMiddleDifficulty = new ModifierAddObjectAt(1, 2, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePreMiddle);


        /// <summary>
        /// Symmetry modifiers that act only during the twin starting phase and on a 75% roll; the
        /// second one also needs no spikes before it on both sides.
        /// </summary>
        private static SegmentModifier modMakeSymmetricOnTwinInitialPhase = new ModifierMakeSymmetric(setRuleTwinPhase1Active, setRuleSpawnProbable75);
        private static SegmentModifier modMakeSymmetricOnTwinInitialPhaseWhenNoSpikesBefore = new ModifierMakeSymmetric(setRuleTwinPhase1Active, setRuleSpawnProbable75, setRuleSegmentNoSpikesBefore);

        private static SegmentModifier modSwapSides50 = new ModifierSwapSides();
        /// <summary>
        /// Side swap that applies only while the player-side parameter is in the left range.
        /// </summary>
        private static SegmentModifier modSwapSidesIfPlayerOnLeft = new ModifierSwapSides(setRulePlayerIsOnLeft);



        private static SegmentModifier modAdd1Spike = new ModifierAddObjectAt(1, 4, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace);
        private static SegmentModifier modAdd1SpikeAt2OnPastAdvancedDiff = new ModifierAddObjectAt(1, 2, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastAdvanced1);
        private static SegmentModifier modAdd1SpikeAfterAdvancedDifficulty = new ModifierAddObjectAt(1, 2, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Add, setRulePhasePastAdvanced1, setRuleSpawnProbable75);
        private static SegmentModifier modAdd1SpikeAfterFinalDifficulty = new ModifierAddObjectAt(1, 3, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Add, setRulePhaseFinal, setRuleSpawnProbable50);

        /// <summary>
        /// The coin offsets are GenerateLinearPositions(3, 1, 3), which is 1, 1.667 and 2.333, at
        /// heights GenerateLinearPositions(3, 0, 0), which is all zeros; they are placed on
        /// NotPlayerSide only without twin mode and on a 50% roll.
        /// </summary>
        private static LevelSegment segmentHole4to6WCoins = new LevelSegment
            (0, "HHHH", null,
            new SegmentModifier[] { modAddHoles, modAddHoles },
            new SegmentModifier[] { new ModifierAddCoins(GenerateLinearPositions(3, 1f, 3f), GenerateLinearPositions(3, 0f, 0f), LevelSegment.Side.NotPlayerSide, setRuleModNoTwinMode, setRuleSpawnProbable50) },
            null,
            new SegmentRuleSet[] { setRuleLastHoleOn10 });

        private static LevelSegment segmentHole4to6Doubler = new LevelSegment
           (0, "FFHHHHFF", null, new SegmentModifier[] { modAddHoles, modAddHoles }, null, null, null);

        private static LevelSegment segmentFloor4 = new LevelSegment(0, "FFFFFFFF", null, null, null, null, null);

        private static LevelSegment segmentHole2 = new LevelSegment(0, "FFHHFF", null, null, null, null, null);
        private static LevelSegment segmentHole3 = new LevelSegment(0, "FFHHHFF", null, null, null, null, null);

        /// <summary>
        /// The coin modifier places one coin at offset 0, height 1, on a 25% roll; placement also
        /// requires the left-spike and easy-hole rule sets.
        /// </summary>
        private static LevelSegment segment2SpikeLeft4FlootRight = new LevelSegment(0, "FSSF", "FFFF",
            new SegmentModifier[] { modAdd1SpikeAfterAdvancedDifficulty, modMakeSymmetricOnTwinInitialPhaseWhenNoSpikesBefore, new ModifierAddCoins(new float[] { 0f }, new float[] { 1f }, setRuleSpawnProbable25) }, null,
            null, new SegmentRuleSet[] { setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesOnLeft });

        /// <summary>
        /// Gets its harder variants from difficulty: an extra spike after the final phase, a
        /// replacement before the middle phase, and a coin at offset 2 once difficulty passes 0.3
        /// with the hole rule met.
        /// </summary>
        private static LevelSegment segment1SpikeLeftSeparated = new LevelSegment(0, "FSFSF", "FFFFF",
            new SegmentModifier[] { modMakeSymmetricOnTwinInitialPhaseWhenNoSpikesBefore, modAdd1SpikeAfterFinalDifficulty, modReplace1Spike2BeforeMiddleDifficulty, new ModifierAddCoins(new float[] { 2f }, new float[] { 1f }, setRulePhasePastMiddle1, setRuleSegmentHoleBeforeMin4) },
            new SegmentModifier[] { modAdd1SpikeAt2OnPastAdvancedDiff },
            null, new SegmentRuleSet[] { setRuleModNoTwinMode, setRulePhasePastInitial1, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesOnLeft });

        private static LevelSegment segment1SpikeRigthSeparated = new LevelSegment(0, "FFFFF", "FSFSF",
            new SegmentModifier[] { modAdd1SpikeAt2OnPastAdvancedDiff },
            new SegmentModifier[] { modAdd1SpikeAfterFinalDifficulty, modReplace1Spike2BeforeMiddleDifficulty, modMakeSymmetricOnTwinInitialPhaseWhenNoSpikesBefore, new ModifierAddCoins(new float[] { 2f }, new float[] { 1f }, setRulePhasePastMiddle1, setRuleSegmentHoleBeforeMin4) },
            null, new SegmentRuleSet[] { setRuleModNoTwinMode, setRulePhasePastInitial1, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesOnRight });

        private static LevelSegment segment4FloorLeft2SpikeRight = new LevelSegment(0, "FFFF", "FSSF", null, new SegmentModifier[] { modAdd1SpikeAfterAdvancedDifficulty, modMakeSymmetricOnTwinInitialPhaseWhenNoSpikesBefore, new ModifierAddCoins(new float[] { 0f }, new float[] { 1f }, setRuleSpawnProbable25) },
            null, new SegmentRuleSet[] { setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesOnRight });

        private static LevelSegment segment4FloorLeft2SpikeRightEasy = new LevelSegment(0, "FFFF", "FSSF", null, null, null, new SegmentRuleSet[] { setRuleLastHoleOn2, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesOnRight });
        private static LevelSegment segment4FloorRight2SpikeLeftEasy = new LevelSegment(0, "FSSF", "FFFF", null, null, null, new SegmentRuleSet[] { setRuleLastHoleOn2, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesOnLeft });

        private static LevelSegment segment4FloorLeft2SpikeRightEasyHole = new LevelSegment(0, "FFFF", "FSSF", null, null, null, new SegmentRuleSet[] { setRulePlayerIsNotOnLeft, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentHoleBeforeMin4 });
        private static LevelSegment segment4FloorRight2SpikeLeftEasyHole = new LevelSegment(0, "FSSF", "FFFF", null, null, null, new SegmentRuleSet[] { setRulePlayerIsOnLeft, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentHoleBeforeMin4 });

        /// <summary>
        /// Both sides start with two spikes and gain one more past the advanced phase;
        /// setRuleSegmentNoHoleBefore appears twice in the last rule array.
        /// </summary>
        private static LevelSegment segment2SpikeLeft2SpikeRight = new LevelSegment(0, "FSSF", "SSFF",
            new SegmentModifier[] { modAdd1SpikeAfterAdvancedDifficulty }, new SegmentModifier[] { modAdd1SpikeAfterAdvancedDifficulty },
            new SegmentRuleSet[] { setRuleSegmentNoHoleBefore },
            new SegmentRuleSet[] { setRulePhasePastInitial2, setRuleSegmentNoHoleBefore, setRuleSegmentNoSpikesBefore, setRuleSegmentNoHoleBefore });

        private static LevelSegment segmentSpikeSlalon = new LevelSegment(0, "FSSFFFSSFFFSFF", "FFFSSFFFFSSFFF", new SegmentModifier[] { modSwapSides50 }, null, new SegmentRuleSet[] { setRuleSegmentNoSpikesBefore }, new SegmentRuleSet[] { setRulePhasePastMiddle1, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesBefore });
        /// <summary>
        /// Coins use GenerateLinearPositions(6, 0, 3.5), giving a step of 0.583 so offsets run 0,
        /// 0.583 and on up to 2.917, all at height 1, on the side away from the player.
        /// </summary>
        private static LevelSegment segment4SpikeAfterHole = new LevelSegment(0, "FFFFFF", "SSSSFF", new SegmentModifier[] { modAdd1Spike }, new SegmentModifier[] { modSwapSidesIfPlayerOnLeft, new ModifierAddCoins(GenerateLinearPositions(6, 0f, 3.5f), GenerateLinearPositions(6, 1f, 1f), LevelSegment.Side.NotPlayerSide) }, null, new SegmentRuleSet[] { setRulePhasePastInitial2, setRuleSegmentHoleBeforeMin4 });

        private static LevelSegment segmentSpikeSlalonForTwinEasy = new LevelSegment(0, "FSSFFFFSSFFFFSSF", "FFFFSSFFFFSSFFFF", new SegmentModifier[] { modSwapSides50 }, null, null, new SegmentRuleSet[] { setRulePhasePastMiddle1, setRuleSegmentNoHoleBeforeOnEasy, setRuleSegmentNoSpikesBefore });

        private static LevelSegment segmentSpikeSlalonForTwinHard = new LevelSegment(0, "FFSSFFFSSFFFSSFF", "FFFSSFFFSSFFFSSF", new SegmentModifier[] { modSwapSides50 }, null, null, new SegmentRuleSet[] { setRulePhasePastAdvanced1, setRuleSegmentNoHoleBefore, setRuleSegmentNoSpikesBefore });

        /// <summary>
        /// Fifteen coins at offsets 3, 3.8 and on up to 14.2 (step 12/15 = 0.8); their heights
        /// follow one full sine period of amplitude 5.5, because GenerateSinCurve(15, 5.5, 2) spans
        /// 2π.
        /// </summary>
        private static LevelSegment segmentFloorIsland = new LevelSegment(0, "FFHHHFFFHHHFFFFFFF", null,
           new SegmentModifier[] { modReplaceSpikesIfNoTwin, new ModifierAddObjectAt(3, 12, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastInitial2, setRulePlayerIsNotOnLeft, setRuleModNoTwinMode, setRuleSpawnProbable75) },
           new SegmentModifier[] {
               modReplaceSpikesIfNoTwin,
               new ModifierAddCoins(GenerateLinearPositions(15, 3f, 15f), GenerateSinCurve(15, 5.5f, 2f, 0f), LevelSegment.Side.NotPlayerSide, setRuleModNoTwinMode, setRuleSpawnProbable50),
               new ModifierAddObjectAt(3, 12, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastInitial2, setRulePlayerIsOnLeft, setRuleModNoTwinMode, setRuleSpawnProbable75)
           },
           null,
           new SegmentRuleSet[] { setRuleLastHoleOn10 });

        /// <summary>
        /// Twenty-one coins at offsets from 3 in steps of 18/21 = 0.857 up to about 20.14;
        /// GenerateSinCurve(21, 5.5, 3) spans 3π, giving one and a half sine periods.
        /// </summary>
        private static LevelSegment segmentFloorIslandLong = new LevelSegment(0, "FFHHHFFFHHHFFFHHHFFFFFFF", null,
           new SegmentModifier[] { modReplaceSpikesIfNoTwin, new ModifierAddObjectAt(3, 18, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastInitial2, setRulePlayerIsOnLeft, setRuleModNoTwinMode, setRuleSpawnProbable75) },
           new SegmentModifier[] {
               modReplaceSpikesIfNoTwin,
               new ModifierAddCoins(GenerateLinearPositions(21, 3f, 21f), GenerateSinCurve(21, 5.5f, 3f, 0f), LevelSegment.Side.NotPlayerSide, setRuleModNoTwinMode, setRuleSpawnProbable50),
               new ModifierAddObjectAt(3, 18, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastInitial2, setRulePlayerIsNotOnLeft, setRuleModNoTwinMode, setRuleSpawnProbable75)
           },
           null,
           new SegmentRuleSet[] { setRulePhasePastAdvanced1, setRuleLastHoleOn10 });



        /// <summary>
        /// Built from explicit Type arrays of six Floor tiles per side; the constructor appends it
        /// repeatedly to lay the clean opening floor.
        /// </summary>
        private static LevelSegment segment6Floor = new LevelSegment(0,
            new LevelSegment.Type[] { LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor },
            new LevelSegment.Type[] { LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor },
            null, null, null, null
        );

        /// <summary>
        /// Starts from a long strip, and each ModifierAddObjectAt carries its own chance rule, so
        /// every spike group is conditional on its own roll; the group near tile 25 or 23 also
        /// needs the advanced phase.
        /// </summary>
        private static LevelSegment segmentLargeSpikes2 = new LevelSegment(0, "FFFFFFFFFFFFFFFFFFFFFFFFFFFF", null,
           new SegmentModifier[] {
               new ModifierAddObjectAt(2, 3, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 8, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 13, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierAddObjectAt(1, 17, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 22, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(1, 25, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastAdvanced1, setRuleSpawnProbable50),

               new ModifierInverstSides(setRuleSpawnProbable50)
           },
           new SegmentModifier[] {
               new ModifierAddObjectAt(2, 2, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(3, 7, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(1, 13, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierAddObjectAt(2, 16, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(1, 20, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(3, 23, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRulePhasePastAdvanced1, setRuleSpawnProbable50),

               new ModifierSwapSides(setRuleSpawnProbable50),
               new ModifierInverstSides(setRuleSpawnProbable50)
           },
           null,
           new SegmentRuleSet[] { setRulePhasePastAdvanced1 });
        /// <summary>
        /// Same construction as segmentLargeSpikes2 with different spike offsets and widths,
        /// unlocked from the middle phase rather than the advanced phase.
        /// </summary>
        private static LevelSegment segmentLargeSpikes1 = new LevelSegment(0, "FFFFFFFFFFFFFFFFFFFFFFFFFFFF", null,
           new SegmentModifier[] {
               new ModifierAddObjectAt(2, 2, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(3, 7, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 13, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierAddObjectAt(1, 17, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierAddObjectAt(1, 20, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 23, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierInverstSides(setRuleSpawnProbable50)
           },
           new SegmentModifier[] {
               new ModifierAddObjectAt(2, 1, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(1, 6, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 7, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierAddObjectAt(2, 13, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(2, 15, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierAddObjectAt(2, 21, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),
               new ModifierAddObjectAt(1, 25, LevelSegment.Type.Spike, LevelSegment.InsertionMode.Replace, setRuleSpawnProbable75),

               new ModifierSwapSides(setRuleSpawnProbable50),
               new ModifierInverstSides(setRuleSpawnProbable50)
           },
           null,
           new SegmentRuleSet[] { setRulePhasePastMiddle1 });

        private static float dfch1 = 2.5f;
        private static float dfch2 = 6f;
        private static float dfch2e = 8f;


        /// <summary>
        /// Evenly spaced values starting at from with step (to - from) / len, so to itself is never
        /// reached: (3, 1, 3) gives 1, 1.667, 2.333. When len is 0 the loop body never runs and an
        /// empty array is returned.
        /// </summary>
        private static float[] GenerateLinearPositions(int len, float from, float to) {
            float[] a = new float[len];
            float step = (to - from) / (len);
            for (int i = 0; i < len; i++) {
                a[i] = from + (step * i);
            }
            return a;
        }

        /// <summary>
        /// Samples maxValue * sin(π * from + step * i) + addedHeight with step = phases * π / len,
        /// so phases counts half-periods. For (15, 5.5, 2), i = 0 gives 0 and i = 4 gives about
        /// 5.47.
        /// </summary>
        private static float[] GenerateSinCurve(int len, float maxValue, float phases, float from = 0f, float addedHeight = 0f) {
            float[] a = new float[len];
            from *= Mathf.PI;
            float step = phases * Mathf.PI / (len);
            for (int i = 0; i < len; i++) {
                a[i] = maxValue * Mathf.Sin(from + step * i) + addedHeight;
            }
            return a;
        }


        /// <summary>
        /// Chosen once at the start of each GenerateSegments call, so every segment appended in
        /// that call comes from the same layout even if parameters change meanwhile.
        /// </summary>
        private LevelLayout currentLayout;
        private LevelLayout layoutRegular;
        private LevelLayout layoutStartingLevel;



        private LevelLayout layoutOnlySpikes;
        private LevelLayout layoutOnlyHoles;
        private LevelLayout layoutOnlyTwinsModePhase1;
        private LevelLayout layoutOnlyTwinsModePhase2;
        private LevelLayout layoutForDuplicator;
        private LevelLayout layoutSuperSpeed;
        private LevelLayout layoutSuperSpeedSpawn;
        private int levelSeed;

        #region Level layouts

        /// <summary>
        /// Weighted pool of segments. Weights are relative, and NormalizeChances turns them into a
        /// cumulative table that GetRandomSegment walks with one uniform draw.
        /// </summary>
        private class LevelLayout {

            private float[] segmentNormalizedChances;
            private List<LevelSegment> segments = new List<LevelSegment>();
            private List<float> segmentRawChances = new List<float>();
            private SegmentRuleSet[] rules;

            /// <summary>
            /// Stores the given rule sets for the layout; SetupLayouts uses this form with no
            /// arguments.
            /// </summary>
            public LevelLayout(params SegmentRuleSet[] rules) {
                this.rules = rules;
            }

            /// <summary>
            /// Wraps the given rules into one rule set with the stated side requirement.
            /// </summary>
            public LevelLayout(SegmentRule.MustMeetSide mustMeet, params SegmentRule[] rulesAlone) {
                this.rules = new SegmentRuleSet[] { new SegmentRuleSet(mustMeet, rulesAlone) };
            }

            public int SegmentCount { get { return segments.Count; } }

            /// <summary>
            /// The weight can be on any positive scale. Unless autoNormalizeChances is set, the
            /// cumulative table is stale until NormalizeChances runs again.
            /// </summary>
            public void AddSegment(LevelSegment newSegment, float chanceToSpawn, bool autoNormalizeChances = false) {
                segments.Add(newSegment);
                segmentRawChances.Add(chanceToSpawn);
                if (autoNormalizeChances)
                    NormalizeChances();
            }

            /// <summary>
            /// Builds running sums of weight / total. Weights 0.7, 0.3 and 0.2 (total 1.2) become
            /// 0.583, 0.833 and 1.0. If the total is 0, every entry is NaN and GetRandomSegment
            /// always falls through to the last segment.
            /// </summary>
            public void NormalizeChances() {
                float total = 0f;
                float total2 = 0f;
                foreach (float f in segmentRawChances)
                    total += f;
                segmentNormalizedChances = new float[segmentRawChances.Count];
                float d = 0f;
                for (int i = 0; i < segmentRawChances.Count; i++) {
                    d += segmentRawChances[i] / total;
                    segmentNormalizedChances[i] = d;
                    total2 += segmentRawChances[i] / total;
                }
            }

            /// <summary>
            /// Returns the first segment whose cumulative value is at least the draw; with the
            /// table above, a draw of 0.7 picks index 1. NormalizeChances must have run first, or
            /// the table is null.
            /// </summary>
            public LevelSegment GetRandomSegment() {
                float rand = UnityEngine.Random.Range(0f, 1f);
                for (int i = 0; i < segmentNormalizedChances.Length; i++) {
                    if (rand <= segmentNormalizedChances[i])
                        return segments[i];
                }
                // Covers a draw just above the last sum when float rounding leaves it below 1;
                // with no segments at all, the index -1 throws.
                return segments[segments.Count - 1];
            }
        }
        #endregion

        /// <summary>
        /// Queue node whose height is signed by EnqueueCoins, negative for the left side and
        /// positive otherwise.
        /// </summary>
        public class CoinEnqueued : FastPriorityQueueNode {
            public float height;

            public CoinEnqueued(float h) {
                height = h;
            }
        }

        /// <summary>
        /// Registers itself as currentLevel before anything else, builds the layouts, stores the
        /// side delegate, and then lays plain floor so that lastSegment is set before GetTileAt can
        /// trigger GenerateSegments.
        /// </summary>
        public Level(int seed, int cleanFloorBeforeStarting, GetFloatDelegate getPlayerSide) {
            _currentLevel = this;
            levelSeed = seed;
            SetupLayouts();
            this.getPlayerSide = getPlayerSide;
            // The opening floor length is doubled unless the previous scene was the end-game one,
            // so 12 becomes 24.
            if (!Background.lastSceneWasEndGame)
                cleanFloorBeforeStarting *= 2;

            // Appends six-tile floor segments until the length reaches the target, so the result
            // can overshoot: a target of 20 ends at 24. A target of 0 or less appends nothing and
            // leaves lastSegment null.
            while (currentLevelLenght < cleanFloorBeforeStarting) {
                AddSegmentToLevel(segment6Floor);
            }
        }

        /// <summary>
        /// Fills each layout with segments and relative weights, then calls NormalizeChances after
        /// the last AddSegment; a segment added after that call would never be picked.
        /// </summary>
        private void SetupLayouts() {
            layoutRegular = new LevelLayout();
            layoutRegular.AddSegment(segmentHole4to6WCoins, 0.25f);
            layoutRegular.AddSegment(segmentFloor4, 0.1f);
            layoutRegular.AddSegment(segment1SpikeLeftSeparated, 0.015f);
            layoutRegular.AddSegment(segment1SpikeRigthSeparated, 0.015f);
            layoutRegular.AddSegment(segment2SpikeLeft4FlootRight, 0.05f);
            layoutRegular.AddSegment(segment4FloorLeft2SpikeRight, 0.05f);
            layoutRegular.AddSegment(segment2SpikeLeft2SpikeRight, 0.05f);
            layoutRegular.AddSegment(segmentFloorIsland, 0.05f);
            layoutRegular.AddSegment(segmentFloorIslandLong, 0.025f);
            layoutRegular.AddSegment(segmentSpikeSlalon, 0.05f);
            layoutRegular.AddSegment(segmentLargeSpikes1, 0.04f);
            layoutRegular.AddSegment(segmentLargeSpikes2, 0.04f);
            layoutRegular.AddSegment(segment4SpikeAfterHole, 0.15f);
            layoutRegular.NormalizeChances();


            layoutStartingLevel = new LevelLayout();
            layoutStartingLevel.AddSegment(segmentHole4to6WCoins, 0.1f);
            layoutStartingLevel.AddSegment(segmentFloor4, 0.01f);
            layoutStartingLevel.AddSegment(segment4FloorLeft2SpikeRightEasy, 0.1f);
            layoutStartingLevel.AddSegment(segment4FloorRight2SpikeLeftEasy, 0.1f);
            layoutStartingLevel.AddSegment(segment4FloorLeft2SpikeRightEasyHole, 0.2f);
            layoutStartingLevel.AddSegment(segment4FloorRight2SpikeLeftEasyHole, 0.2f);
            layoutStartingLevel.AddSegment(segmentFloorIsland, 0.008f);
            layoutStartingLevel.NormalizeChances();


            layoutOnlyTwinsModePhase1 = new LevelLayout();
            layoutOnlyTwinsModePhase1.AddSegment(segmentFloor4, 0.05f);
            layoutOnlyTwinsModePhase1.AddSegment(segment2SpikeLeft4FlootRight, 0.3f);
            layoutOnlyTwinsModePhase1.AddSegment(segment4FloorLeft2SpikeRight, 0.3f);
            layoutOnlyTwinsModePhase1.AddSegment(segment2SpikeLeft2SpikeRight, 0.3f);
            layoutOnlyTwinsModePhase1.AddSegment(segment1SpikeLeftSeparated, 0.3f);
            layoutOnlyTwinsModePhase1.AddSegment(segment1SpikeRigthSeparated, 0.3f);
            layoutOnlyTwinsModePhase1.AddSegment(segmentSpikeSlalonForTwinEasy, 0.3f);
            layoutOnlyTwinsModePhase1.AddSegment(segmentSpikeSlalonForTwinHard, 0.3f);
            layoutOnlyTwinsModePhase1.NormalizeChances();

            layoutOnlyTwinsModePhase2 = new LevelLayout();
            layoutOnlyTwinsModePhase2.AddSegment(segmentFloor4, 0.05f);
            layoutOnlyTwinsModePhase2.AddSegment(segment1SpikeLeftSeparated, 0.3f);
            layoutOnlyTwinsModePhase2.AddSegment(segment1SpikeRigthSeparated, 0.3f);
            layoutOnlyTwinsModePhase2.AddSegment(segment2SpikeLeft4FlootRight, 0.3f);
            layoutOnlyTwinsModePhase2.AddSegment(segment4FloorLeft2SpikeRight, 0.3f);
            layoutOnlyTwinsModePhase2.AddSegment(segment2SpikeLeft2SpikeRight, 0.3f);
            layoutOnlyTwinsModePhase2.AddSegment(segmentFloorIsland, 0.08f);
            layoutOnlyTwinsModePhase2.AddSegment(segmentSpikeSlalonForTwinEasy, 0.5f);
            layoutOnlyTwinsModePhase2.AddSegment(segmentSpikeSlalonForTwinHard, 0.5f);
            layoutOnlyTwinsModePhase2.AddSegment(segmentLargeSpikes1, 0.5f);
            layoutOnlyTwinsModePhase2.AddSegment(segmentLargeSpikes2, 0.5f);
            layoutOnlyTwinsModePhase2.AddSegment(segmentFloorIslandLong, 0.05f);
            layoutOnlyTwinsModePhase2.NormalizeChances();

            layoutOnlyHoles = new LevelLayout();
            layoutOnlyHoles.AddSegment(segmentHole4to6WCoins, 0.7f);
            layoutOnlyHoles.AddSegment(segmentFloorIsland, 0.3f);
            layoutOnlyHoles.AddSegment(segmentFloorIslandLong, 0.2f);
            layoutOnlyHoles.NormalizeChances();

            layoutOnlySpikes = new LevelLayout();
            layoutOnlySpikes.AddSegment(segment1SpikeLeftSeparated, 0.08f);
            layoutOnlySpikes.AddSegment(segment1SpikeRigthSeparated, 0.08f);
            layoutOnlySpikes.AddSegment(segment2SpikeLeft4FlootRight, 0.1f);
            layoutOnlySpikes.AddSegment(segment4FloorLeft2SpikeRight, 0.3f);
            layoutOnlySpikes.AddSegment(segment2SpikeLeft2SpikeRight, 0.2f);
            layoutOnlySpikes.AddSegment(segmentLargeSpikes1, 0.2f);
            layoutOnlySpikes.AddSegment(segmentLargeSpikes2, 0.2f);
            layoutOnlySpikes.AddSegment(segmentSpikeSlalon, 0.1f);
            layoutOnlySpikes.AddSegment(segment4SpikeAfterHole, 0.7f);
            layoutOnlySpikes.NormalizeChances();

            layoutForDuplicator = new LevelLayout();
            layoutForDuplicator.AddSegment(segment4SpikeAfterHole, 0.7f);
            layoutForDuplicator.AddSegment(segmentFloor4, 0.1f);
            layoutForDuplicator.AddSegment(segment2SpikeLeft4FlootRight, 0.3f);
            layoutForDuplicator.AddSegment(segment4FloorLeft2SpikeRight, 0.3f);

            layoutForDuplicator.NormalizeChances();
        }

        /// <summary>
        /// Hole count of the most recently appended segment; it needs lastSegment to be set.
        /// </summary>
        public int GetLastHoleCount() {
            return lastSegment.GetHoleCount();
        }

        /// <summary>
        /// Generates lazily: when pos is at or past the current length, segments are appended until
        /// the length exceeds pos, so for example length 40 and pos 40 triggers generation. A
        /// negative pos still fails on the list index.
        /// </summary>
        public LevelSegment.Type GetTileAt(int pos, LevelSegment.Side atSide, bool up = false) {
            if (currentLevelLenght <= pos)
                GenerateSegments(pos);
            return (atSide == LevelSegment.Side.Left ? typesLeft[pos] : typesRight[pos]);
        }

        #region Segment stuff

        /// <summary>
        /// Checks twin mode before choosing the layout, so an expired starting phase already
        /// affects this choice. It then keeps appending accepted segments until the length passes
        /// untilPosIsReached.
        /// </summary>
        private void GenerateSegments(int untilPosIsReached) {
            CheckTwinMode();
            currentLayout = GetAppropiateLayout();
            float time = Time.realtimeSinceStartup;
            while (currentLevelLenght <= untilPosIsReached) {
                LevelSegment extendLevelWith;
                bool canGoThere = false;
                // Try budget of twice the layout's segment count; with 13 segments, the 26th draw
                // and every later one are replaced by segmentFloor4.
                int maxTries = currentLayout.SegmentCount * 2;
                while (!canGoThere) {
                    maxTries--;
                    extendLevelWith = currentLayout.GetRandomSegment();
                    if (lastSegment != null) {
                        // From here on, each attempt uses segmentFloor4, which still has to pass
                        // both compatibility checks before it is appended.
                        if (maxTries <= 0) {
                            extendLevelWith = segmentFloor4;
                        }
                        // A candidate must accept the previous segment and be accepted by it; both
                        // checks use the segment's own rule sets.
                        if (extendLevelWith.CanGoAfter(lastSegment) && lastSegment.CanGoBefore(extendLevelWith)) {
                            // Appends a copy with its modifiers resolved against the previous
                            // segment and the current length as start position, so the shared
                            // static segment itself is not altered by this call.
                            extendLevelWith = extendLevelWith.GetCopyWithModifiers(lastSegment, (int)currentLevelLenght);
                            AddSegmentToLevel(extendLevelWith);
                            canGoThere = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocked during super speed. Above 40 tiles since the last duplicator, there is a 5% roll
        /// per call, and above 60 tiles it is certain.
        /// </summary>
        private bool ShouldSpawnDuplicator() {
            if (!GetModifier(LevelModifier.SuperSpeed) && currentLevelLenght - LastDuplicatorPos > rangeDuplicatorSpawn.min) {
                if (currentLevelLenght - lastDuplicatorPos > rangeDuplicatorSpawn.max)
                    return true;
                else
                    return UnityEngine.Random.Range(0f, 1f) < spawnDupeChance;
            }

            return false;
        }

        /// <summary>
        /// Checked in priority order: the starting phase, a duplicator, twin phases 1 and 2, an
        /// overdue hole, an overdue spike, and finally regular.
        /// </summary>
        private LevelLayout GetAppropiateLayout() {
            // Difficulty stays below 0.1 until length 150 when no difficulty has been added.
            if (difficulty < 0.1f && !GetModifier(LevelModifier.TwinMode))
                return layoutStartingLevel;
            if (!GetModifier(LevelModifier.TwinMode) && ShouldSpawnDuplicator()) {
                // The duplicator position is set here as a side effect, three tiles ahead of the
                // current end; ShouldSpawnDuplicatorOnPos then matches exactly that position, and
                // later duplicator checks measure from it.
                lastDuplicatorPos = currentLevelLenght + 3;
                return layoutForDuplicator;
            }

            if (GetModifier(LevelModifier.TwinMode) && GetParameter(LevelParams.TwinStartedOn) < twinModeInitialPhaseLenght)
                return layoutOnlyTwinsModePhase1;
            if (GetModifier(LevelModifier.TwinMode) && GetParameter(LevelParams.TwinStartedOn) < twinModePhaseLenght)
                return layoutOnlyTwinsModePhase2;
            if (GetParameter(LevelParams.LastHoleEnded) > maxHoleSeparation)
                return layoutOnlyHoles;
            float randSpike = maxSpikeSeparationSameSide.GetFloatRandom();
            float randSpike2 = maxSpikeSeparationAnySide.GetFloatRandom();
            // Spikes are forced when either side has gone longer than the same-side threshold, or
            // both sides longer than the any-side threshold, without a spike.
            if (GetParameter(LevelParams.LastSpikeLeftEnded) > randSpike || GetParameter(LevelParams.LastSpikeRightEnded) > randSpike || GetParameter(LevelParams.LastSpikeEnded) > randSpike2)
                return layoutOnlySpikes;

            return layoutRegular;
        }

        /// <summary>
        /// Clears TwinStartingPhase once twin mode has run past 500 tiles or TwinMode is no longer
        /// set.
        /// </summary>
        private void CheckTwinMode() {
            if (GetModifier(LevelModifier.TwinStartingPhase)) {
                if (CurrentLevelLength - twinModeStartedPos > twinModePhaseLenght || !GetModifier(LevelModifier.TwinMode)) {
                    SetModifier(LevelModifier.TwinStartingPhase, false);
                }
            }
        }

        /// <summary>
        /// Ends the super-speed modifier once the length passes the end of the last zone (start
        /// plus length) and allows a new zone.
        /// </summary>
        private void CheckSuperSpeed() {
            if (currentLevelLenght > nextSuperSpeedZone + lastSuperSpeedZoneLen) {
                SetModifier(LevelModifier.SuperSpeed, false);
                superSpeedSpawned = false;
            }
        }

        /// <summary>
        /// True while DoubleFloor is set, or while length - start + stretch length + levelHeight is
        /// negative.
        /// </summary>
        private bool IsLevelDoublerPresent() {
            return GetModifier(LevelModifier.DoubleFloor) || currentLevelLenght - doubleLevelStartedPos + doubleLevelCurrentLen + levelHeight < 0f;
        }

        /// <summary>
        /// Twins count as present while TwinMode is on or while the length is within 32 tiles past
        /// the duplicator position; for example, a duplicator at 103 keeps this true below length
        /// 135.
        /// </summary>
        private bool IsTwinsModePresent() {
            return GetModifier(LevelModifier.TwinMode) || lastDuplicatorPos + levelHeight - currentLevelLenght > 0f;
        }

        /// <summary>
        /// With the doubled-stretch fields and nextLevelDoublerPos at 0, length 300 gives a
        /// distance of 300 and a gap of 300, both above 180, so the result is true.
        /// </summary>
        private bool ShouldSpawnDoubleFloor() {
            if (currentLevelLenght < doubleLevelCanSpawnFromPos || GetModifier(LevelModifier.SuperSpeed) || IsTwinsModePresent())
                return false;
            float dist = currentLevelLenght - doubleLevelStartedPos + doubleLevelCurrentLen;
            if (dist > rangeLevelDoublerDist.min && currentLevelLenght - nextLevelDoublerPos > rangeLevelDoublerDist.min)
                return true;
            return false;
        }

        /// <summary>
        /// With the starting values, length 51 gives 51 - (-100 + 0) = 151, above 50, so a zone is
        /// allowed once no twins are present and none is already active.
        /// </summary>
        private bool ShouldSpawnSuperSpeed() {
            if (superSpeedSpawned || IsTwinsModePresent() || GetModifier(LevelModifier.SuperSpeed))
                return false;
            if (currentLevelLenght > superSpeedCanSpawnFromPos && currentLevelLenght - (nextSuperSpeedZone + lastSuperSpeedZoneLen) > rangeSuperSpeedSeparation.min)
                return true;
            return false;
        }

        /// <summary>
        /// Exact integer match at 42 tiles past the zone's starting position.
        /// </summary>
        public bool ShouldSpawnSuperSpeedOnPos(int pos) {
            return nextSuperSpeedZone + 42 == pos;
        }

        public bool SuperSpeedIsOnLeft() {
            return superSpeedSpawnedOnLeft;
        }

        /// <summary>
        /// Turns the doubled floor on starting one tile past the current end, with a length drawn
        /// from the range, and raises doubleLevelShouldSpawn.
        /// </summary>
        public void StartDoubleLevelMode() {
            SetModifier(LevelModifier.DoubleFloor, true);
            doubleLevelStartedPos = currentLevelLenght + 1;
            doubleLevelCurrentLen = rangeLevelDoublerLen.GetFloatValue();
            doubleLevelShouldSpawn = true;
            // A duplicator still ahead of the end is pushed past the doubled stretch; length 400
            // with a duplicator at 403 and a stretch of 100 moves the duplicator to 503.
            if (lastDuplicatorPos - currentLevelLenght > 0f)
                lastDuplicatorPos += doubleLevelCurrentLen;
        }

        /// <summary>
        /// True from nextLevelDoublerPos onward, including that position itself.
        /// </summary>
        public bool ShouldSpawnDoublerLevelFromPos(int pos) {
            return nextLevelDoublerPos - pos <= 0f;
        }


        /// <summary>
        /// Appends tile by tile so both lists grow in step. Each side of the segment must supply at
        /// least Length tiles, or the indexer fails.
        /// </summary>
        private void AddSegmentToLevel(LevelSegment newSegment) {
            for (int i = 0; i < newSegment.Length; i++) {
                typesLeft.Add((newSegment.GetLeftSide())[i]);
                typesRight.Add((newSegment.GetRightSide())[i]);
            }
            currentLevelLenght += newSegment.Length;
            int lastHolePos = newSegment.GetLastObjectPos(LevelSegment.Type.Hole, LevelSegment.Side.Both);
            // A negative result means the segment has no hole, so the previous value is kept; the
            // spike trackers below follow the same rule for each side and for both sides.
            lastHoleEndedPos = lastHolePos >= 0 ? lastHolePos : lastHoleEndedPos;

            int lastSpikeLeftPos = newSegment.GetLastObjectPos(LevelSegment.Type.Spike, LevelSegment.Side.Left);
            int lastSpikeRightPos = newSegment.GetLastObjectPos(LevelSegment.Type.Spike, LevelSegment.Side.Right);
            int lastSpikePos = newSegment.GetLastObjectPos(LevelSegment.Type.Spike, LevelSegment.Side.Both);
            lastSpikeEndedLeftPos = lastSpikeLeftPos >= 0 ? lastSpikeLeftPos : lastSpikeEndedLeftPos;
            lastSpikeEndedRightPos = lastSpikeRightPos >= 0 ? lastSpikeRightPos : lastSpikeEndedRightPos;
            lastSpikeEndedPos = lastSpikePos >= 0 ? lastSpikePos : lastSpikeEndedPos;

            // The previous-segment reference must be updated before the next GenerateSegments
            // draw, because the compatibility checks and GetCopyWithModifiers read it.
            lastSegment = newSegment;
            // For example, length 750 with 0.1 added gives 0.6, and anything from length 1500 on
            // gives 1.
            difficulty = Mathf.Clamp01(currentLevelLenght / maxDifficultyAt + addedDifficulty);
        }

        /// <summary>
        /// Exact float comparison, so this matches only when lastDuplicatorPos holds a whole
        /// number, as it does after the +3 in GetAppropiateLayout on a whole length.
        /// </summary>
        public bool ShouldSpawnDuplicatorOnPos(int pos) {
            return pos == lastDuplicatorPos;
        }

        #endregion

        /// <summary>
        /// Each coin's priority is its offset plus fromPos, so coins from different segments
        /// interleave by track position. atHeights needs at least as many entries as atPositions,
        /// and an empty atPositions fails on the last-index read below.
        /// </summary>
        public void EnqueueCoins(float[] atPositions, float[] atHeights, LevelSegment.Side toSide, int fromPos) {
            for (int i = 0; i < atPositions.Length; i++) {
                coinsEnqueued.Enqueue(new CoinEnqueued(atHeights[i] * (toSide == LevelSegment.Side.Left ? -1f : 1f)), atPositions[i] + fromPos);
            }
            // Stores the last offset without fromPos; any side other than Right, including Both
            // and NotPlayerSide, is recorded as left.
            if (toSide == LevelSegment.Side.Right)
                lastCoinRight = atPositions[atPositions.Length - 1];
            else
                lastCoinLeft = atPositions[atPositions.Length - 1];
        }



        /// <summary>
        /// The next coin in track order, while its position is before untilPos.
        /// </summary>
        public CoinEnqueued GetNextCoin(int untilPos) {
            // The comparison is strict, so a coin exactly at untilPos waits for a later call;
            // callers can loop until null to drain everything before untilPos.
            if (coinsEnqueued.Count > 0 && coinsEnqueued.First.Priority < untilPos)
                return coinsEnqueued.Dequeue();
            return null;
        }

        /// <summary>
        /// Drops every queued coin; the lastCoinLeft and lastCoinRight trackers keep their values.
        /// </summary>
        public void WipeCoins() {
            coinsEnqueued.Clear();
        }

        /// <summary>
        /// Rounds to the nearest integer, while CurrentLevelLength truncates.
        /// </summary>
        public int GetLevelCurrentLenght() {
            return (Mathf.RoundToInt(currentLevelLenght));
        }
    }
}

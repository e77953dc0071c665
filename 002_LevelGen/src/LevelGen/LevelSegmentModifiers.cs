/*
 * Defines edits that a segment copy applies to itself in ApplyModifiers, each gated by optional
 * rule sets tested against the previous segment. ApplyModifiers passes Side.Left or Side.Right
 * depending on which modifier list held the edit, and the subclasses use that side, ignore it, or
 * replace it with their own choice.
 */
using UnityEngine;

namespace LevelGen {
    public abstract class SegmentModifier {
        protected SegmentRuleSet[] ifMeetsRules;

        public abstract void ApplyModifier(LevelSegment toSegment, LevelSegment prevSegment, LevelSegment.Side toSide);

        /// <summary>
        /// All rule sets must pass; a null or empty list lets the modifier act.
        /// </summary>
        protected bool MeetsRules(LevelSegment prevSegment) {
            if(ifMeetsRules != null) {
                foreach(SegmentRuleSet r in ifMeetsRules) {
                    if (!r.MeetsWith(prevSegment)) {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Modifier that adds *amount* objects *atPos* on the current segment, on the appropiate side if desired type != Type.Hole
    /// </summary>
    public class ModifierAddObjectAt : SegmentModifier {
        int amount, atPos;
        LevelSegment.Type objType;
        LevelSegment.InsertionMode mode;

        public ModifierAddObjectAt(int amount, int atPos, LevelSegment.Type objType, LevelSegment.InsertionMode mode,params SegmentRuleSet[] ifMeetsRules) {
            this.amount = amount;
            this.atPos = atPos;
            this.objType = objType;
            this.mode = mode;
            this.ifMeetsRules = ifMeetsRules;
        }

        public override void ApplyModifier(LevelSegment toSegment, LevelSegment prevSegment, LevelSegment.Side toSide) {
            if (MeetsRules(prevSegment)) {
                // atPos is the offset within the piece; a hole always goes to both lanes.
                toSegment.InsertAtPos(amount, atPos, toSide, objType, mode);
            }
        }
    }

    /// <summary>
    /// Listed among the left modifiers it copies the left lane onto the right; among the right
    /// modifiers it does the reverse.
    /// </summary>
    public class ModifierMakeSymmetric : SegmentModifier {
        public ModifierMakeSymmetric(params SegmentRuleSet[] ifMeetsRules) {
            this.ifMeetsRules = ifMeetsRules;
        }

        public override void ApplyModifier(LevelSegment toSegment, LevelSegment prevSegment, LevelSegment.Side toSide) {
            if (MeetsRules(prevSegment)) {
                toSegment.MakeSymmetric(toSide);
            }
        }
    }

    /// <summary>
    /// Ignores the lane it was listed for and swaps both lanes; listed in both lists, the two swaps
    /// cancel out.
    /// </summary>
    public class ModifierSwapSides : SegmentModifier {
        public ModifierSwapSides(params SegmentRuleSet[] ifMeetsRules) {
            this.ifMeetsRules = ifMeetsRules;
        }

        public override void ApplyModifier(LevelSegment toSegment, LevelSegment prevSegment, LevelSegment.Side toSide) {
            if (MeetsRules(prevSegment)) {
                toSegment.SwapSides();
            }
        }
    }

    /// <summary>
    /// Reverses only the lane whose list holds it, because InverseSides tests the side's flag bits.
    /// </summary>
    public class ModifierInverstSides : SegmentModifier {
        public ModifierInverstSides(params SegmentRuleSet[] ifMeetsRules) {
            this.ifMeetsRules = ifMeetsRules;
        }

        public override void ApplyModifier(LevelSegment toSegment, LevelSegment prevSegment, LevelSegment.Side toSide) {
            if (MeetsRules(prevSegment)) {
                toSegment.InverseSides(toSide);
            }
        }
    }

    /// <summary>
    /// Leaves the lanes unchanged; it hands coin positions and heights to the current level
    /// together with the segment's start position.
    /// </summary>
    public class ModifierAddCoins : SegmentModifier {
        float[] atPositions, atHeights;
        LevelSegment.Side customSide;

        /// <summary>
        /// customSide chooses the lane: None keeps the side given by ApplyModifiers, while
        /// RandomSide, PlayerSide and NotPlayerSide are resolved each time the modifier is applied.
        /// </summary>
        public ModifierAddCoins(float[] atPositions, float[] atHeights, LevelSegment.Side customSide, params SegmentRuleSet[] ifMeetsRules){
            this.ifMeetsRules = ifMeetsRules;
            this.atPositions = atPositions;
            this.customSide = customSide;
            this.atHeights = atHeights;
        }

        public ModifierAddCoins(float[] atPositions, float[] atHeights, params SegmentRuleSet[] ifMeetsRules) {
            this.ifMeetsRules = ifMeetsRules;
            this.atPositions = atPositions;
            this.customSide = LevelSegment.Side.None;
            this.atHeights = atHeights;
        }

        public override void ApplyModifier(LevelSegment toSegment, LevelSegment prevSegment, LevelSegment.Side toSide) {
            if (MeetsRules(prevSegment)) {
                LevelSegment.Side side = toSide;
                switch (customSide) {
                    case LevelSegment.Side.RandomSide:
                        // Roughly even odds between Left and Right.
                        side = UnityEngine.Random.Range(0f, 1f) < 0.5f ? LevelSegment.Side.Left : LevelSegment.Side.Right;
                        break;
                    case LevelSegment.Side.NotPlayerSide:
                        // A PlayerSide value of 0 or more counts as the right, so these coins go
                        // left; a negative value sends them right, and PlayerSide below mirrors
                        // this.
                        side = Level.currentLevel.GetParameter(Level.LevelParams.PlayerSide) >= 0f ? LevelSegment.Side.Left : LevelSegment.Side.Right;
                        break;
                    case LevelSegment.Side.PlayerSide:
                        side = Level.currentLevel.GetParameter(Level.LevelParams.PlayerSide) < 0f ? LevelSegment.Side.Left : LevelSegment.Side.Right;
                        break;
                }
                Level.currentLevel.EnqueueCoins(atPositions, atHeights, side, toSegment.LevelStartingPos);
            }
        }
    }
}

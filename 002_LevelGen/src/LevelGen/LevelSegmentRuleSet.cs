/*
 * Decides whether a segment fits next to another: a rule set combines several rules with AND or
 * OR, can test the neighbor's own previous segment instead of the neighbor, and passes a lane
 * selector to each rule. The rules read level-wide state through Level.currentLevel, draw a random
 * number, or count object cells in the selected lanes. LevelSegment's CanGoBefore and CanGoAfter
 * and each modifier's gate call MeetsWith.
 */
using UnityEngine;

namespace LevelGen {
    public class SegmentRuleSet {
        bool usePrevSegment = false;
        SegmentRule[] rulesToMet;
        SegmentRule.MustMeetSide mustMeetWith = SegmentRule.MustMeetSide.Both;
        SegmentRule.MustMeetRule mustMeetAs = SegmentRule.MustMeetRule.AND;

        public SegmentRuleSet(SegmentRule.MustMeetSide meetToSide, params SegmentRule[] rulesToMet){
            this.mustMeetWith = meetToSide;
            this.rulesToMet = rulesToMet;
        }

        public SegmentRuleSet(SegmentRule.MustMeetSide meetToSide, SegmentRule.MustMeetRule meetAs, params SegmentRule[] rulesToMet) {
			this.mustMeetWith = meetToSide;
            this.rulesToMet = rulesToMet;
            this.mustMeetAs = meetAs;
        }

        /// <summary>
        /// Each overload sets only the fields it takes; the others keep the defaults Both, AND and
        /// usePrevSegment false.
        /// </summary>
        public SegmentRuleSet(SegmentRule.MustMeetSide meetToSide, bool usePrevSegment, params SegmentRule[] rulesToMet) {
			this.mustMeetWith = meetToSide;
            this.rulesToMet = rulesToMet;
            this.usePrevSegment = usePrevSegment;
        }

        public SegmentRuleSet(SegmentRule.MustMeetSide meetToSide, SegmentRule.MustMeetRule meetAs, bool usePrevSegment, params SegmentRule[] rulesToMet) {
            this.mustMeetWith = meetToSide;
            this.rulesToMet = rulesToMet;
            this.usePrevSegment = usePrevSegment;
            this.mustMeetAs = meetAs;
        }

        public SegmentRule.MustMeetSide GetMustMeetWith() {
            return mustMeetWith;
        }

        public SegmentRule.MustMeetRule GetMustMeetAs() {
            return mustMeetAs;
        }

        /// <summary>
        /// With usePrevSegment the rules see the segment recorded before the given one, which is
        /// set through GetCopyWithModifiers. AND returns true for an empty rule list and OR returns
        /// false for it.
        /// </summary>
        public bool MeetsWith(LevelSegment segment) {
            if (usePrevSegment) {
                segment = segment.GetPrevSegment();
            }
            if(mustMeetAs == SegmentRule.MustMeetRule.AND) {
                foreach(SegmentRule r in rulesToMet) {
                    if (!r.MeetsRule(segment, mustMeetWith)) {
                        return false;
                    }
                }


                return true;
            }
            else {
                foreach (SegmentRule r in rulesToMet) {
                    if (r.MeetsRule(segment, mustMeetWith)) {
                        return true;
                    }
                }

                return false;
            }
        }
    }

    public abstract class SegmentRule {
        public enum MustMeetRule {
            OR = 1, AND = 2
        }

        /// <summary>
        /// Left, Right and Both are bit flags; OneOrBoth and OnlyOne also have the Left and Right
        /// bits set, which RuleObjectOnEnd relies on.
        /// </summary>
        public enum MustMeetSide {
            Left = 1,
            Right = 2,
            Both = 3,
            OneOrBoth = 7,
            OnlyOne = 19,
            None = 32
        }

        public abstract bool MeetsRule(LevelSegment segment, MustMeetSide side);
        public abstract string GetRuleName();


        /// <summary>
        /// Left and Right return the lane arrays themselves; Both builds a new array over the
        /// shorter lane, keeping the smaller value per cell, so Spike beats Floor and Floor beats
        /// Hole; any other value returns null.
        /// </summary>
        protected static LevelSegment.Type[] GetDataFromSide(LevelSegment segment, MustMeetSide side) {
            if (side == MustMeetSide.Left) {
                return segment.GetLeftSide();
            }
            if (side == MustMeetSide.Right) {
                return segment.GetRightSide();
            }
            if(side == MustMeetSide.Both) {
                LevelSegment.Type[] a = segment.GetLeftSide();
                LevelSegment.Type[] b = segment.GetRightSide();
                LevelSegment.Type[] c = new LevelSegment.Type[a.Length > b.Length ? b.Length : a.Length];
                for(int i = 0; i < c.Length; i++) {
                    // Example: Floor on the left and Spike on the right gives Spike; a Hole
                    // survives only where both lanes have one.
                    c[i] = (int)a[i] < (int)b[i] ? a[i] : b[i];
                }
                return c;
            }

            return null;
        }
    }


    /// <summary>
    /// Tests the level's modifier bit mask against the union of the required modifiers.
    /// </summary>
    public class RuleLevelModifier:SegmentRule {
        int mods;
        bool requireAll, inverted;

        /// <summary>
        /// The required modifiers are OR-ed into one mask; an empty list gives 0.
        /// </summary>
        public RuleLevelModifier(bool requireAll, bool inverted, params Level.LevelModifier[] requiredModifiers) {
            this.requireAll = requireAll;
            this.inverted = inverted;
            foreach(Level.LevelModifier m in requiredModifiers) {
                mods |= (int)m;
            }
        }

        public override string GetRuleName() {
            return "RuleLevelModifier";
        }

        /// <summary>
        /// inverted with requireAll passes when none of the bits are set, requireAll alone when all
        /// are, otherwise when any is, without consulting inverted. Example: merged mask 5 against
        /// a level mask of 4 gives false for requireAll, true for any, and false for inverted with
        /// requireAll. A mask of 0 passes requireAll and fails any.
        /// </summary>
        public override bool MeetsRule(LevelSegment segment, MustMeetSide side) {
            if (inverted && requireAll) {
                return (Level.currentLevel.GetModifiers() & mods) == 0;
            }
            else if (requireAll) {
                return (Level.currentLevel.GetModifiers() & mods) == mods;
            }
            else {
                return (Level.currentLevel.GetModifiers() & mods) > 0;
            }
        }
    }

    public class RuleLevelParameter : SegmentRule {
        Level.LevelParams param;
        float min, max;
        bool inverted;

        public RuleLevelParameter(Level.LevelParams param, float min, float max, bool inverted) {
            this.min = min;
            this.max = max;
            this.inverted = inverted;
            this.param = param;
        }

        public override string GetRuleName() {
            return "RuleLevelParameter";
        }

        /// <summary>
        /// Passes when the level parameter lies in [min, max] inclusive, or, with inverted,
        /// strictly outside it; the segment and lane selector are not used.
        /// </summary>
        public override bool MeetsRule(LevelSegment segment, MustMeetSide side) {
            float f = Level.currentLevel.GetParameter(param);
            if (inverted) {
                return f < min || f > max;
            }
            else {
                return f >= min && f <= max;
            }
        }
    }

    public class RuleRandomProbability : SegmentRule {
        float prob;

        public RuleRandomProbability(float probabilityToBeFulfilled) {
            prob = probabilityToBeFulfilled;
        }

        public override string GetRuleName() {
            return "RuleRandomProbability";
        }

        /// <summary>
        /// Passes with a chance of about prob, independent of the segment; a prob of 1 or more
        /// always passes and a negative prob never does.
        /// </summary>
        public override bool MeetsRule(LevelSegment segment, MustMeetSide side) {
            return UnityEngine.Random.Range(0f, 1f) <= prob;
        }
    }

    /// <summary>
    /// Counts cells of one type in a lane, within a window chosen by Mode, after skipping
    /// spacesBeforeSpikes cells from the lane's end or start.
    /// </summary>
    public class RuleObjectOnEnd : SegmentRule {
        public enum Mode {
            MaxObjectsOnEnd,
            MinObjectsOnEnd,
            MaxObjectsOnStart,
            MinObjectsOnStart,
            MaxObjectsTotal,
            MinObjectsTotal
        }

        int objectsHere, spacesBeforeSpikes;
        Mode withMode;
        LevelSegment.Type objectType;

        public RuleObjectOnEnd(LevelSegment.Type objectType, int objectsHere, int spacesBeforeSpikes, Mode withMode) {
            this.objectType = objectType;
            this.objectsHere = objectsHere;
            this.spacesBeforeSpikes = spacesBeforeSpikes;
            this.withMode = withMode;
        }

        public override string GetRuleName() {
            return "RuleObjectOnEnd";
        }

        /// <summary>
        /// Both needs both lanes to pass, OneOrBoth either lane, OnlyOne exactly one, and Left or
        /// Right just that lane.
        /// </summary>
        public override bool MeetsRule(LevelSegment segment, MustMeetSide side) {
            bool met1 = false, met2 = false;
            // None has neither the Left nor Right bit, so both results stay false and it never
            // passes.
            if ((side & MustMeetSide.Left) > 0) {
                met1 = CheckSide(GetDataFromSide(segment, MustMeetSide.Left));
            }
            if ((side & MustMeetSide.Right) > 0) {
                met2 = CheckSide(GetDataFromSide(segment, MustMeetSide.Right));
            }

            return (side == MustMeetSide.Both && met1 && met2) || (side == MustMeetSide.OneOrBoth && (met1 || met2)) 
                || (side ==  MustMeetSide.OnlyOne && met1 != met2) 
                || (met1 && side == MustMeetSide.Left) || (met2 && side == MustMeetSide.Right);
        }

        /// <summary>
        /// fails counts matching cells; a mode outside the switch passes.
        /// </summary>
        private bool CheckSide(LevelSegment.Type[] sideData) {
            int fails = 0, end;
            switch (withMode) {
                // Fails as soon as the count exceeds objectsHere.
                case Mode.MaxObjectsTotal:
                    for(int i = 0; i < sideData.Length; i++) {
                        if(sideData[i] == objectType) {
                            if(++fails > objectsHere) {
                                return false;
                            }
                        }
                    }
                    return true;
                // Succeeds as soon as the count reaches objectsHere; a lane without the type
                // fails.
                case Mode.MinObjectsTotal:
                    for (int i = 0; i < sideData.Length; i++) {
                        if (sideData[i] == objectType) {
                            if (++fails >= objectsHere) {
                                return true;
                            }
                        }
                    }
                    return false;
                case Mode.MaxObjectsOnEnd:
                    // The window covers objectsHere + 1 cells ending spacesBeforeSpikes cells
                    // before the lane end, so the check fails only when all of them match.
                    // Example: Floor, Floor, Floor, Spike, Spike, Floor with 2 and 1 reads cells
                    // 4, 3, 2 = Spike, Spike, Floor, counts 2, and passes.
                    end = sideData.Length - spacesBeforeSpikes - objectsHere - 1;
                    for (int i = sideData.Length - 1 - spacesBeforeSpikes; i >= 0 && i >= end; i--) {
                        if (sideData[i] == objectType) {
                            fails++;
                        }
                    }
                    return fails <= objectsHere;
                case Mode.MaxObjectsOnStart:
                    // Counts the unbroken run from spacesBeforeSpikes over at most objectsHere + 1
                    // cells and fails only if all of them match; index spacesBeforeSpikes +
                    // objectsHere must exist unless a non-match stops the loop first.
                    for(int i = spacesBeforeSpikes; i <= spacesBeforeSpikes + objectsHere; i++) {
                        if (sideData[i] == objectType) {
                            fails++;
                        }
                        else {
                            break;
                        }
                    }
                    return fails <= objectsHere;
                case Mode.MinObjectsOnEnd:
                    // Counts the run backwards from spacesBeforeSpikes cells before the end; once
                    // the count reaches objectsHere every remaining cell counts as well, so the
                    // loop runs on to cell 0. Example: Floor, Spike, Spike with 2 and 0 counts
                    // cells 2 and 1, then cell 0 makes 3, and passes.
                    for (int i = sideData.Length - 1 - spacesBeforeSpikes; i >= 0; i--) {
                        if (sideData[i] == objectType || fails >= objectsHere) {
                            fails++;
                        }
                        else {
                            break;
                        }
                    }
                    return fails >= objectsHere;
                case Mode.MinObjectsOnStart:
                    // The loop stops after objectsHere cells, so this passes only if every one of
                    // those cells from spacesBeforeSpikes matches; objectsHere 0 passes trivially.
                    for (int i = spacesBeforeSpikes; i < spacesBeforeSpikes + objectsHere; i++) {
                        if (sideData[i] == objectType || fails >= objectsHere) {
                            fails++;
                        }
                        else {
                            break;
                        }
                    }
                    return fails >= objectsHere;
            }
            return true;
        }
    }
}

/*
 * Models a level stretch as two parallel lanes of spike, floor or hole cells, plus a derived
 * center lane, and groups several such stretches, one per floor, in a container. Template segments
 * carry modifiers and placement rule sets. GetCopyWithModifiers clones a template's lanes, records
 * the preceding segment and runs the modifiers on the clone, so edits land on the copy's lanes
 * rather than the template's. Insertions recompute the length and the center lane, while symmetry
 * and reversal recompute the center lane. The container copies each floor the same way and can
 * reverse floor order or swap lanes when the level's PlayerSide parameter is negative.
 */
using UnityEngine;

namespace LevelGen {
    public class LevelSegment {

        public enum SegmentType {
            SpikesOneSide,
            SpikesTwoSides,
            Floor,
            Hole,
            SwitchSideInviting
        }

        /// <summary>
        /// Order matters: CalculateCenterSide keeps the larger value (Hole over Floor over Spike),
        /// GetDataFromSide keeps the smaller, and default(Type) is Spike because it is the first
        /// member.
        /// </summary>
        public enum Type {
            Spike, Floor, Hole
        }

        /// <summary>
        /// Left, Right and Both are combinable bit flags (Both = Left | Right) tested with &amp; in
        /// InverseSides; the higher values are single bits used as marker values, for example by
        /// ModifierAddCoins.
        /// </summary>
        public enum Side {
            Left = 1, Right = 2, Both = 3, Center = 16, None = 32, NotPlayerSide = 64, PlayerSide = 128, RandomSide = 256
        }

        /// <summary>
        /// Replace overwrites cells in place without growing a lane; Add shifts later cells right
        /// and lengthens the lane.
        /// </summary>
        public enum InsertionMode {
            Replace, Add
        }

        /// <summary>
        /// Set only on copies made by GetCopyWithModifiers, pointing back to the template;
        /// ApplyModifiers refuses to run while it is null.
        /// </summary>
        private LevelSegment layoutSegment;
        /// <summary>
        /// Segment placed before this one; rule sets with usePrevSegment and every modifier's
        /// gating rules are evaluated against it.
        /// </summary>
        private LevelSegment prevSegment;

        /// <summary>
        /// Absolute level position of cell 0; lane indices are offsets from it.
        /// </summary>
        private int levelStartingPos;
        private int length;
        /// <summary>
        /// Makes ApplyModifiers run at most once per copy.
        /// </summary>
        private bool modifiersAlreadyApplied = false;

        /// <summary>
        /// leftSide and rightSide have equal lengths after RecalculateLength; centerSide is derived
        /// from them and is rebuilt after lane changes that can alter it.
        /// </summary>
        private Type[] leftSide, rightSide, centerSide;
        /// <summary>
        /// rulesAfter are checked against the segment that follows (CanGoBefore), rulesBefore
        /// against the one that precedes (CanGoAfter); null means no constraint.
        /// </summary>
        private SegmentRuleSet[] rulesBefore, rulesAfter;
        SegmentModifier[] modifierLeft, modifierRight;


        /// <summary>
        /// A null rightSide yields a clone of leftSide, so the two lanes do not share an array
        /// through this path; the parameter order puts rulesAfter before rulesBefore.
        /// </summary>
        public LevelSegment(int startAtPos, Type[] leftSide, Type[] rightSide=null, 
                            SegmentModifier[] modifierLeft=null, SegmentModifier[] modifierRight=null,
                            SegmentRuleSet[] rulesAfter=null, SegmentRuleSet[] rulesBefore=null) {
            
            this.levelStartingPos = startAtPos;
            this.leftSide = leftSide;
            this.rightSide = rightSide == null ? (Type[])leftSide.Clone() : rightSide;
            this.rulesBefore = rulesBefore;
            this.rulesAfter = rulesAfter;
            this.modifierLeft = modifierLeft;
            this.modifierRight = modifierRight;

            // Length must be settled, with the shorter lane padded, before the center lane is
            // built, because CalculateCenterSide indexes both lanes up to length.
            RecalculateLength();
            CalculateCenterSide();
        }

        /// <summary>
        /// String form of the constructor: each character becomes one cell, as decoded by
        /// ParseSideString.
        /// </summary>
        public LevelSegment(int startAtPos, string leftSideString, string rightSideString = null,
                            SegmentModifier[] modifierLeft = null, SegmentModifier[] modifierRight = null,
                            SegmentRuleSet[] rulesAfter = null, SegmentRuleSet[] rulesBefore = null) {
            this.levelStartingPos = startAtPos;

            leftSide = ParseSideString(leftSideString);
            rightSide = rightSideString == null ? (Type[])leftSide.Clone() : ParseSideString(rightSideString);

            this.rulesBefore = rulesBefore;
            this.rulesAfter = rulesAfter;
            this.modifierLeft = modifierLeft;
            this.modifierRight = modifierRight;

            RecalculateLength();
            CalculateCenterSide();
        }

        public int LevelStartingPos { get { return levelStartingPos; } }

        /// <summary>
        /// Exclusive end: a segment starting at 20 with 6 cells ends at 26.
        /// </summary>
        public int LevelEndingPos { get { return levelStartingPos + length; } }

        public int Length { get { return length; } }

        /// <summary>
        /// 'S' maps to Spike, 'H' to Hole and any other character to Floor, so "FSSH" gives Floor,
        /// Spike, Spike, Hole; an empty string gives an empty lane.
        /// </summary>
        private Type[] ParseSideString(string s) {
            Type[] a = new Type[s.Length];

            for(int i = 0; i < s.Length; i++) {
                a[i] = s[i] == 'S' ? Type.Spike : (s[i] == 'H' ? Type.Hole : Type.Floor);
            }

            return a;
        }


        /// <summary>
        /// Scans from the last cell backwards and returns the absolute position (start plus index)
        /// of the latest match, or -1 if none; with Both either lane may match, with Left only the
        /// left lane, and any other side value searches the right lane.
        /// </summary>
        public int GetLastObjectPos(Type objType, Side atSide = Side.Both) {
            int pos = -1;
            if (atSide == Side.Both) {
                for (int i = length - 1; i >= 0; i--) {
                    if (leftSide[i] == objType || rightSide[i] == objType) {
                        pos = levelStartingPos + i;
                        break;
                    }
                }
            }
            else {
                Type[] dataToSearch = atSide == Side.Left ? leftSide : rightSide;
                for (int i = length - 1; i >= 0; i--) {
                    if (dataToSearch[i] == objType) {
                        pos = levelStartingPos + i;
                        break;
                    }
                }
            }
            return pos;
        }

        /// <summary>
        /// Measures the first run of consecutive holes on the left lane. Example: Floor, Hole,
        /// Hole, Floor, Hole gives first = 1 and count 2; with no hole at all, first stays 0 and
        /// the second loop stops immediately at the non-hole cell 0, giving 0.
        /// </summary>
        public int GetHoleCount() {
            Type[] sideData = leftSide;
            int count = 0;
            int first = 0;

            for (int i = 0; i < length; i++) {
                if (sideData[i] == Type.Hole) {
                    first = i;
                    break;
                }
            }

            for (int i = first; i < length; i++) {
                if (sideData[i] != Type.Hole) {
                    break;
                }
                else {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Every rule set in rulesAfter must accept the segment that will follow; with no rule sets
        /// the answer is true.
        /// </summary>
        public bool CanGoBefore(LevelSegment afterSegment) {
            if (rulesAfter != null) {
                foreach (SegmentRuleSet r in rulesAfter) {
                    if (!r.MeetsWith(afterSegment)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Mirror of CanGoBefore, testing rulesBefore against the preceding segment.
        /// </summary>
        public bool CanGoAfter(LevelSegment beforeSegment) {
            if (rulesBefore != null) {
                foreach (SegmentRuleSet r in rulesBefore) {
                    if (!r.MeetsWith(beforeSegment)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Left-lane modifiers run before right-lane ones, each told which lane it was listed for,
        /// and each may test prevSegment before acting; after the first run the flag makes further
        /// calls do nothing.
        /// </summary>
        public void ApplyModifiers() {
            if (!modifiersAlreadyApplied) {
                // A null layoutSegment marks the object as a template rather than a copy;
                // modifying a template would change the lanes that every later copy clones.
                if (layoutSegment == null) {
                    Debug.LogError("ERROR: You are trying to apply modifiers to a layout segment!!");
                    return;
                }

                if (modifierLeft != null) {
                    foreach (SegmentModifier m in modifierLeft) {
                        m.ApplyModifier(this, prevSegment, Side.Left);
                    }
                }

                if (modifierRight != null) {
                    foreach (SegmentModifier m in modifierRight) {
                        m.ApplyModifier(this, prevSegment, Side.Right);
                    }
                }

                modifiersAlreadyApplied = true;
            }
        }

        public LevelSegment GetPrevSegment() {
            return prevSegment;
        }

        /// <summary>
        /// Records prevSegment on this template as well as on the copy, clones both lanes so the
        /// modifiers alter only the copy, and shares the modifier and rule arrays with it; a
        /// negative startAtPos keeps the template's own start.
        /// </summary>
        public LevelSegment GetCopyWithModifiers(LevelSegment prevSegment, int startAtPos=-1) {
            this.prevSegment = prevSegment;
            LevelSegment copy = new LevelSegment(
                startAtPos < 0 ? levelStartingPos : startAtPos, 
                (Type[])leftSide.Clone(), (Type[])rightSide.Clone(), 
                modifierLeft, modifierRight,
                rulesAfter, rulesBefore);
            // Must be set before ApplyModifiers, because the modifiers' rules read it.
            copy.prevSegment = prevSegment;

            // Marks the result as a copy so that ApplyModifiers accepts it.
            copy.layoutSegment = this;

            copy.ApplyModifiers();

            return copy;
        }

        /// <summary>
        /// Center and Both read the merged lane; a position outside 0..length-1 or any other side
        /// value reads as Floor.
        /// </summary>
        public Type GetTypeAt(int atPos, Side atSide) {
            if(atPos >= 0 && atPos < length) {
                switch (atSide) {
                    case Side.Center:
                    case Side.Both:
                        return centerSide[atPos];
                    case Side.Left:
                        return leftSide[atPos];
                    case Side.Right:
                        return rightSide[atPos];
                    default:
                        break;
                }
            }

            return Type.Floor;
        }

        /// <summary>
        /// Returns the lane array itself, so writes through it bypass CalculateCenterSide.
        /// </summary>
        public Type[] GetRightSide() {
            return rightSide;
        }

        public Type[] GetLeftSide() {
            return leftSide;
        }

        /// <summary>
        /// Inserts a type at a position on given side.
        /// Note: you cannot insert a Type.Hole on one of the sides only, so in that case Side.Both is assumed.
        /// </summary>
        /// <param name="atPos">Position to replace</param>
        /// <param name="atSide">Side to replace when Type is not Hole</param>
        /// <param name="insertType">Type to replace with</param>
        public void InsertAtPos(int amount, int atPos, Side atSide, Type insertType, InsertionMode withMode) {
            // Replace never lengthens a lane: cells past the lane end are skipped in
            // ReplaceForSide.
            if (withMode == InsertionMode.Replace) {
                if (atSide == Side.Both || insertType == Type.Hole) {
                    ReplaceForSide(amount, atPos, leftSide, insertType);
                    ReplaceForSide(amount, atPos, rightSide, insertType);
                }
                else {
                    ReplaceForSide(amount, atPos, atSide == Side.Left ? leftSide : rightSide, insertType);
                }
            }
            else if (withMode == InsertionMode.Add) {
                // Add grows each touched lane by amount; when only one lane grows,
                // RecalculateLength below pads the other with Floor at its end. Example: adding 2
                // Spikes at 1 on the left of a 4-cell segment makes the left lane 6 cells and
                // appends 2 Floors to the right.
                if (atSide == Side.Both || insertType == Type.Hole) {
                    AddForSide(amount, atPos, Side.Left, insertType);
                    AddForSide(amount, atPos, Side.Right, insertType);
                }
                else {
                    AddForSide(amount, atPos, atSide, insertType);
                }
            }
            
            // Recalculate the length if replaced elements are outside the original length or center side was updated
            RecalculateLength();
            CalculateCenterSide();
        }

        /// <summary>
        /// amount becomes an exclusive end index: amount 3 at position 2 writes cells 2, 3 and 4,
        /// stopping early at the lane end.
        /// </summary>
        private void ReplaceForSide(int amount, int atPos, Type[] toReplace, Type replaceWith) {
            amount += atPos;
            for (int i = atPos; i < amount && i < toReplace.Length; i++) {
                toReplace[i] = replaceWith;
            }
        }

        /// <summary>
        /// Builds an array amount cells longer: cells before atPos are copied, the next amount
        /// cells get the new type, and the rest are the old cells shifted by amount. Example:
        /// Floor, Floor, Spike with 2 Holes at 1 gives Floor, Hole, Hole, Floor, Spike. atPos must
        /// not exceed the old lane length, since every index below it is read from the old array.
        /// </summary>
        private void AddForSide(int amount, int atPos, Side atSide, Type replaceWith) {
            Type[] sideData = atSide == Side.Right? rightSide : leftSide;
            Type[] sideRep = new Type[sideData.Length + amount];
            int am = amount;

            for (int i = 0; i < sideRep.Length; i++) {
                if (i < atPos) {
                    sideRep[i] = sideData[i];
                    continue;
                }
                if (am > 0) {
                    sideRep[i] = replaceWith;
                    am--;
                }
                else {
                    sideRep[i] = sideData[i - amount];
                }
            }

            // The lane reference is replaced, so arrays obtained earlier through GetLeftSide or
            // GetRightSide no longer reflect the segment.
            if(atSide == Side.Right) {
                rightSide = sideRep;
            }
            else {
                leftSide = sideRep;
            }
        }

        /// <summary>
        /// Makes both sides symmetric. By default sets both sides with the same data as the Side given, or the center if both
        /// </summary>
        /// <param name="sideToCopy">Side to copy from. Side.Both = Side.Center</param>
        public void MakeSymmetric(Side sideToCopy) {
            // Left or Right makes both lanes refer to that one array; any other value points both
            // lanes at the current center lane.
            if (sideToCopy == Side.Left) {
                rightSide = leftSide;
            }
            else if (sideToCopy == Side.Right) {
                leftSide = rightSide;
            }
            else {
                leftSide = centerSide;
                rightSide = centerSide;
            }

            CalculateCenterSide();
        }

        /// <summary>
        /// The center lane takes the larger value at each cell regardless of lane order, so it is
        /// unchanged by a swap.
        /// </summary>
        public void SwapSides() {
            Type[] t = leftSide;
            leftSide = rightSide;
            rightSide = t;
        }

        /// <summary>
        /// Side is tested as bit flags, so Both reverses both lanes, each into a new array. The
        /// index uses length, relying on RecalculateLength having equalized the lanes. Example:
        /// Floor, Spike, Hole becomes Hole, Spike, Floor.
        /// </summary>
        public void InverseSides(Side atSide) {
            Type[] sideData;
            if ((atSide & Side.Left) > 0) {
                sideData = new Type[leftSide.Length];
                for (int i = 0; i < leftSide.Length; i++) {
                    sideData[i] = leftSide[length - i - 1];
                }
                leftSide = sideData;
            }
            if((atSide & Side.Right) > 0) {
                sideData = new Type[rightSide.Length];
                for (int i = 0; i < rightSide.Length; i++) {
                    sideData[i] = rightSide[length - i - 1];
                }
                rightSide = sideData;
            }

            CalculateCenterSide();
        }

        /// <summary>
        /// length becomes the longer lane's size and the shorter lane gets Floor cells appended;
        /// lanes of 4 and 6 cells both end at 6.
        /// </summary>
        private void RecalculateLength() {
            length = rightSide.Length >= leftSide.Length ? rightSide.Length : leftSide.Length;

            // Extend the side with length < real length
            if(rightSide.Length < length) {
                AddForSide(length - rightSide.Length, rightSide.Length, Side.Right, Type.Floor);
            }

            if(leftSide.Length < length) {
                AddForSide(length - leftSide.Length, leftSide.Length, Side.Left, Type.Floor);
            }
        }

        /// <summary>
        /// Takes the larger enum value per cell, so Hole beats Floor and Floor beats Spike: the
        /// center shows a spike only where both lanes have one. Example: Spike on the left and
        /// Floor on the right gives Floor.
        /// </summary>
        private void CalculateCenterSide() {
            centerSide = new Type[length];
            for(int i = 0; i < length; i++) {
                centerSide[i] = (int)leftSide[i] > (int)rightSide[i] ? leftSide[i] : rightSide[i];
            }
        }

        /// <summary>
        /// Left lane on the first line and right lane on the second, each cell's name followed by
        /// three spaces.
        /// </summary>
        public override string ToString() {
            string s1 = string.Empty, s2 = string.Empty;
            for(int i = 0; i < leftSide.Length; i++) {
                s1 += leftSide[i].ToString() + "   ";
            }
            for (int i = 0; i < rightSide.Length; i++) {
                s2 += rightSide[i].ToString() + "   ";
            }

            return s1 + "\n" + s2;
        }
    }

    /// <summary>
    /// Holds one segment per floor, matched by index with other containers; swapActions is a bit
    /// mask of SwapSides values and stays 0 with the first constructor.
    /// </summary>
    public class LevelSegmentCont {
        /// <summary>
        /// Values are bit flags: 3 combines the swap bit (1) and the reverse bit (2).
        /// </summary>
        public enum SwapSides {
            SwapSegmentSidesIfPlayerOnLeft = 1,
            ReverseSegmentOrderIfPlayerOnLeft = 2,
            SwapAndReverseSegmentsIfPlayerOnLeft = 3
        }
        int swapActions;
        private LevelSegment[] segments;
        private bool swapIndividualSidesIfPlayerOnLeft;

        public LevelSegmentCont(params LevelSegment[] segments) {
            this.segments = segments;
        }
        
        public LevelSegmentCont(SwapSides swap, params LevelSegment[] segments){
            this.segments = segments;
            swapActions = (int)swap;
        }

        public int Floors { get { return segments.Length; } }

        public LevelSegment[] Segments { get { return segments; } }

        /// <summary>
        /// The single-segment overloads check floor 0 only.
        /// </summary>
        public bool CanGoAfter(LevelSegment before) {
            return segments[0].CanGoAfter(before);
        }

        /// <summary>
        /// Compares floor i with floor i of the other container, over only the floors both have; a
        /// floor without a partner is not checked.
        /// </summary>
        public bool CanGoAfter(LevelSegmentCont before) {
            int mins = Floors < before.Floors ? Floors : before.Floors;
            for (int i = 0; i < mins; i++) {
                if (!segments[i].CanGoAfter(before.segments[i])) {
                    return false;
                }
            }
            return true;
        }

        public bool CanGoBefore(LevelSegment after) {
            return segments[0].CanGoBefore(after);
        }

        public bool CanGoBefore(LevelSegmentCont after) {
            int mins = Floors < after.Floors ? Floors : after.Floors;
            for (int i = 0; i < mins; i++) {
                if (!segments[i].CanGoBefore(after.segments[i])) {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// With different floor counts, every floor uses the other container's floor 0 as its
        /// previous segment. With equal counts each floor keeps its own partner even when reversed,
        /// since floor n-1-i pairs with the previous container's floor n-1-i. The swap and reverse
        /// bits act only when PlayerSide is negative, and the result uses the first constructor, so
        /// its swapActions is 0.
        /// </summary>
        public LevelSegmentCont GetCopyWithModifiers(LevelSegmentCont prevSegment, int startAtPos=-1) {
            if(prevSegment.Floors != Floors) {
                return GetCopyWithModifiers(prevSegment.segments[0], startAtPos);
            }
            else {
                LevelSegment[] s = new LevelSegment[segments.Length];
                // Reversal puts the template's last floor first in the result.
                if ((swapActions & (int) SwapSides.ReverseSegmentOrderIfPlayerOnLeft) > 0 && Level.currentLevel.GetParameter(Level.LevelParams.PlayerSide) < 0f){
                    for (int i = 0; i < segments.Length; i++) {
                        s[i] = segments[segments.Length-1-i].GetCopyWithModifiers(prevSegment.segments[segments.Length - 1 - i], startAtPos);
                        if ((swapActions & (int) SwapSides.SwapSegmentSidesIfPlayerOnLeft) > 0) {
                            s[i].SwapSides();
                        }
                    }
                }
                else {
                    for (int i = 0; i < segments.Length; i++) {
                        s[i] = segments[i].GetCopyWithModifiers(prevSegment.segments[i], startAtPos);
                        if ((swapActions & (int)SwapSides.SwapSegmentSidesIfPlayerOnLeft) > 0 && Level.currentLevel.GetParameter(Level.LevelParams.PlayerSide) < 0f) {
                            s[i].SwapSides();
                        }
                    }
                }

                return new LevelSegmentCont(s);
            }
        }

        /// <summary>
        /// Same reverse and swap handling as the container overload, but all floors share one
        /// previous segment.
        /// </summary>
        public LevelSegmentCont GetCopyWithModifiers(LevelSegment prevSegment, int startAtPos = -1) {
            LevelSegment[] s = new LevelSegment[segments.Length];
            if((swapActions & (int) SwapSides.ReverseSegmentOrderIfPlayerOnLeft) > 0 && Level.currentLevel.GetParameter(Level.LevelParams.PlayerSide) < 0f) {
                for(int i = 0; i < segments.Length; i++) {
                    s[i] = segments[segments.Length - 1 - i].GetCopyWithModifiers(prevSegment, startAtPos);
                    if((swapActions & (int) SwapSides.SwapSegmentSidesIfPlayerOnLeft) > 0) {
                        s[i].SwapSides();
                    }
                }
            }
            else {
                for(int i = 0; i < segments.Length; i++) {
                    s[i] = segments[i].GetCopyWithModifiers(prevSegment, startAtPos);
                    if((swapActions & (int)SwapSides.SwapSegmentSidesIfPlayerOnLeft) > 0 && Level.currentLevel.GetParameter(Level.LevelParams.PlayerSide) < 0f) {
                        s[i].SwapSides();
                    }
                }
            }

            return new LevelSegmentCont(s);
        }

        /// <summary>
        /// Largest absolute position over all floors, or -1 if no floor holds the type.
        /// </summary>
        public int GetLastObjectPos(LevelSegment.Type objType, LevelSegment.Side atSide = LevelSegment.Side.Both) {
            int furthest = -1, pos;
            foreach (LevelSegment s in segments) {
                pos = s.GetLastObjectPos(objType, atSide);
                if (pos > furthest) {
                    furthest = pos;
                }
            }
            return furthest;
        }

        /// <summary>
        /// Reads floor 0 only.
        /// </summary>
        public int GetHoleCount() {
            return segments[0].GetHoleCount();
        }

        public override string ToString() {
            return segments[0].ToString();
        }
    }
}

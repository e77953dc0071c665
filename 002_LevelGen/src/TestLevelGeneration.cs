/*
 * Holds hand-built checks of the level generator: Start calls TestLevelSegmentChooser, whose body
 * is empty, and TestRuleObjectOnEnd builds a segment with a MaxObjectsOnEnd rule and logs a
 * placement check.
 */
using UnityEngine;
using LevelGen;

public class TestLevelGeneration : MonoBehaviour {
	// Use this for initialization
	void Start () {
        TestLevelSegmentChooser();
    }

    // Update is called once per frame
    void Update () {
		
	}

    private void TestLevelSegmentChooser() {
        
    }


    private void TestRuleObjectOnEnd() {
        LevelSegment.Type[] a = new LevelSegment.Type[] {
            LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Floor, LevelSegment.Type.Spike, LevelSegment.Type.Spike, LevelSegment.Type.Floor };
        // default(Type) is Spike, so the right lane is six spikes.
        LevelSegment.Type[] b = new LevelSegment.Type[6];
        RuleObjectOnEnd RuleOE = new RuleObjectOnEnd(LevelSegment.Type.Spike, 2, 1, RuleObjectOnEnd.Mode.MaxObjectsOnEnd);
        SegmentRuleSet[] sRs = new SegmentRuleSet[] { new SegmentRuleSet(SegmentRule.MustMeetSide.Right, RuleOE) };
        // sRs fills the rulesAfter parameter, which CanGoBefore reads; CanGoAfter reads
        // rulesBefore, null here, so it returns true.
        LevelSegment ls = new LevelSegment(20, a, b, null, null, sRs);
        Debug.Log(ls.CanGoAfter(ls));
    }
}

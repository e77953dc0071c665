/// <summary>
/// Progress of one achievement: the value reached so far, starting from the saved one, and the
/// value that completes it.
/// </summary>
public class Achievements {

	public int currentValue;
	public int thresholdValue;

	public Achievements(int pIndex, int pThresholdValue) {
		currentValue = PlayerInfo.Instance.getAchievementValue(pIndex);
		thresholdValue = pThresholdValue;
	}
}

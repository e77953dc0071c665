/*
 * Tracks progress toward a fixed set of achievements through one shared instance, each slot
 * holding a current value and a threshold. Callers either add to a slot or overwrite it by index.
 * Both paths store the new value through PlayerInfo and report to Unity's active Social platform,
 * but only once progress reaches 100 percent, then clamp the value to the threshold and store it
 * again. Slot i gets its threshold in the constructor and its platform ID from entry i of the ID
 * table.
 */
using UnityEngine;

public class AchievementManager{

	private static readonly AchievementManager instance = new AchievementManager();

	private Achievements[] achievementsArray;

	/// <summary>
	/// Completion callback passed to ReportProgress; it ignores the success flag, so a failed
	/// report is neither retried nor logged.
	/// </summary>
	private static System.Action<bool> reportProgressCallback = (bool success) =>
	{
	};

	public enum ACHIEVEMENTS
	{
		PERFECT, YOUNG_TALENT, CONFIRMED_ARTIST,GREAT_ARTIST, MASTER, SPEED_PAINTING, IMPLACABLE_LOGIC, SEE_YOU_TUESDAY, ADDICTED, SARDINOVORE
	}

	
	private string[] achievements_googleplaygames_id = new string[12] 
	{
		"ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_02", 
		"ACHIEVEMENT_ID_03", "ACHIEVEMENT_ID_04", "ACHIEVEMENT_ID_05", 
		"ACHIEVEMENT_ID_06", "ACHIEVEMENT_ID_07", 
		"ACHIEVEMENT_ID_08", "ACHIEVEMENT_ID_09", "ACHIEVEMENT_ID_10", 
		"ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12"
	};

	private AchievementManager ()
	{
		// Indices 0 to 9 are filled in the same order as the ACHIEVEMENTS members, so
		// ACHIEVEMENTS_NUMBER must be at least 10.
		achievementsArray = new Achievements[Constants.ACHIEVEMENTS_NUMBER];
		initAchievement (0, Constants.NUMBER_OF_STARS_PER_LEVEL);
		initAchievement (1, Constants.NUMBER_OF_LEVEL_PER_GALLERY);
		initAchievement (2, Constants.NUMBER_OF_LEVEL_PER_GALLERY * Constants.NUMBER_OF_GALLERY_PER_DIFFICULTY);
		initAchievement (3, Constants.NUMBER_OF_LEVELS);
		initAchievement (4, Constants.NUMBER_OF_STARS_PER_LEVEL * Constants.NUMBER_OF_LEVELS);
		initAchievement (5, 1);
		initAchievement (6, 1);
		initAchievement (7, 1);
		initAchievement (8, 20);
		initAchievement (9, 500000);
	}
	/// <summary>
	/// An explicit static constructor, even an empty one, stops C# from marking the type
	/// beforefieldinit, so instance is built on first use of the type.
	/// </summary>
	static AchievementManager()		
	{
	}

	private void initAchievement(int pIndex, int pThresholdValue)
	{
		achievementsArray[pIndex] = new Achievements (pIndex, pThresholdValue);
	}

	public static AchievementManager Instance 
	{
		get 
		{
			return instance; 
		}
	}
	
	//Getteur with "id" for index on the array
	public Achievements getAchievement (int pId)
	{
		return achievementsArray[pId];
	}

	public void increaseAndCheckAchievement(int pid, int pValue)
	{
		increaseAndCheckAchievement (getAchievement (pid), pid, pValue);
	}

	public void checkAndReplaceAchievement(int pid, int pValue)
	{
		checkAndReplaceAchievement (getAchievement (pid), pid, pValue);
	}

	public void checkAndReplaceAchievement(Achievements pAchievement, int pIndex, int pValue)
	{
		pAchievement.currentValue = pValue;
		PlayerInfo.Instance.setAchievementValue(pIndex, pAchievement.currentValue);
		
		reportAchievement (pIndex, (float)pAchievement.currentValue/(float)pAchievement.thresholdValue*100f);

		if(pAchievement.currentValue >= pAchievement.thresholdValue)
		{
			pAchievement.currentValue = pAchievement.thresholdValue;
			PlayerInfo.Instance.setAchievementValue(pIndex, pAchievement.currentValue);
		}
	}

	public void increaseAndCheckAchievement(Achievements pAchievement, int pIndex, int pValue)
	{
		// Example with slot 8 (threshold 20): 19 plus 1 gives 20, which is 100 percent, so it is
		// reported and kept at 20. A further plus 1 gives 21, or 105 percent, which is reported
		// again before the clamp brings the value back to 20.
		pAchievement.currentValue += pValue;
		PlayerInfo.Instance.setAchievementValue(pIndex, pAchievement.currentValue);

		reportAchievement (pIndex, (float)pAchievement.currentValue/(float)pAchievement.thresholdValue*100f);
		
		if(pAchievement.currentValue >= pAchievement.thresholdValue)
		{
			pAchievement.currentValue = pAchievement.thresholdValue;
			PlayerInfo.Instance.setAchievementValue(pIndex, pAchievement.currentValue);

		}
	}
	public void reportAchievement(int pIndex, float percent)
	{
		if(percent >= 100f)
		{
			Social.Active.ReportProgress(achievements_googleplaygames_id[pIndex], percent, reportProgressCallback);	
		}
	}
}

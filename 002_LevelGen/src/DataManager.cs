using UnityEngine;

/// <summary>
/// The last run's score and the best score, which is kept in PlayerPrefs across runs.
/// </summary>
public static class DataManager {

	const string bestScoreKey = "BestScore";
	static int score;

	/// <summary>
	/// Setting a score above the best also makes it the new best and saves it.
	/// </summary>
	public static int m_score {
		get { return score; }
		set {
			score = value;
			if (value > m_bestScore) {
				PlayerPrefs.SetInt(bestScoreKey, value);
				PlayerPrefs.Save();
			}
		}
	}

	public static int m_bestScore {
		get { return PlayerPrefs.GetInt(bestScoreKey, 0); }
	}
}

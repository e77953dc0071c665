// Stand-in for the runner's GameNetworking achievements service: nobody is signed in, so unlocks and
// progress are only kept in memory for this run.
using System.Collections.Generic;
using UnityEngine;

namespace GameNetworking {
	public class GameNetworkingBehaviour {
		static GameNetworkingBehaviour instance = new GameNetworkingBehaviour();
		public static GameNetworkingBehaviour Instance { get { return instance; } }

		public string GetAchievementId(int index) { return "achievement_" + index; }
	}

	public class Achievement {
		static Achievement instance = new Achievement();
		public static Achievement Instance { get { return instance; } }

		// id -> steps done and steps needed (an unlock is 1 of 1).
		readonly Dictionary<string, int[]> progress = new Dictionary<string, int[]>();

		public void ResetAchievements() {
			progress.Clear();
			Engine.Log("achievements: reset");
		}

		public bool GetAchievementUnlocked(string id) { return GetAchievementCompletedPercent(id) >= 100f; }

		public float GetAchievementCompletedPercent(string id) {
			int[] p;
			return progress.TryGetValue(id, out p) ? Mathf.Min(100f, 100f * p[0] / p[1]) : 0f;
		}

		public void Unlock(string id) {
			progress[id] = new int[] { 1, 1 };
			Engine.Log("achievements: " + id + " unlocked");
		}

		public void ReportProgress(string id, int steps, int total) {
			int[] p;
			if (!progress.TryGetValue(id, out p)) progress[id] = p = new int[] { 0, total };
			p[0] += steps;
			p[1] = total;
			Engine.Log("achievements: " + id + " " + p[0] + "/" + total);
		}
	}
}

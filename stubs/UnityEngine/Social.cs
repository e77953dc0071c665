// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms, a sign-in service whose
// local user is not signed in: Authenticate and the reports call back false on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The platform in use until a plugin replaces Social.Active.
	public class Local : ISocialPlatform, ILocalUser {
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return false; } }

		/// <summary>
		/// Sign-in always fails in this stub, and the callback gets false on a later frame; Unity's
		/// own Local platform instead marks its local user as authenticated and calls back true.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			Engine.Log("social: sign-in failed");
			SocialCallbacks.Later(callback, false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Engine.Log("social: achievement " + achievementID + " " + progress + ": not signed in");
			SocialCallbacks.Later(callback, false);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Engine.Log("social: score " + score + " to " + board + ": not signed in");
			SocialCallbacks.Later(callback, false);
		}

		public void ShowAchievementsUI() { Engine.Log("social: achievements UI: not signed in"); }
		public void ShowLeaderboardUI() { Engine.Log("social: leaderboard UI: not signed in"); }
	}

	// Runs the service's callbacks on the next frame, as a sign-in service answers later.
	public class SocialCallbacks : MonoBehaviour {
		static SocialCallbacks runner;
		readonly List<Action> pending = new List<Action>();

		public static void Later(Action<bool> callback, bool result) {
			if (callback == null) return;
			if (!runner) {
				GameObject go = new GameObject("SocialCallbacks");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<SocialCallbacks>();
			}
			runner.pending.Add(() => callback(result));
		}

		void Update() {
			if (pending.Count == 0) return;
			List<Action> now = new List<Action>(pending);
			pending.Clear();
			foreach (Action a in now) a();
		}
	}
}

namespace UnityEngine {
	public static class Social {
		public static SocialPlatforms.ISocialPlatform Active = new SocialPlatforms.Local();

		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

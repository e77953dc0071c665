// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames and GooglePlayGames.BasicApi):
// a sign-in service with nobody signed in. Activate makes it Social.Active; signing in fails and
// reports are refused (callbacks get false on the next frame); the UIs do not open.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// The game imports this namespace; a namespace of another assembly is seen only through a public
// type, so it holds one empty marker class.
namespace GooglePlayGames.BasicApi { public static class BasicApiNamespace { } }

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;

		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			Engine.Log("social: play games activated");
			return Instance;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback) {
			Engine.Log("social: play games sign-in failed");
			SocialCallbacks.Later(callback, false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Engine.Log("social: play games achievement " + achievementID + " " + progress + ": not signed in");
			SocialCallbacks.Later(callback, false);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Engine.Log("social: play games score " + score + " to " + board + ": not signed in");
			SocialCallbacks.Later(callback, false);
		}

		public void ShowAchievementsUI() { Engine.Log("social: play games achievements UI: not signed in"); }
		public void ShowLeaderboardUI() { Engine.Log("social: play games leaderboard UI: not signed in"); }
	}
}

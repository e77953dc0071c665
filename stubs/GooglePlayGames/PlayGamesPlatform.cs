// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames and GooglePlayGames.BasicApi):
// a sign-in service with nobody signed in. Activate makes it Social.Active; signing in fails
// (the callback gets false on the next frame), reports are refused, the UIs do not open.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// The game imports this namespace; a namespace of another assembly is seen only through a public
// type, so it holds one empty marker class.
namespace GooglePlayGames.BasicApi { public static class BasicApiNamespace { } }

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform {
		public static bool DebugLogEnabled;

		static PlayGamesPlatform instance;
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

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

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Engine.Log("social: achievement " + achievementID + " " + progress + ": not signed in");
			PlayGamesCallbacks.Later(() => { if (callback != null) callback(false); });
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Engine.Log("social: score " + score + " to " + board + ": not signed in");
			PlayGamesCallbacks.Later(() => { if (callback != null) callback(false); });
		}

		public void ShowAchievementsUI() {
			Engine.Log("social: achievements UI: not signed in");
		}

		public void ShowLeaderboardUI() {
			Engine.Log("social: leaderboard UI: not signed in");
		}
	}

	public class PlayGamesLocalUser : ILocalUser {
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback) {
			Engine.Log("social: sign-in failed");
			PlayGamesCallbacks.Later(() => { if (callback != null) callback(false); });
		}
	}

	// Runs the plugin's callbacks on the next frame.
	public class PlayGamesCallbacks : MonoBehaviour {
		static PlayGamesCallbacks runner;
		readonly List<Action> pending = new List<Action>();

		internal static void Later(Action a) {
			if (!runner) {
				GameObject go = new GameObject("PlayGames_QueueRunner");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<PlayGamesCallbacks>();
			}
			runner.pending.Add(a);
		}

		void Update() {
			if (pending.Count == 0) return;
			List<Action> now = new List<Action>(pending);
			pending.Clear();
			foreach (Action a in now) a();
		}
	}
}

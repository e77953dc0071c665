// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames and GooglePlayGames.BasicApi):
// a sign-in service with nobody signed in: the engine's not-signed-in platform, made Social.Active by Activate.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// The game imports this namespace; a namespace of another assembly is seen only through a public
// type, so it holds one empty marker class.
namespace GooglePlayGames.BasicApi { public static class BasicApiNamespace { } }

namespace GooglePlayGames {

	public class PlayGamesPlatform : Local {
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
	}
}

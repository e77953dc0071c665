// Stand-in for the Facebook SDK (FB, FBResult, namespace Facebook): a social service with nobody
// logged in. Login reports cancelled, Graph API calls answer the "no access token" error, app
// requests report cancelled. Callbacks come on the next frame, as the SDK's own game object sends them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	// Runs the queued callbacks on the next frame.
	public class FacebookStandIn : MonoBehaviour {
		internal List<Action> pending = new List<Action>();

		void Update() {
			if (pending.Count == 0) return;
			List<Action> now = new List<Action>(pending);
			pending.Clear();
			foreach (Action a in now) a();
		}
	}
}

// Only imported by the game (using Facebook.MiniJSON): the namespace alone. A namespace of another
// assembly is seen only through a public type, so it holds one empty marker class.
namespace Facebook.MiniJSON { public static class Json { } }

public class FBResult {
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = null) {
		Text = text;
		Error = error;
	}
}

public static class FB {
	const string CANCELLED = "{\"cancelled\":true}";
	const string NO_TOKEN = "An active access token must be used to query information about the current user.";

	static Facebook.FacebookStandIn runner;

	public static string AppId = "";
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return false; } }

	static void Later(Action a) {
		if (!runner) {
			GameObject go = new GameObject("UnityFacebookSDKPlugin");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Facebook.FacebookStandIn>();
		}
		runner.pending.Add(a);
	}

	static void Answer(Facebook.FacebookDelegate callback, FBResult result) {
		if (callback != null) Later(() => callback(result));
	}

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null) {
		IsInitialized = true;
		Engine.Log("facebook: init");
		if (onInitComplete != null) Later(() => onInitComplete());
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null) {
		Engine.Log("facebook: login " + scope + ": cancelled");
		Answer(callback, new FBResult(CANCELLED));
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
		Refuse(query, method, callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData) {
		Refuse(query, method, callback);
	}

	static void Refuse(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback) {
		Engine.Log("facebook: api " + method + " " + query + ": not logged in");
		Answer(callback, new FBResult("{\"error\":{\"message\":\"" + NO_TOKEN + "\",\"type\":\"OAuthException\",\"code\":2500}}", NO_TOKEN));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
	                              int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null) {
		Engine.Log("facebook: app request: cancelled");
		Answer(callback, new FBResult(CANCELLED));
	}
}

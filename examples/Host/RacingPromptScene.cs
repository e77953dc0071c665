// The racing game's name prompt: player name, leaderboard name change, score posting, share
// buttons and the achievement helpers, with the buttons a scene would give them.
using UnityEngine;

public static partial class Scenes {
	public static void prompt() {
		MainCamera();

		new GameObject("nameCheck").AddComponent<nameCheck>();
		var name = new GameObject("myNameIs");
		name.AddComponent<TextMesh>();
		name.AddComponent<myNameIs>();
		var prompt = new GameObject("namePrompt");
		prompt.AddComponent<MeshRenderer>();
		prompt.AddComponent<namePrompt>();
		new GameObject("changeNamePrompt").AddComponent<changeNamePrompt>();

		var change = new GameObject("changeName").AddComponent<changeName>();
		change.guide = new GameObject("guide").AddComponent<TextMesh>();
		var confirm = new GameObject("confirm").AddComponent<PromptButton>();
		confirm.label = "confirm";
		confirm.target = change.gameObject;
		confirm.message = "ChangeName";

		var score = new GameObject("checkIfScoreSent");
		score.AddComponent<HS2>();
		score.AddComponent<checkIfScoreSent>();

		ShareButton("twitter", -2).twitter = true;
		ShareButton("facebook", 2).facebook = true;

		var ach = new GameObject("achievements");
		ach.AddComponent<checkConnection>();
		ach.AddComponent<AchievementHaistelija>();
		ach.AddComponent<testiAchievee>();
		ach.AddComponent<debugResetAchievements>();
		var api = ach.AddComponent<CSharpAPIHelper>();
		var signIn = ach.AddComponent<PromptButton>();
		signIn.label = "sign in";
		signIn.target = ach;
		signIn.message = "ConnectToPlayService";
		var signOut = ach.AddComponent<PromptButton>();
		signOut.label = "sign out";
		signOut.target = ach;
		signOut.message = "DisConnectFromPlayService";
		// Escape comes back to this screen (the helpers start again).
		ach.AddComponent<escapeGoTo>().whereTo = "prompt";
	}

	static nappi ShareButton(string name, float x) {
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, -3, 0);
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		var n = go.AddComponent<nappi>();
		n.usual = new Texture2D(64, 64) { name = name + " usual" };
		n.clicked = new Texture2D(64, 64) { name = name + " clicked" };
		return n;
	}
}

// A scene's IMGUI button: sends its message to the target when clicked; ChangeName gets the
// typed PlayerName, as the prompt's confirm button does.
public class PromptButton : MonoBehaviour {
	public string label;
	public GameObject target;
	public string message;

	void OnGUI() {
		if (!GUI.Button(new Rect(10, 10, 200, 40), label)) return;
		if (message == "ChangeName") target.SendMessage(message, PlayerPrefs.GetString("PlayerName"));
		else target.SendMessage(message);
	}
}

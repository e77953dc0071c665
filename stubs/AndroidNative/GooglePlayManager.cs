// Stand-in for the Android Native plugin: GooglePlayManager (achievements of the games service).
// Achievements are kept in memory; every call needs a connection, as the service does.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPAchievementState {
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

public class GPAchievement {
	public GPAchievementState state;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();
	Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();

	public void addEventListener(string eventName, Action handler) {
		if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<Action>();
		listeners[eventName].Add(handler);
	}

	public void removeEventListener(string eventName, Action handler) {
		if (listeners.ContainsKey(eventName)) listeners[eventName].Remove(handler);
	}

	// Dispatches "achievements_loaded" once the achievements are loaded.
	public void LoadAchievements() {
		if (!Connected()) return;
		Engine.Log("googleplay: achievements loaded");
		if (listeners.ContainsKey("achievements_loaded")) {
			foreach (Action handler in listeners["achievements_loaded"].ToArray()) handler();
		}
	}

	// The achievement as last loaded, or null when the service has no record of it.
	public GPAchievement GetAchievement(string id) {
		GPAchievement ach;
		return achievements.TryGetValue(id, out ach) ? ach : null;
	}

	public void UnlockAchievement(string id) {
		if (!Connected()) return;
		achievements[id] = new GPAchievement { state = GPAchievementState.STATE_UNLOCKED };
		Engine.Log("googleplay: achievement unlocked " + id);
	}

	public void ResetAllAchievements() {
		if (!Connected()) return;
		foreach (GPAchievement ach in achievements.Values) ach.state = GPAchievementState.STATE_REVEALED;
		Engine.Log("googleplay: achievements reset");
	}

	bool Connected() {
		if (GooglePlayConnection.CheckState()) return true;
		Engine.Log("googleplay: not connected");
		return false;
	}
}

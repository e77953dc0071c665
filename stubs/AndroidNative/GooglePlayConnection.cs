// Stand-in for the Android Native plugin: GooglePlayConnection, the sign-in to the games service.
// Not connected until connect() is called; the connection lives with the plugin's object.
using UnityEngine;

public enum GPConnectionState {
	STATE_UNCONFIGURED,
	STATE_CONNECTED,
	STATE_CONNECTING,
	STATE_DISCONNECTED
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	GPConnectionState _state = GPConnectionState.STATE_UNCONFIGURED;

	public static GPConnectionState state {
		get { return IsDestroyed ? GPConnectionState.STATE_UNCONFIGURED : instance._state; }
	}

	// True when signed in.
	public static bool CheckState() {
		return state == GPConnectionState.STATE_CONNECTED;
	}

	public void connect() {
		_state = GPConnectionState.STATE_CONNECTED;
		Engine.Log("googleplay: connected");
	}

	public void disconnect() {
		_state = GPConnectionState.STATE_DISCONNECTED;
		Engine.Log("googleplay: disconnected");
	}
}

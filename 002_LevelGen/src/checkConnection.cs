/*
 * Polls the Google Play connection state and mirrors it into the "Registered" player preference as
 * 1 or 0.
 */
using UnityEngine;

public class checkConnection : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// First check after 0.2 seconds, then every 0.8 seconds.
		InvokeRepeating("CheckConnection",0.2f,0.8f);
	}
	
	void CheckConnection()
	{
		// Any other connection state leaves the stored value as it was.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			PlayerPrefs.SetInt("Registered",1);
		}
		else if(GooglePlayConnection.state == GPConnectionState.STATE_DISCONNECTED)
		{
			PlayerPrefs.SetInt("Registered",0);
		}
	}
}

/*
 * Wraps Google Play connect and disconnect calls so other scripts can invoke them.
 */
using UnityEngine;

public class CSharpAPIHelper : MonoBehaviour {

    const string ACHIEVEMENT_ID =  "YOUR_ACHIEVEMENT_ID_A";
    const string ACHIEVEMENT_ID2 = "YOUR_ACHIEVEMENT_ID_B";

	private GPAchievementState _state;

    // Use this for initialization
    void Start () {
		
	
		
	}


	//YHDISTETÄÄN PELIPALVELUUN
	public void ConnectToPlayService() {
		
		// Registered records the check made before connect is requested, so it can lag behind a
		// connection this call starts; AchievementHaistelija.Start reads it to decide whether to
		// load achievements.
		if(!GooglePlayConnection.CheckState()) {
			PlayerPrefs.SetInt ("Registered", 0);
		} else {
			PlayerPrefs.SetInt("Registered", 1);
		}
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
		} else {
			Debug.Log("Connecting....");
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}
	public void DisConnectFromPlayService() {
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
			
		} else {
			Debug.Log("Disconnecting....");

			SA_Singleton<GooglePlayConnection>.instance.disconnect();
		}
	}
}

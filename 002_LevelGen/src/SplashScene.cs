using UnityEngine;
using GooglePlayGames;
using Facebook.MiniJSON;
using SimpleJSON;

/// <summary>
/// Splash scene.
/// </summary>
public class SplashScene : MonoBehaviour {
	private float waitTime = 1f;

	void Awake () {		
		// Strings must be loaded in Awake, before any Start runs and before the menu scene shows
		// text.
		loadLanguages();
		//in all cases, we need to load app score in variable (to avoid errors on NS and HO)
		PlayerInfo.Instance.getCurrentTuesdayScore();
	}

	void Start () {
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}


	/// <summary>
	/// Loads the menu after about 1 second; the countdown uses Time.deltaTime inside FixedUpdate,
	/// so the delay follows the fixed timestep.
	/// </summary>
	void FixedUpdate () {
		if(waitTime > 0.0f){
			waitTime -= Time.deltaTime;
		} else{
			Application.LoadLevel("MenuScene");
		}
	}

	void loadLanguages(){
		// Load the good languages
		AndroidJavaClass javaLocale = new AndroidJavaClass("java/util/Locale"); 
		//instantiate the static java local variable based on there name "getDefault" 
		AndroidJavaObject locale = javaLocale.CallStatic<AndroidJavaObject>("getDefault"); 
		//get the lanugae string
		string language = locale.Call<string>("getLanguage");
		Debug.Log("language + "+language);
		// getLanguage returns a code such as "en"; any unmatched language falls back to table 1.
		if(language == "English" || language == "en") {
			LanguageManager.Instance.loadLangugagesViaCSV(1);
		} else if(language == "French" || language == "fr") {
			LanguageManager.Instance.loadLangugagesViaCSV(2);
		} else{
			LanguageManager.Instance.loadLangugagesViaCSV(1);
		}
	}
}

/*
 * Test screen that drives ads only through the static Mainos methods. Start creates the banner.
 * OnGUI draws buttons to load or show the interstitial, hide or show the banner, and a label that
 * reads the load state of Mainos.interstitial. The return button destroys the interstitial before
 * it loads the "title" scene.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class admobTester : MonoBehaviour {
	private string bannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID";
	private string interstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";
	private InterstitialAd interstitial;
	private AdRequest bannerRequest;
	private BannerView bannerView;
	
	void Start () {
		Mainos.LuoBanneri();
	}
	
	void OnGUI() {
		if(GUI.Button(new Rect(10,40,200,40),"Load Interstitial")) Mainos.LuoInterstitiaali();
		// A null interstitial means none has been created yet, so "id not set" is shown instead of
		// a load state.
		if(Mainos.interstitial != null) {
			if(Mainos.interstitial.IsLoaded()) GUI.Label(new Rect(100,200,200,40),"loaded!");
			else GUI.Label(new Rect(100,200,200,40),"not loaded");
		}
		else GUI.Label(new Rect(100,200,200,40),"id not set");
		if(GUI.Button(new Rect(Screen.width-210,40,200,40),"Show Interstitial")) Mainos.NaytaInterstitiaali();
		if(GUI.Button(new Rect(10,80,200,40),"Hide Banner")) Mainos.PiilotaBanneri();
		if(GUI.Button(new Rect(Screen.width-210,80,200,40),"Show Banner")) Mainos.NaytaBanneri();
		if(GUI.Button(new Rect(10,260,200,40),"RETURN to TITLE")) {
			Mainos.TuhoaInterstitiaali();
			Application.LoadLevel("title");
		}
	}
}

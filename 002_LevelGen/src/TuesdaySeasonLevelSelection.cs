/*
 * Prepares the season selection screen. Awake shows an interstitial ad and resets the ad timer
 * when one is due. Start loads the season-one level sprites, marks play as weekly, hides the
 * added-sardines label and sets the counter straight to the stored total.
 */
using UnityEngine;
using Facebook.MiniJSON;
using ChartboostSDK;
using ex2D;

public class TuesdaySeasonLevelSelection : MonoBehaviour {
	public Button levelButtonPrefab;
	public IncrementalText sardines;
	public IncrementalText sardinesAdded;
	private float paddingX;
	private float paddingY;
	private ScreensManager screenManager;
	public Sprite[] levelSprites;

	void Awake(){
		if (PlayerInfo.Instance.shouldDisplayInterstitielAds ()) {
			PlayerInfo.Instance.reinitAdTimer();
			CBExternal.showInterstitial (CBLocation.Default);
		}
	}

	void Start () {
		int seasonId=1;
		levelSprites = Resources.LoadAll<Sprite> ("Sprites/TuesdayLevel/Season" + seasonId);

		paddingX = -200;
		paddingY=370;
		PlayerInfo.Instance.isCurrentLevelIsTuesday = true;

		sardinesAdded.transform.renderer.enabled = false;
		sardinesAdded.displayPlus = true;
		sardines.setTextDirect (PlayerInfo.Instance.getSardines());
	}

	/// <summary>
	/// Resolves the parent's ScreensManager on first call and caches it.
	/// </summary>
	private ScreensManager getScreenManager(){
		if (screenManager == null) {
			screenManager = transform.parent.GetComponent<ScreensManager> ();
		}
		return screenManager;
	}
}

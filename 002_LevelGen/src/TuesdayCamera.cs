/*
 * Tracks popups that slide in from off-screen left, and gives world-space screen edges for the
 * orthographic main camera, raising the bottom edge when PlayerInfo says ads are shown.
 * displayPopup makes each new popup current; closePopup destroys the current one and makes the
 * oldest remaining popup current.
 */
using UnityEngine;
using System.Collections.Generic;

public class TuesdayCamera : MonoBehaviour {

	public ScreensManager screenManager;
	public MusicManager musicManager;
	private Transform currentPopup;
	private List<Transform> listOfPopups;
	// Use this for initialization
	void Start () {
		listOfPopups = new List<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
	
	
	}

	public void closePopup()
	{
		if(currentPopup != null) 
		{
			listOfPopups.Remove(currentPopup);
			Destroy(currentPopup.gameObject);
			currentPopup = null;
		}
		if(listOfPopups.Count > 0 && listOfPopups[0] != null)
		{
			// The next popup, already shown by displayPopup, becomes the current one.
			currentPopup = listOfPopups[0];
		}
	}

	public Transform displayPopup(Transform pPopup, float pDelay)
	{
		// Spawned at x = -1000, the popup slides to x = 0 over 0.5 s after pDelay.
		currentPopup = (Transform) Instantiate(pPopup, new Vector3(-1000, 0, -40), Quaternion.identity);
		iTween.MoveTo(currentPopup.gameObject, iTween.Hash("x", 0, "time", 0.5f, "delay", pDelay));
		listOfPopups.Add(currentPopup);
		return currentPopup;
	}

	public void displayPopup(Transform pPopup)
	{
		displayPopup(pPopup, 0);
	}

	public float getYBottomBorder()
	{
		float decal = 0f;
		if(PlayerInfo.Instance.shouldDisplayAds())
		{
			decal = getYBottomDecal();
		}
		return -Camera.main.orthographicSize + decal;
	}

	public static float getXLeftBorder()
	{
		return -(getScreenWidth()/2);
	}

	public static float getXRightBorder()
	{
		return getScreenWidth()/2;
	}

	public static float getScreenWidth()
	{
		float orthographicWidth = Camera.main.orthographicSize*2.0f;
		// Width is the orthographic height times the aspect ratio: size 5 at 1920×1080 gives 10 ×
		// 1920 / 1080 ≈ 17.78, so the edges sit at about ±8.89.
		return orthographicWidth*Screen.width/Screen.height;
	}

	public float getYBottomDecal()
	{
		float yBottomDecal = 0f;
		if(PlayerInfo.Instance.shouldDisplayAds())
		{
			// The offset depends on the display's current resolution width, not on the game
			// window's Screen.width.
			if(Screen.currentResolution.width > 768)
				yBottomDecal = 100f;
			else
				yBottomDecal = 90f;
		}
		return yBottomDecal;
	}

}

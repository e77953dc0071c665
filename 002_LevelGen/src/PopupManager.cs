/*
 * Slides modal popups in and out of view from prefabs, and tracks the one most recently shown in
 * currentPopup. Each display method instantiates its prefab off-screen at x = -1000 and tweens it
 * to x = 0 over half a second. closePopup tweens the tracked popup out to x = 1000 and destroys it
 * a little later. The manager survives scene loads, so the tracked popup and both remove-progress
 * flags carry across scenes.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour 
{
	public Transform PopupHypothese;
	public Transform PopupPause;
	public Transform PopupInfo;
	public Transform PopupMagicTuto;
	public Transform PopupMagicBuy;
	public Transform PopupCredit;
	public Transform PopupHypotheseTuto;
	public Transform PopupGooglePlay;
	public Transform PopupWait;
	public Transform popupRemoveProgressLevel;

	public Animator screenshortAnimator;


	/// <summary>
	/// This is the only popup that closePopup and getCurrentPopup can reach. Every display method
	/// except displayPopupInfo overwrites it with the new instance, whatever it held before.
	/// </summary>
	private Transform currentPopup;
	/// <summary>
	/// These flags are set when the remove-progress popup is shown and record which kind of
	/// progress it was opened for.
	/// </summary>
	public bool popupRemoveProgressLevelIsTuesday = false;
	public bool popupRemoveProgressLevelIsTuesdaySeason = false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	// Use this for initialization
	void Start () {
	
	}


	// Update is called once per frame
	void Update () {
	
	}

	public void displayPopupHypothese() 
	{
		currentPopup = (Transform)Instantiate(PopupHypothese, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}

	public void displayPopupInfo(string pTitle, string pDescription) 
	{
		// Unlike the other display methods, this one does nothing while a popup is still tracked,
		// so a second info call is dropped until closePopup clears the slot. It performs its own
		// slide-in tween instead of calling displayPopup.
		if (currentPopup == null)
		{
			currentPopup = (Transform)Instantiate(this.PopupInfo, new Vector3(-1000, 0, -40), Quaternion.identity);
			currentPopup.GetComponent<PopupInfo>().title.text = pTitle;
			currentPopup.GetComponent<PopupInfo>().description.text = pDescription;
			
			iTween.MoveTo(currentPopup.gameObject, iTween.Hash("x", 0, "time", 0.5f));
		}
	}
	
	public void displayPopupMagicTuto() 
	{
		currentPopup = (Transform)Instantiate(PopupMagicTuto, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}

	public void displayPopupHypotheseTuto() 
	{
		currentPopup = (Transform)Instantiate(PopupHypotheseTuto, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}
	
	public void displayPopupMagicShop() 
	{
		currentPopup = (Transform)Instantiate(PopupMagicBuy, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}
	
	public void displayPopupCredit() 
	{
		currentPopup = (Transform)Instantiate(PopupCredit, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}

	public void displayPopupGooglePlay() 
	{
		currentPopup = (Transform)Instantiate(PopupGooglePlay, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}

	public void displayPopupRemoveProgressLevel(bool isTuesday)
	{
		// Cleared first so that a season flag left over from an earlier
		// displayPopupRemoveProgressLevelSeason call does not carry over. The season variant does
		// not reset popupRemoveProgressLevelIsTuesday in return.
		popupRemoveProgressLevelIsTuesdaySeason = false;
			currentPopup = (Transform)Instantiate(popupRemoveProgressLevel, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
		popupRemoveProgressLevelIsTuesday = isTuesday;

	}

	public void displayPopupRemoveProgressLevelSeason()
	{
			currentPopup = (Transform)Instantiate(popupRemoveProgressLevel, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
		popupRemoveProgressLevelIsTuesdaySeason = true;
	
	}

	public void displayPopupWait() 
	{
		currentPopup = (Transform)Instantiate(this.PopupWait, new Vector3(-1000, 0, -40), Quaternion.identity);
		// Sets the localized text for the "authentication" key before the popup slides in.
		currentPopup.GetComponent<PopupWait>().setText(LanguageManager.Instance.getString("authentication"));
		displayPopup(currentPopup);
	}
	
	public void closePopup() 
	{
		closePopup(0);
	}


	
	/// <summary>
	/// The slide-out starts after pDelay seconds and lasts 0.5 seconds, and the object is destroyed
	/// at 1 + pDelay. With a delay of 2, it moves from 2 to 2.5 seconds and is removed at 3.
	/// currentPopup is cleared at once, so a new popup can be shown while this one is still
	/// leaving.
	/// </summary>
	public void closePopup(float pDelay) 
	{
		if (currentPopup != null)
		{
			iTween.MoveTo(currentPopup.gameObject, iTween.Hash("x", 1000, "time", 0.5f, "delay", pDelay));
			Destroy(currentPopup.gameObject, 1 + pDelay);
			currentPopup = null;
		}
	}

	public void displayPopupPause() 
	{
		currentPopup = (Transform)Instantiate(this.PopupPause, new Vector3(-1000, 0, -40), Quaternion.identity);
		displayPopup(currentPopup);
	}

	public Transform getCurrentPopup()
	{
		return currentPopup;
	}

	public void displayScreenShot()
	{
		screenshortAnimator.SetTrigger("display");
	}

	private void displayPopup(Transform pPopup)
	{
		iTween.MoveTo(pPopup.gameObject, iTween.Hash("x", 0, "time", 0.5f));
	}
}

/*
 * Runs the options screen: it loads the music, sound and recolor toggles from PlayerInfo, and
 * removes the cloud-load button when cloud saving is off. On each click a ray is cast, and a
 * tagged button whose clickAction returns true starts a coroutine chosen by the object's name. An
 * open popup blocks every action.
 */
using UnityEngine;
using System.Collections;

public class OptionsScene : MonoBehaviour {
	private MusicManager musicManager;

	public PopupInfo currentPopup;
	public PopupInfo creditPopup;
	
	public Button musicButton;
	public Button soundButton;
	public Button recoloredButton;
	
	public Button loadCloudButton;

	// Use this for initialization
	void Start () {
		
		musicManager = Camera.main.GetComponent<TuesdayCamera>().musicManager;
		musicButton.setActive(PlayerInfo.Instance.isMusicOn());
		recoloredButton.setActive(PlayerInfo.Instance.isRecolorOn());
		soundButton.setActive(PlayerInfo.Instance.isSoundOn());

		
		if (Constants.CLOUD_SAVE_ACTIVE == false) {
			Destroy(loadCloudButton.gameObject);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1")) {
			RaycastHit lHit;  
			Ray lRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			// Only hits within 100 units on objects tagged "button" count; the Button component is
			// read without a null check.
			if (Physics.Raycast(lRay, out lHit, 100) && lHit.transform.tag == "button") {
				
				Button lButton = lHit.transform.GetComponent<Button>();
				
				if (lButton.clickAction()) {
					StartCoroutine(buttonAction(lHit.transform.name));
				}
			}
		}
        
    }
	
	private IEnumerator buttonAction(string pButtonName) {
		if(pButtonName == "btMusic" && currentPopup == null) {
			// Music cannot be switched on while sound is off; the toggle is forced back off.
			if (!soundButton.isActivated()) {
				musicButton.setActive(false);
			}
			PlayerInfo.Instance.setMusicOn(musicButton.isActivated());
			if(musicButton.isActivated()) {
				musicManager.playMenuMusic();
			} else {
				musicManager.pauseMusic();
			}
		}
		if(pButtonName == "btSound" && currentPopup == null) {
			PlayerInfo.Instance.setSoundOn(soundButton.isActivated());
			// Turning sound off also turns music off, both on screen and in the saved setting.
			if (!soundButton.isActivated()) {
				musicButton.setActive(false);
				PlayerInfo.Instance.setMusicOn(false);
				musicManager.pauseMusic();
			}
			PlayerInfo.Instance.mustDisableSound();
		}
		else if (pButtonName == "btCredits" && currentPopup == null) {
			// The 0.3 s wait runs before the credits popup is spawned. Setting currentPopup then
			// blocks the other buttons.
			yield return new WaitForSeconds(0.3f);
			currentPopup = (PopupInfo)Instantiate(creditPopup, new Vector3(0,0,-25), Quaternion.identity);
			currentPopup.transform.parent = this.gameObject.transform;
		} else if (pButtonName == "btRecolorOn" && currentPopup == null) {
			PlayerInfo.Instance.setRecolorOn(recoloredButton.isActivated());
		}
	}
}

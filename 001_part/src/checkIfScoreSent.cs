/*
 * Resends this scene's stored best time through HS2.postScore when PlayerPrefs marks it as not yet
 * posted.
 */
using UnityEngine;
using System.Collections;

public class checkIfScoreSent : MonoBehaviour {
	public HS2 HSCtrl;
	private string levelcode;
	
	void Start () {
		levelcode = Application.loadedLevelName + "_time";
		if(!HSCtrl)
			HSCtrl = GetComponent<HS2>();
		
		// A missing "Posted" key skips the resend; only an existing value below 1 triggers it.
		if(PlayerPrefs.HasKey("Posted") && PlayerPrefs.GetInt("Posted") < 1) StartCoroutine(Post());
	}
	
	IEnumerator Post () {
		yield return StartCoroutine (HSCtrl.postScore (PlayerPrefs.GetString ("RecordName"), PlayerPrefs.GetString ("Password"), levelcode, PlayerPrefs.GetFloat (levelcode)));
	}
}

/*
 * Renames the player on an online leaderboard server. It sends the old name, a hashed password, a
 * device-bound temporary hash and the new name in one GET request. The server's plain-text reply
 * picks the outcome: rename, adopting an existing account, or a login failure. When an existing
 * account is adopted, it then pulls that account's best level times into PlayerPrefs through
 * GetScore, one level after another.
 */
using UnityEngine;
using System.Collections;

public class changeName : MonoBehaviour {
	private string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server
	private string changeNameUrl = "http://scores.example/scoreServer/game/changename.php?"; //be sure to add a ? to your url
	private string getScoreUrl = "http://scores.example/scoreServer/game/get.php?";
	public TextMesh guide;
	public string myText;//text variable for a timer.
	public string temppass;
	public bool namechanged;
	private string hashedpass;
	private string realhash;
	private string renewPass;	
	
	void Awake () {
		guide.text = "ENTER NICKNAME FOR ONLINE LEADERBOARDS.";
		// GetInt returns 0 for a missing key, so a first run also clears the flag; otherwise the
		// inspector value is kept.
		if(PlayerPrefs.GetInt ("NameChanged") <= 0) namechanged = false;
	}
	
	IEnumerator ChangeName(string newname) {
		guide.text = "Connecting...";	
		
		string myPass = PlayerPrefs.GetString("Password");
		hashedpass = Md5.Md5Sum(myPass);
		
		string oldName = PlayerPrefs.GetString("RecordName");
		realhash = Md5.Md5Sum(oldName + secretKey);
		
		renewPass = SystemInfo.deviceUniqueIdentifier + newname;
		temppass = Md5.Md5Sum(renewPass);


		// Both names are URL-escaped because they come from user input; the hashes are appended as
		// they are.
		string changeName_url = changeNameUrl + "username=" + WWW.EscapeURL(oldName) + "&password=" + hashedpass + "&temp=" + temppass + "&newname=" + WWW.EscapeURL(newname) + "&hash=" + realhash;
		WWW name_post = new WWW(changeName_url);
		yield return name_post;
		
		if (!string.IsNullOrEmpty(name_post.error)) {
			myText = "no internet connection.\ntry again later.";
			guide.text = myText;
			// Every branch sets namechanged to true, so the flag marks that the attempt finished,
			// not that it succeeded.
			namechanged = true;
		}
		else {
			myText = name_post.text;
			guide.text = myText;
			if(myText == "name changed.") {
				PlayerPrefs.SetString("RecordName",newname);
				renewPass = SystemInfo.deviceUniqueIdentifier + newname;
				hashedpass = Md5.Md5Sum(renewPass);
				PlayerPrefs.SetString("Password",renewPass);
				PlayerPrefs.SetInt("NameChanged",1);
				PlayerPrefs.Save();
				namechanged = true;
			}
			else if(myText == "user recognized.") {
				renewPass = SystemInfo.deviceUniqueIdentifier + newname;
				hashedpass = Md5.Md5Sum(renewPass);
				PlayerPrefs.SetString("Password",renewPass);
				yield return StartCoroutine(GetScore("mall_time",newname));
				yield return StartCoroutine(GetScore("suburbia_time",newname));
				yield return StartCoroutine(GetScore("cemetery_time",newname));
				yield return StartCoroutine(GetScore("highway_time",newname));
				yield return StartCoroutine(GetScore("square_time",newname));
				yield return StartCoroutine(GetScore("global_time",newname));
				PlayerPrefs.SetString("RecordName",newname);
				PlayerPrefs.SetInt("NameChanged",1);
				PlayerPrefs.Save();
				namechanged = true;
			}
			else if(myText == "login error.") {
				PlayerPrefs.SetInt("NameChanged",0);
				namechanged = true;
				yield return new WaitForSeconds(0.9f);
				Application.LoadLevel("prompt");
			}
			else {
				PlayerPrefs.SetInt("NameChanged",0);
				namechanged = true;
			}
		}		
	}
	
	/// <summary>
	/// Fetches one level's online time for a name and keeps it only if it beats the local
	/// PlayerPrefs value for that level key.
	/// </summary>
	IEnumerator GetScore(string level, string nimi) {
		guide.text = "Synchronizing scores...";

		realhash = Md5.Md5Sum(nimi + secretKey);
		string getscore_url = getScoreUrl + "username=" + WWW.EscapeURL(nimi) + "&password=" + hashedpass + "&level=" + WWW.EscapeURL(level) + "&hash=" + realhash;
		WWW get_score = new WWW(getscore_url);
		yield return get_score;
		
		if (!string.IsNullOrEmpty(get_score.error)) {
			print("error in registration: "+get_score.error);
			myText = "no internet connection.\nno hiscores will be posted.";
			guide.text = myText;
			namechanged = true;
		}
		else {
			float onlineTime = 0;
			
			// If parsing fails, TryParse leaves onlineTime at 0, so nothing is stored unless the
			// local value is negative.
			if(float.TryParse(get_score.text, out onlineTime)) onlineTime = float.Parse(get_score.text);
			// The server value is in hundredths; for example, "12345" becomes 123.45.
			onlineTime = onlineTime/100;
			if(onlineTime > PlayerPrefs.GetFloat(level)) PlayerPrefs.SetFloat(level,onlineTime);
		}
	}
}

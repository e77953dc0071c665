using UnityEngine;
using System.Collections;

public class HS2 : MonoBehaviour {
	private string secretKey = "YOUR_SECRET_KEY"; // the same as changeName.cs and the server
	private string postScoreUrl = "http://scores.example/scoreServer/game/post.php?";

	/// <summary>
	/// Posts the score (seconds, sent in hundredths as get.php returns it) the way changeName.cs
	/// sends its requests; "Posted" becomes 1 when the server takes it, 0 otherwise.
	/// </summary>
	public IEnumerator postScore(string name, string password, string level, float score) {
		string hash = Md5.Md5Sum(name + secretKey);
		string post_url = postScoreUrl + "username=" + WWW.EscapeURL(name) + "&password=" + Md5.Md5Sum(password) + "&level=" + WWW.EscapeURL(level) + "&score=" + Mathf.RoundToInt(score * 100) + "&hash=" + hash;
		WWW hs_post = new WWW(post_url);
		yield return hs_post;

		if (string.IsNullOrEmpty(hs_post.error) && hs_post.text == "score posted.") {
			PlayerPrefs.SetInt("Posted", 1);
		} else {
			print("score not posted: " + (string.IsNullOrEmpty(hs_post.error) ? hs_post.text : hs_post.error));
			PlayerPrefs.SetInt("Posted", 0);
		}
		PlayerPrefs.Save();
	}
}

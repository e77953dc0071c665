using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class nappi : MonoBehaviour {
  /// <summary>
  /// Placeholder share targets and ids; every field is URL-escaped when the link is built.
  /// </summary>
  string twitterAddress = "http://twitter.com/intent/tweet";
  string fbAddress = "http://www.facebook.com/dialog/feed";
   string fbAppId = "YOUR_FACEBOOK_APP_ID";
  public string text = "Played Pako and got highscore on level Mall: 12:34.56 #pakohighscore #noescape";
    public string url = "https://itunes.apple.com/fi/app/idYOUR_APP_ID";
  public string pictureLink = "http://studio.example/logo/120x60pako.png";
  public string name2 = "";
  public string caption = "";
  public string description = "";
  public string redirectUri = "";
  public string related = "@studio_example";
  public string lang = "en";
    
public Texture usual;
  public Texture clicked;
public bool twitter;
public bool facebook;
	public virtual void Start () {
	GetComponent<Renderer>().material.mainTexture = usual;
	}
	
  /// <summary>
  /// Twitter flashes the clicked texture for 0.1 s; a button with both flags opens both share
  /// links.
  /// </summary>
  public virtual IEnumerator Click() {
    if(twitter) {
     GetComponent<Renderer>().material.mainTexture = usual;
    GetComponent<Renderer>().material.mainTexture = clicked;
    Application.OpenURL(twitterAddress + "?text=" + WWW.EscapeURL(text) + "&url=" + WWW.EscapeURL(url) + "&related=" + WWW.EscapeURL(related) + "&lang=" + WWW.EscapeURL(lang));
    
    yield return new WaitForSeconds(0.1f);
    GetComponent<Renderer>().material.mainTexture = usual;
    }
    
    if(facebook)
    Application.OpenURL(fbAddress + "?app_id=" + fbAppId + "&link=" + WWW.EscapeURL(url) + "&picture=" + WWW.EscapeURL(pictureLink) + "&name=" + WWW.EscapeURL(name2) +
    "&caption=" + WWW.EscapeURL(caption) + "&description=" + WWW.EscapeURL(description) + "&redirect_uri=" + WWW.EscapeURL(redirectUri));
  }
}

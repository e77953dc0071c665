/*
 * Shows a level's thumbnail and star badge, either from a level number with the player's saved
 * star count or from XML with the stars hidden. animThumbnailImage hides both renderers, then
 * iTween spins the object and calls display by name when the spin starts, while the thumbnail
 * scales up from zero.
 */
using UnityEngine;
using System.Xml;

public class Level : MonoBehaviour {

	private short numberOfStars = 0;
	private short _levelId;
	public short levelId{
		get{ return _levelId; }
		set{ _levelId = value; }
	}
	public exSprite stars;
	public PaintThumbnail thumbnailImage;

	public void hide(){
		thumbnailImage.renderer.enabled = false;
		stars.renderer.enabled = false;
	}

	public void initThumbnailImage(int pValue){
		thumbnailImage.init(pValue);
		short starCount = (short)PlayerInfo.Instance.getNumberOfStarsForThisLevel (pValue);
		// The sprite name is built from the count, so 3 stars selects "stars3"; at 0 the current
		// sprite stays but is still enabled.
		if(starCount >= 1){
			stars.SetSprite(stars.atlas, stars.atlas.GetIndexByName("stars"+starCount), false);
		}
		stars.renderer.enabled = true;
	}


	public void initThumbnailTuesdayImage(string pXml){
		stars.renderer.enabled = false;
		thumbnailImage.setDensity(15);
		thumbnailImage.init(pXml);
	}
	public void initThumbnailTuesdayImage(XmlDocument pXmlDoc){
	stars.renderer.enabled = false;
	thumbnailImage.setDensity(15);
	thumbnailImage.init(pXmlDoc);
}

	public void initThumbnailImage(string pXml){
		thumbnailImage.init(pXml);
	}

	public void animThumbnailImage(){
		if(thumbnailImage != null){
			hide();
			// "display" is passed as a string, so renaming that method stops the tile from
			// reappearing.
			iTween.PunchRotation(gameObject, iTween.Hash("y",720f, "time",1.5f, "delay", 0.5f, "easeType","easeOutCirc", "onstart", "display", "onstartTarget",gameObject));
			iTween.ScaleFrom(thumbnailImage.gameObject,iTween.Hash("x",0f,"y",0f,"time",0.5f, "delay", 0.7f));
		}
	}
	public void display(){
		thumbnailImage.renderer.enabled = true;
		stars.renderer.enabled = true;
	}

	public int getLineNumber(){
		return thumbnailImage.getLineNumber();
	}

	public int getColumnNumer(){
		return thumbnailImage.getColumnNumber();
	}

	void Start () {
	}

	void Update () {
	
	}
}

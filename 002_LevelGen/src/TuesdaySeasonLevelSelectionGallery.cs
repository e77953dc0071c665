/*
 * Lays out one button per week, 52 in total, three to a column, in a horizontally scrolling
 * gallery, and drives its scrolling. Awake loads the current season's sprites before Start builds
 * the buttons and centers on the current week. moveBy sets a target x that Update follows each
 * frame. releaseBy stops following, adds a flick in the last direction and snaps back into the
 * range from -getWidth() to 0.
 */
using UnityEngine;
using ex2D.Detail;
using ex2D;

public class TuesdaySeasonLevelSelectionGallery : MonoBehaviour {
	public ButtonTuesdaySeasonLevel buttonPrefab;
	public ParticleSystem gfx_newLevel;

	private float xDirection;
	private float xCurrentValue;
	private bool mustMove;
	private float xSpeed=1.5f;
	private short nbWeeks=52;
	private Sprite[] levelSprites;
	private float paintingWidth=30;
	private float paintingHeight=45;

	void Start () {
		displayAllPainting ();
		// Centering runs only for a week of 0 or more, without the reveal effects.
		if (PlayerInfo.Instance.getCurrentSeasonWeek () >= 0) {
			centerGalleryOnCurrentLevel (PlayerInfo.Instance.getCurrentSeasonWeek (), false);
		}
	}

	void Awake(){
		levelSprites = Resources.LoadAll<Sprite> ("Sprites/TuesdayLevel/Season" + PlayerInfo.Instance.getCurrentSeason());
	}
	
	void displayAllPainting(){
		short nbColumns=3;//nombre de colonnes affichés sur l'écrani

		float paintingScale=4.0f;
		float paddingX=25;

		// Sprites are reused in a cycle: with 20 sprites, week 25 (i = 24) gets sprite 4.
		int spritesLength=levelSprites.Length;
		for(int i=0;i<nbWeeks;i++){
			ButtonTuesdaySeasonLevel bt = Instantiate(buttonPrefab) as ButtonTuesdaySeasonLevel;
			bt.transform.parent=transform;

			//normal=>taille normale moins l'espace de bord
			bt.transform.localScale = new Vector3(100*paintingScale,100*paintingScale,1);
			// Columns advance by (30 + 25) * 4 = 220 and rows drop by (45 + 25) * 4 = 280 from y =
			// 324. For i = 4 (column 1, row 1) the position is (20, 44).
			bt.transform.localPosition=new Vector3(-200 + (i/nbColumns)*(paintingWidth+paddingX)*paintingScale,
			                                       paintingHeight*paintingScale*1.8f-(i%nbColumns)*(paintingHeight+paddingX)*paintingScale,0);

			bt.init(i+1,levelSprites[i%spritesLength],PlayerInfo.Instance.getSeasonLevelFinishForWeek((short)(i+1)));
		}
	}

	private float getWidth(){
		short nbColumns=3;//nombre de colonnes affichés sur l'écrani
		float paintingScale=4.0f;
		float paddingX=25;

		// 52 / 3 is integer division, giving 17, so the scroll width is 17 * 55 * 4 = 3740.
		return nbWeeks/nbColumns*(paintingWidth+paddingX)*paintingScale;
	}

	public void releaseBy(float pX){
		mustMove=false;
		iTween.MoveAdd(gameObject,iTween.Hash("x",xDirection*3,"time",0.5f));

		// Once the flick starts, a target past either end is pulled back to that bound with a
		// separate tween.
		if(xCurrentValue < -getWidth()){
			xCurrentValue=-getWidth();
			iTween.MoveTo(gameObject,iTween.Hash("x",xCurrentValue,"time",0.5f,"easeType","easeOutQuint"));
		}else if(xCurrentValue > 0){
			xCurrentValue=0f;
			iTween.MoveTo(gameObject,iTween.Hash("x",xCurrentValue,"time",0.5f,"easeType","easeOutQuint"));
		}
	}

	void Update () {
		if (mustMove) {
			// Lerp limits t to 1, so a speed of 1.5 moves the gallery straight onto the target
			// every frame.
			transform.position = Vector3.Lerp (transform.position, new Vector3 (xCurrentValue, transform.position.y, transform.position.z), xSpeed);
		}
	}

	/// <summary>
	/// A zero delta keeps the previous direction for the release flick. The return value reports
	/// whether this move was larger than 10 units.
	/// </summary>
	public bool moveBy(float pX){
		mustMove=true;
		if (pX != 0) {
			xDirection = pX;
		}
		xCurrentValue=transform.position.x + pX;

		return Mathf.Abs (pX) > 10;
	}
	
	/// <summary>
	/// Slides the gallery so the matching week button sits near x = 0, then stops at the first
	/// match. With pReveal it spins the button and plays particles and sound; otherwise it gives a
	/// short wobble.
	/// </summary>
	private void centerGalleryOnCurrentLevel(int pId, bool pReveal){
		foreach (Transform child in transform) {
			if(child.GetComponent<ButtonTuesdaySeasonLevel>() != null){
				ButtonTuesdaySeasonLevel level = child.GetComponent<ButtonTuesdaySeasonLevel>();
				if(level.idLevel == pId){
					iTween.MoveTo(gameObject,iTween.Hash("x",-child.localPosition.x-paintingWidth/2,"time",0.5f,"easeType","easeOutQuint"));
					if(pReveal){
						iTween.PunchRotation(level.gameObject,iTween.Hash("y",720f,"time",1.5f,"delay",0.5f,"easeType","easeOutCirc"));
						ParticleSystem ps = (ParticleSystem)Instantiate(gfx_newLevel);
						ps.transform.parent=level.transform;
						ps.Play();
						GetComponent<AudioSource>().Play();
					}else{
						iTween.PunchRotation(level.gameObject,new Vector3(0,0,45),1.3f);
					}
					break;
				}
			}
		}
	}
}

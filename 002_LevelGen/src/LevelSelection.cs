/*
 * Builds the level wall for the current difficulty and gallery, and lets the player drag it
 * sideways. Awake instantiates one button per level and packs each into a 6-row by 40-column
 * occupancy grid, chosen by the level's picture size. Start then slides the wall to the current
 * level, or to a default offset, and may play a reveal sequence that ends the gallery. Afterwards
 * an input handler elsewhere calls moveBy while dragging and releaseBy on release, and these share
 * xCurrentValue and xDirection with Update.
 */
using UnityEngine;
using System.Collections;

public class LevelSelection : MonoBehaviour {
	public Button levelButtonPrefab;
	private int numberOfLineMax = 6; // y
	private int numberOfColumnMax = 40; // x
	/// <summary>
	/// Occupancy grid indexed [line][column]; true marks a slot already taken by a placed level.
	/// </summary>
	private bool[][] pictureMatrice;
	/// <summary>
	/// Largest top-left column given to any level so far; getWidth uses it to bound scrolling.
	/// </summary>
	private int maxColumn;
	private float xDirection; // direction of the scene
	private float xCurrentValue; // current position
	private float xSpeed = 1.5f;// speed of transition after release
	private bool mustMove = false;
	private const float slotWidth = 180;
	private const float slotHeight = 150;
	public ParticleSystem gfx_newLevel;
	public PopupInfo popupGalleryFinished;

	void Awake() {
		PlayerInfo.Instance.isCurrentLevelIsTuesday = false;
		
		pictureMatrice = new bool[numberOfLineMax][];
		for (int lineInc = 0; lineInc < numberOfLineMax; lineInc++) {
			pictureMatrice[lineInc] = new bool[numberOfColumnMax];
			for (int columnInc = 0; columnInc < numberOfColumnMax; columnInc++) {
				pictureMatrice[lineInc][columnInc] = false;
			}
		}
		
		// Level ids start at 1, and galleries are counted from 1. For example, if there were 60
		// levels per difficulty and 12 per gallery, difficulty 1 and gallery 2 would start at 1 +
		// 60 + 12 = 73.
		int beginLevelIndex = 1 + PlayerInfo.Instance.currentDifficulty * Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY + (PlayerInfo.Instance.currentGallery - 1) * Constants.NUMBER_OF_LEVEL_PER_GALLERY;
		createLevels(beginLevelIndex);
		// display interstitial ad if necessary
		if (PlayerInfo.Instance.shouldDisplayInterstitielAds()) {
			PlayerInfo.Instance.reinitAdTimer();
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}
	
	// Use this for initialization
	void Start () {
		// Three cases: a level that was just finished is revealed with effects; a current level in
		// this gallery gets a short wobble; otherwise the wall slides to a fixed offset.
		if (PlayerInfo.Instance.currentLevel > -1 && PlayerInfo.Instance.revealLevel) {
			PlayerInfo.Instance.currentGallery = (short)PlayerInfo.Instance.getGalleryFromLevelId(PlayerInfo.Instance.currentLevel);
			centerGalleryOnCurrentLevel(PlayerInfo.Instance.currentLevel, true);
			PlayerInfo.Instance.revealLevel = false;
		} else if (PlayerInfo.Instance.getGalleryFromLevelId(PlayerInfo.Instance.currentLevel) == PlayerInfo.Instance.currentGallery) {
			centerGalleryOnCurrentLevel(PlayerInfo.Instance.currentLevel, false);
		} else {
			iTween.MoveTo(this.gameObject, iTween.Hash("x", -Screen.width/2, "time", 1f, "easeType", "easeOutQuint"));
		}
		Camera.main.camera.backgroundColor = new Color (PlayerInfo.Instance.galleryColor.r + 0.1f, PlayerInfo.Instance.galleryColor.g + 0.1f, PlayerInfo.Instance.galleryColor.b + 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(mustMove) {
			// Vector3.Lerp clamps t to 1, so with xSpeed at 1.5 the wall snaps to xCurrentValue on
			// every frame while dragging.
			this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(xCurrentValue, this.transform.position.y, this.transform.position.z), xSpeed);
		}
	}
	
	private void centerGalleryOnCurrentLevel(int pId, bool pReveal) {
		Level lLevel;
		foreach(Transform child in transform) {
			if (child.GetComponent<Level>() != null) {
				lLevel = child.GetComponent<Level>();
				if (lLevel.levelId == pId) {
					// Moves the wall so that the matched level's thumbnail centre lands at x = 0.
					// The method returns after the first level whose id matches; if none matches,
					// nothing moves.
					iTween.MoveTo(this.gameObject, iTween.Hash("x", -lLevel.transform.localPosition.x - lLevel.thumbnailImage.getWidth()/2, "time", 0.5f, "easeType", "easeOutQuint"));
					if(pReveal) {
						lLevel.animThumbnailImage();
						// create gfx
						ParticleSystem gfx = (ParticleSystem)Instantiate(gfx_newLevel);
						gfx.transform.position = new Vector3(-lLevel.thumbnailImage.getWidth()/2, lLevel.transform.position.y - lLevel.thumbnailImage.getHeight()/2, 100);
						gfx.Play();
						GetComponent<AudioSource>().Play();
						// The reveal completed the gallery when its finished-level count reaches
						// the per-gallery total. The popup then shows, and the coroutine leaves
						// the scene.
						if (PlayerInfo.Instance.getNumberOfLevelForThisGallery(PlayerInfo.Instance.currentDifficulty, PlayerInfo.Instance.currentGallery) == Constants.NUMBER_OF_LEVEL_PER_GALLERY) {
							TuesdayCamera camera = Camera.main.GetComponent<TuesdayCamera>();
							if (camera != null) {
								camera.screenManager.setCurrentPopup(camera.displayPopup(popupGalleryFinished.transform, 1.5f));
							}
							StartCoroutine(galleryIsOver());
						}
					} else {
						iTween.PunchRotation(lLevel.gameObject, new Vector3(0,0,90), 0.8f);
					}
					return;
				}
			}
		}
	}

	private IEnumerator galleryIsOver() {
		yield return new WaitForSeconds(3.0f);
		TuesdayCamera camera = Camera.main.GetComponent<TuesdayCamera>();
		if (camera != null) {
			// A gallery number that is a multiple of the per-difficulty count is the last one in
			// its difficulty, so play returns to difficulty choice instead of the next gallery.
			if (PlayerInfo.Instance.currentGallery % Constants.NUMBER_OF_GALLERY_PER_DIFFICULTY == 0) {
				camera.screenManager.changeScene("DifficultySelection");
			} else {
				camera.screenManager.changeScene("GallerySelection");
			}
		}
	}
	
	private float getWidth() {
		return maxColumn * slotWidth;
	}
	
	private void createLevels(int pCurrentIndex) {
		Button lLevelButton;
		Level lLevel;
		for (int i = pCurrentIndex; i < pCurrentIndex + Constants.NUMBER_OF_LEVEL_PER_GALLERY; i++) {
			lLevelButton = (Button)Instantiate(levelButtonPrefab);
			lLevelButton.transform.parent = this.gameObject.transform;
			lLevel = lLevelButton.GetComponent<Level>();
			lLevel.levelId = (short)i;
			lLevel.initThumbnailImage(i);
			// Unfinished levels are hidden unless the debug constant shows every level.
			if (!PlayerInfo.Instance.isLevelFinished(i) && !Constants.DEBUG_ALL_LEVELS_VISIBLE) {
				lLevel.hide();
			}
			changeLevelPositionAndPaint(lLevel);
		}
	}

	private void changeLevelPositionAndPaint(Level pLevel) {
		// Returns the [line, column] of the level's top-left slot, or null when no slot fits. In
		// that case the level keeps its instantiated position and is not counted in maxColumn.
		int[] lPosition = searchPositionAndChangeImage(pLevel.getLineNumber(), pLevel.getColumnNumer(), ref pLevel);
		if (lPosition != null) {
			int line = lPosition[0];
			int colmun = lPosition[1];
			if (colmun > maxColumn) {
				maxColumn = colmun;
			}

			exSprite lSprite = pLevel.GetComponent<exSprite>();

			pLevel.transform.localPosition = new Vector3(colmun * slotWidth + lSprite.width/2, ScreensManager.getYTopBorder() - 185 - line * slotHeight, -line);
			pLevel.thumbnailImage.transform.localPosition = new Vector3(0,-lSprite.height/2 + 3, -1);

			BoxCollider box = pLevel.collider as BoxCollider;
			box.size = new Vector3 (lSprite.width, lSprite.height, 0.2f);
			box.center = new Vector3(0,-lSprite.height/2, 0.2f);

			pLevel.stars.transform.localPosition = new Vector3(lSprite.width/2, -lSprite.height + 10, -20);

			// About one level in five gets a random tilt of up to 3 degrees.
			if (Random.Range(0, 5) == 0) {
				pLevel.transform.Rotate(new Vector3(0, 0, Random.Range(-3f, 3f)));
			}
		}
	}
	
	private int[] searchPositionAndChangeImage(int pLinesNumber, int pColumnsNumber, ref Level pLevel) {
		exSprite lSprite = pLevel.GetComponent<exSprite>();
		// Scans column by column, top to bottom, so pictures fill the leftmost free column first.
		// Sizes are 5x5 for one slot, 10x5 for two rows, 10x10 for 2x2 and 15x10 for 3 rows by 2
		// columns. Each size except 5x5 swaps in its own frame sprite.
		for (int columnInc = 0; columnInc < numberOfColumnMax; columnInc++) {
			for (int lineInc = 0; lineInc < numberOfLineMax; lineInc++) {
				if (pictureMatrice[lineInc][columnInc] == false) {
					if (pLinesNumber == 5) {
						if (pColumnsNumber == 5) {
							pictureMatrice[lineInc][columnInc] = true;
							return new int[2]{lineInc, columnInc};
						}
					} else if (pLinesNumber == 10 && (lineInc + 1 < numberOfLineMax && pictureMatrice[lineInc+1][columnInc] == false)) {
						if (pColumnsNumber == 5) {
							lSprite.SetSprite(lSprite.atlas, lSprite.atlas.GetIndexByName("framePaint"), false);
							pictureMatrice[lineInc][columnInc] = true;
							pictureMatrice[lineInc + 1][columnInc] = true;
							return new int[2]{lineInc, columnInc};
						} else if ((pColumnsNumber == 10) && columnInc + 1 < numberOfColumnMax && pictureMatrice[lineInc][columnInc+1] == false && pictureMatrice[lineInc+1][columnInc+1] == false) {
							pLevel.GetComponent<exSprite>().SetSprite(lSprite.atlas, lSprite.atlas.GetIndexByName("frameGreatPaint"), false);
							pictureMatrice[lineInc][columnInc] = true;
							pictureMatrice[lineInc + 1][columnInc] = true;
							pictureMatrice[lineInc][columnInc + 1] = true;
							pictureMatrice[lineInc + 1][columnInc + 1] = true;
							return new int[2]{lineInc, columnInc};
						}
					}else if (pLinesNumber == 15 && (lineInc + 2 < numberOfLineMax && pictureMatrice[lineInc+1][columnInc] == false && pictureMatrice[lineInc+2][columnInc] == false)) {
						if ((pColumnsNumber == 10) && columnInc + 1 < numberOfColumnMax && pictureMatrice[lineInc][columnInc+1] == false && pictureMatrice[lineInc+1][columnInc+1] == false && pictureMatrice[lineInc+2][columnInc+1] == false) {
							pLevel.GetComponent<exSprite>().SetSprite(lSprite.atlas, lSprite.atlas.GetIndexByName("frameMasterpiece"), false);
							pictureMatrice[lineInc][columnInc] = true;
							pictureMatrice[lineInc + 1][columnInc] = true;
							pictureMatrice[lineInc][columnInc + 1] = true;
							pictureMatrice[lineInc + 1][columnInc + 1] = true;
							pictureMatrice[lineInc + 2][columnInc] = true;
							pictureMatrice[lineInc + 2][columnInc + 1] = true;
							return new int[2]{lineInc, columnInc};
						}
					}
				}
			}
		}
		return null;
	}
	
	public void releaseBy(float pX) {
		mustMove = false;
		
		iTween.MoveAdd(this.gameObject, iTween.Hash("x", xDirection*3, "time", 0.5f));
		
		// Clamps the scroll target to [-getWidth(), 0] so the wall cannot be released past either
		// end. The MoveAdd above adds momentum in the last drag direction.
		if (xCurrentValue < -getWidth()) {
			xCurrentValue = -getWidth();
			iTween.MoveTo(this.gameObject, iTween.Hash ("x", xCurrentValue, "time", 0.5f, "easeType", "easeOutQuint"));
		} else if(xCurrentValue > 0) {
			xCurrentValue = 0;
			iTween.MoveTo(this.gameObject, iTween.Hash ("x", xCurrentValue, "time", 0.5f, "easeType", "easeOutQuint"));
		}
	}
	
	public bool moveBy(float pX) {
		mustMove = true;
		// A zero step keeps the previous direction, so a final still frame does not cancel the
		// release momentum.
		if(pX != 0) {
			xDirection= pX;
		}
		xCurrentValue = this.transform.position.x + pX;
		// True only when the step moves more than 10 units, for example to tell a drag from a tap.
		return Mathf.Abs(pX) > 10;
	}
}

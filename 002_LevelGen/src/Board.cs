/*
 * Builds a grid puzzle in which every line and column carries one count clue per colour, and
 * checks the player's colouring against those clues. loadBoard first clears the previous board. It
 * then reads a level from XML through loadFromXml, which supplies colours, a colour index per slot
 * and the clue lists. Next, initBoard instantiates the slots, decorations, clue Numbers and error
 * sprites, and scales the board to fit. After each move, checkThisSlot recounts the slot's line
 * and column, marks clues checked or not, shows error sprites and starts victory once every clue
 * is checked. saveBoard, cancelHypothese and acceptHypothese share one snapshot of slot colours,
 * error visibility and clue checks, so a trial sequence of moves can be rolled back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.IO;

public class Board : MonoBehaviour {
	
	public Game game;
	
	public Slot slotPrefab;
	
	public Transform gradientPrefab;
	public Transform gradientIndicatorPrefab;
	
	public Number numbersPrefab;
	
	public exSprite grid5x5Prefab;
	
	public ErrorSprite errorSpritePrefab;
	
	/// <summary>
	/// Slots indexed [line][column]; rebuilt by initBoard and set to null by clearBoard.
	/// </summary>
	private Slot[][] slotBoard;
	
	/// <summary>
	/// One list of clue Numbers per line, where entry k is the clue for colour k. It is null while
	/// no level with clues is loaded, and in that state checkThisSlot does nothing.
	/// </summary>
	public List<Number>[] lineArrayListNumbers;
	
	public List<Number>[] columnArrayListNumbers;
	
	private ErrorSprite[] errorSpritesLines;
	
	private ErrorSprite[] errorSpritesColumn;
	
	/// <summary>
	/// Whether each line's error sprite was showing when saveBoard(true) ran; cancelHypothese
	/// restores the sprites from it.
	/// </summary>
	private bool[] errorLinesSave;
	
	private bool[] errorColumnSave;
	
	/// <summary>
	/// Hypothesis snapshot of each clue's checked flag, in the same order as the Number lists.
	/// saveBoard(true) fills it and cancelHypothese consumes it front-first.
	/// </summary>
	public List<bool>[] lineArrayListNumbersSave;
	
	public List<bool>[] columnArrayListNumbersSave;
	
	public BtColor[] btColors;
	
	/// <summary>
	/// World positions of the colour buttons, captured in Awake before loadFromXml moves any
	/// button. They serve as the fixed spots for the 2-, 3- and 4-colour layouts.
	/// </summary>
	private Vector3[] btPositions;
	
	/// <summary>
	/// Side of one slot in board-local units; the placement of slots, gradients, grids and clues is
	/// computed from multiples of it.
	/// </summary>
	private int slotWidth = 50;
	
	/// <summary>
	/// Colour index of every slot in row-major order (index = line*numberOfColumns + column). It is
	/// null when no hypothesis snapshot is pending.
	/// </summary>
	private int[] slotColorSaved;
	
	/// <summary>
	/// Colour for each colour index, read by every clue Number and every repaint. Its four entries
	/// cap the number of usable colours.
	/// </summary>
	public Color[] matColors = new Color[] {Color.white, Color.white, Color.white, Color.white};
	
	/// <summary>
	/// Number of colours in play, set from the XML colour count or by updateAllColors. It is also
	/// the size of every per-colour count array.
	/// </summary>
	public int numberOfColorMax = 4;
	
	public AudioClip audioError;
	
	private AudioSource soundSource;

    /// <summary>
    /// Set by checkThisSlot whenever it shows an error sprite; reset to false when initBoard builds
    /// a new board.
    /// </summary>
    public bool hasDoneOneError { get; private set; }

    public short numberOfLines  { get; set; }

    public short numberOfColumns {
		get;
		set;
	}
	
	void Awake() {
		// The error sound source is added at runtime and stays silent until checkThisSlot plays
		// it.
		soundSource = gameObject.AddComponent<AudioSource>();
		soundSource.playOnAwake = false;
		
		// Button positions are recorded here, before any level layout moves the buttons.
		int nbButton = btColors.Length; 
		btPositions = new Vector3[nbButton];
		for (int i=0; i<nbButton; i++) {
			btPositions[i] = btColors[i].transform.position;	
		}
	}
	
	void Start () {
	}

	public Slot getSlotFromIndex(int pIndex) {
		int line = Mathf.FloorToInt(pIndex / numberOfColumns);
		int column = pIndex % numberOfColumns;
	
		return slotBoard[line][column];
	}
	
	public Slot getSlot(int pLine, int pColumn) {
		return slotBoard[pLine][pColumn];
	}
	
	/// <summary>
	/// Loops a horizontal squash-in animation on every child whose name contains "Slot". Each slot
	/// gets its own random start delay between 0.3 and 1 second, so the slots pulse out of step.
	/// </summary>
	public void showTips() {
		foreach(Transform t in transform) 
		{
			if (t.name.Contains("Slot"))
			{
				iTween.ScaleFrom(t.gameObject, iTween.Hash("x", 0, "y", 1, "time", 0.3f, "delay", UnityEngine.Random.Range(0.3f, 1f),  "loopType", "loop", "easeType", "easeOutElastic"));
			}
		}
	}

    /// <summary>
    /// Hides the clue Numbers and the renderer of every other non-slot child, and makes the slots
    /// flip and grow in a diagonal wave.
    /// </summary>
    public void displayFinalImage()
    {
        foreach (Transform t in transform) {
            Slot slot;
            Number number = t.GetComponent<Number>();
            if (number != null)
            {
                number.hide();
            }
            else if ((slot = t.GetComponent<Slot>()) != null)
            {
                // The delay grows with line+column: slot (3,4) starts after 7/30+0.25 ≈ 0.48 s, so
                // the wave travels out from the top-left corner.
                var delay = (Math.Abs(slot.getColumn() + slot.getLine()) / 30f) + 0.25f;

                iTween.ScaleTo(t.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.3f, "delay", delay));
                iTween.RotateAdd(t.gameObject, iTween.Hash("y", 360, "time", 0.3f, "delay", delay));

                exSprite spriteSlot = slot.sprite;
                if (spriteSlot != null)
                {
                    // Slots whose getFirstHypothese is true switch to the "squareColor" sprite
                    // from their own atlas.
                    if (slot.getFirstHypothese())
                    {
                        spriteSlot.SetSprite(spriteSlot.atlas, spriteSlot.atlas.GetIndexByName("squareColor"));
                    }
                }
            }
            else
            {
                t.renderer.enabled = false;
            }
        }
    }
	
	//Check if slot is good. slot is the slot you last fill. Will return true if all is correct
	public bool checkThisSlot(Slot slot) {
		return checkThisSlot(slot, false);
	}
	
	/// <summary>
	/// Recounts the slot's line and column, lets compareList mark each clue checked or not, and
	/// updates both error sprites. It returns true only when both lists match and checkWin finds
	/// every clue on the board checked; it then hides all errors and starts game.waitForVictory. A
	/// board without clues (lineArrayListNumbers null, as after createNew) returns false at once.
	/// </summary>
	public bool checkThisSlot(Slot slot, bool pInResolver) {
		if (lineArrayListNumbers != null) {
		
			short currentLine = slot.getLine();		
			short currentColumn = slot.getColumn();
			
			int[] currentLineResult = getNumberOfColorForLine(currentLine);
			int[] currentColumnResult = getNumberOfColorForColumn(currentColumn);
			
			int resultLine = compareList(lineArrayListNumbers[currentLine], currentLineResult);
			int resultColumn = compareList(columnArrayListNumbers[currentColumn], currentColumnResult);
			
			// checkWin reads flags that compareList has just refreshed for this line and column;
			// flags on other lines still hold the results of earlier checks.
			if (resultLine==0 && resultColumn == 0 && checkWin()) {
				hideAllErrors();
				StartCoroutine(game.waitForVictory(1f));
				return true;
			}
				
			// A negative result means some clue is still short and none is exceeded, which only
			// counts as an error once the line is full. A positive result means a count is
			// exceeded, and the error is shown at once.
			if ((resultLine<0 && isAllSlotAreFilledInThisLine(currentLine)) || resultLine >0) {
				game.displayAngryCat();
				errorSpritesLines[currentLine].display();
					
				soundSource.clip = audioError;
				soundSource.Play();
				// The pitch is randomised after Play starts, so successive error sounds play at
				// different pitches.
				soundSource.pitch = UnityEngine.Random.Range(0.5f, 3f);
					
				hasDoneOneError = true;
			}
			else {
				errorSpritesLines[currentLine].hide();
			}
				
			if ((resultColumn<0 && isAllSlotAreFilledInThisColumn(currentColumn)) || resultColumn >0) {
				game.displayAngryCat();
				errorSpritesColumn[currentColumn].display();
					
				soundSource.clip = audioError;
				soundSource.Play();
				soundSource.pitch = UnityEngine.Random.Range(0.5f, 3f);
					
				hasDoneOneError = true;
			}
			else {
				errorSpritesColumn[currentColumn].hide();
			}
		}
		return false;
	}
	
	// All error are hide
	public void hideAllErrors() {
		for (int i=0; i<numberOfLines; i++) {
			errorSpritesLines[i].hide();
		}
		for (int i=0; i<numberOfColumns; i++) {
			errorSpritesColumn[i].hide();
		}
	}
	
	// Check if we can put a wrong error button, we can only do it if all slots in a row are fill
	private bool isAllSlotAreFilledInThisLine(int pLine) {
		for (int j=0; j<numberOfColumns; j++) {
			if (slotBoard[pLine][j].getColorIndex()==-1) 
				return false;
		}
		return true;
	}
	
	// Check if we can put a wrong error button, we can only do it if all slots in a column are fill
	private bool isAllSlotAreFilledInThisColumn(int pColumn) {
		for (int i=0; i<numberOfLines; i++) {
			if (slotBoard[i][pColumn].getColorIndex()==-1) 
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Tweens every line and column clue Number to the given z angle over 0.5 s.
	/// </summary>
	public void rotateAllNumbers(float pRotation) {
		for (int i=0; i<numberOfLines; i++) {
			foreach (Number num in lineArrayListNumbers[i]) {
				iTween.RotateTo(num.gameObject, iTween.Hash("z", pRotation, "time", 0.5f));
			}
		}
		for (int i=0; i<numberOfColumns; i++) {
			foreach (Number num in columnArrayListNumbers[i]) {
				iTween.RotateTo(num.gameObject, iTween.Hash("z", pRotation, "time", 0.5f));
			}
		}
	}
	
	// Check if we are finish
	public bool checkWin() {
		// Relies on flags set by compareList and initBoard. A clue whose line or column has not
		// been compared since loading stays unchecked, unless its value was 0.
		for (int i=0; i<numberOfLines; i++) {
			foreach (Number num in lineArrayListNumbers[i]) {
				if (!num.isChecked()) {
					return false;	
				}
			}
		}
		for (int i=0; i<numberOfColumns; i++) {
			foreach (Number num in columnArrayListNumbers[i]) {
				if (!num.isChecked()) {
					return false;	
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Starts the grow-then-shrink highlight on clue pIndex of every line and column, and snaps
	/// every other clue back to normal size. Every list must hold at least numberOfColorMax
	/// entries, or the indexing throws.
	/// </summary>
	public void diplayChangeColorOnNumbers(int pIndex) {
		for (int i=0; i<numberOfLines; i++) {
			for (int j=0; j<numberOfColorMax; j++) {
				if (j==pIndex)
					ChangeColorOnNumber(lineArrayListNumbers[i][pIndex].gameObject);
				else 
					stopColorChange(lineArrayListNumbers[i][j].gameObject);
			}
		}
		for (int i=0; i<numberOfColumns; i++) {
			for (int j=0; j<numberOfColorMax; j++) {
				if (j==pIndex)
					ChangeColorOnNumber(columnArrayListNumbers[i][pIndex].gameObject);
				else 
					stopColorChange(columnArrayListNumbers[i][j].gameObject);
			}
		}
	}
	
	/// <summary>
	/// Grows the object to 1.3 over 2.5 s; finishColorChange then waits the same 2.5 s and shrinks
	/// it back to 1 over 0.5 s. Any running tween is stopped and the scale reset first, so a
	/// repeated call restarts from scale 1.
	/// </summary>
	private void ChangeColorOnNumber(GameObject pGameObject) {
		float towardsScale = 1.3f;
		float timeInterval = 2.5f;
		stopColorChange(pGameObject);
		iTween.ScaleTo(pGameObject, iTween.Hash("x", towardsScale, "y", towardsScale, "time", timeInterval));
		StartCoroutine(finishColorChange(pGameObject, timeInterval));
	}
	
	/// <summary>
	/// Stops all iTween tweens on the object and snaps its scale back to 1 immediately.
	/// </summary>
	private void stopColorChange(GameObject pGameObject) {
		iTween.Stop(pGameObject);
		pGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	private IEnumerator finishColorChange(GameObject pGameObject, float pTime) {
		yield return new WaitForSeconds(pTime);
		iTween.Stop(pGameObject);
		iTween.ScaleTo(pGameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f));
	}
	
	
	// Compare a list of the row/column number, with they result in the board
	private int compareList(List<Number> pListNumbers, int[] pListResults) {
			
		// Returns 0 when every clue equals its counted value, 1 when at least one count exceeds
		// its clue, and -1 when some clue is unmet but none is exceeded. It also sets each
		// Number's checked flag. Example with plain counts: clues [2,1] with counts [2,0] give
		// flags true,false and -1; counts [3,1] give false,true and 1. An empty clue list returns
		// 0.
		int index = 0;
		short countTrue = 0;
		int result = 0;
		
		int sizeNumbers = pListNumbers.Count;
		int sizeResults = pListResults.Length;
		
		// Starts at -1 and can only become 1, so a single exceeded clue decides the result.
		int display = -1;
		
		foreach(Number number in pListNumbers) {
			if (index < sizeResults) {
				result = pListResults[index];
				if (result==number.getNumber()) {
					number.setCheck(true);
					countTrue ++;
				}
				else {
					// Values over 100 carry the contiguous-run marker, so result%100 is the plain
					// count. A group clue is also exceeded when the marked value is greater or
					// equal.
					if (result%100 >= number.getNumber() || (number.isAGroup() && result >= number.getNumber())) {
						display = 1;
					}
					number.setCheck(false);
				}
				index ++;
			}
			else {
				// A clue list longer than the count array stops the comparison here. The remaining
				// clues keep their old flags, and the result cannot be 0.
				print("ERROR : Taille des liste de nombre differentes, c'est pas possible, il y a une couille quelque part");
				break;
			}
		}
		
		if (countTrue == sizeNumbers) return 0;
		return display;
	}
	
	/// <summary>
	/// Counts the slots of each colour in the line, then adds 100 to a colour's count when all its
	/// slots form one unbroken run. Example: [1,0,0,0] turns colour 0's count of 3 into 103 and
	/// leaves colour 1 at 1, while [0,0,1,0] leaves colour 0 at 3. Empty slots (-1) are not
	/// counted.
	/// </summary>
	public int[] getNumberOfColorForLine(short pLine) {
		int[] result = new int[numberOfColorMax];
		
		Slot slot;
		
		for (int j=0; j<numberOfColumns; j++) {
			slot = slotBoard[pLine][j];
			if (slot.getColorIndex()!=-1)
				result[slot.getColorIndex()] ++;
		}
		
		int lastIndex; int ite;
		// For each colour, only the run starting at its first slot is followed; a later slot not
		// adjacent to lastIndex fails the test and is ignored. A colour with a single slot never
		// reaches the run branch, so it never gets the +100.
		for (int colorIndex=0; colorIndex<numberOfColorMax; colorIndex++) {
			lastIndex = -1;
			ite = 0;
			for (int j=0; j<numberOfColumns; j++) {
				slot = slotBoard[pLine][j];
				if (slot.getColorIndex()==colorIndex) {
					if (ite==0) {
						ite ++;
						lastIndex = j;
					}
					else if (j==lastIndex+1 && slot.getColorIndex()==slotBoard[pLine][lastIndex].getColorIndex()) {
						ite ++;
						lastIndex = j;
						if (ite == result[colorIndex]) {
							result[colorIndex]+=100;
						}
					}
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Same counting and contiguity marking as getNumberOfColorForLine, but walking down the
	/// column.
	/// </summary>
	public int[] getNumberOfColorForColumn(short pColumn) {
		int[] result = new int[numberOfColorMax];
		
		Slot slot;
		
		for (int j=0; j<numberOfLines; j++) {
			slot = slotBoard[j][pColumn];
			if (slot.getColorIndex()!=-1)
				result[slot.getColorIndex()] ++;
		}
		
		int lastIndex; int ite;
		for (int colorIndex=0; colorIndex<numberOfColorMax; colorIndex++) {
			lastIndex = -1;
			ite = 0;
			for (int j=0; j<numberOfLines; j++) {
				slot = slotBoard[j][pColumn];
				if (slot.getColorIndex()==colorIndex) {
					if (ite==0) {
						ite ++;
						lastIndex = j;
					}
					else if (j==lastIndex+1 && slot.getColorIndex()==slotBoard[lastIndex][pColumn].getColorIndex()) {
						ite ++;
						lastIndex = j;
						if (ite == result[colorIndex]) {
							result[colorIndex]+=100;
						}
					}
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Instantiates the slots row by row, then the striped gradients, 5x5 grid and indicator
	/// sprites, then the error sprites and clue positions, and finally scales and centres the
	/// board. pSlotsColor, read row-major, supplies each slot's init colour; null gives every slot
	/// colour 1, as in createNew. Every object is parented to the board, so the final scale applies
	/// to all of them.
	/// </summary>
	private void initBoard(int[] pSlotsColor)
	{
		Slot tmpSlot;
		Transform tmpTransform; 
		float pX = transform.position.x;
		float pY = transform.position.y;
		
		slotBoard = new Slot[numberOfLines][];
		errorSpritesLines = new ErrorSprite[numberOfLines];
		errorSpritesColumn = new ErrorSprite[numberOfColumns];

        hasDoneOneError = false;

		for (short i=0; i<numberOfLines; i++) {
			
			slotBoard[i] = new Slot[numberOfColumns];
			
			// Display background line gradient
			if (i%2==0) {
				// Every even line gets a rotated gradient bar behind it at z 10, giving
				// alternating stripes.
				tmpTransform = Instantiate(gradientPrefab, new Vector3(pX-0, pY-(i+1)*slotWidth+2, 10), Quaternion.Euler(0, 0, 90)) as Transform;
				tmpTransform.parent = this.transform;
			}
			// Display top right cat gradient
			
			if (i%5==0 && i!=0) {
				tmpTransform = Instantiate(gradientIndicatorPrefab, new Vector3(pX-0, pY-(i)*slotWidth-1, 9), Quaternion.Euler(0, 0, 90)) as Transform;
				tmpTransform.parent = this.transform;
			}
			
			// Slot centres sit half a slot in from the board origin: slot (1,2) is placed at
			// (pX+125, pY-75).
			for (short j=0; j<numberOfColumns; j++) {
				
				// Create the slot depending on the prefab
				tmpSlot = Instantiate(slotPrefab, new Vector3( pX + j*slotWidth + slotWidth/2 , pY - i*slotWidth - slotWidth/2, -1), Quaternion.identity) as Slot;
				
				if (pSlotsColor!=null) {
					tmpSlot.init(i, j, pSlotsColor[i*numberOfColumns + j]);
				}
				else { 
					tmpSlot.init(i, j, 1);
				}
				
				slotBoard[i][j] = tmpSlot;
				
				tmpSlot.transform.parent = this.transform;
				
				// Display background column gradient
				
				if (i==0 && j%2==0) {
					tmpTransform = Instantiate(gradientPrefab, new Vector3(pX+j*slotWidth, pY, 10), Quaternion.identity) as Transform;
					tmpTransform.parent = this.transform;
				}
				
				// Display grid 5x5
				
				if (i%5==0 && j%5==0) {
					// A grid sprite is placed at the corner of every 5x5 block except the first
					// one at (0,0).
					if (i!=0 || j!=0) {
						exSprite exSprite = Instantiate(grid5x5Prefab, new Vector3(pX + j*slotWidth , pY - i*slotWidth, 5), Quaternion.identity) as exSprite;
						exSprite.transform.parent = this.transform;
						
						// Display top right cat gradient
						if (i==0 && j%5==0 && j!=0) {
							tmpTransform = Instantiate(gradientIndicatorPrefab, new Vector3(pX+j*slotWidth-2, pY-0, 9), Quaternion.identity) as Transform;
							tmpTransform.parent = this.transform;
						}
					}
				}
				
			}
			
		}
		
		// Skipped when the level has no clues, as with a board from createNew.
		if (lineArrayListNumbers!=null && columnArrayListNumbers!=null) {
			// Display all numbers and error buttons, depending on the lineArrayList
			int size;
			int ite = 0;
			for(short k=0; k<numberOfLines; k++) {
				
				size = lineArrayListNumbers[k].Count;
				
				// The error sprite sits left of the line's clues; with 3 clues it lands at pX-120,
				// since ite is 0 here.
				errorSpritesLines[k] = (ErrorSprite)Instantiate(errorSpritePrefab, new Vector3(pX - (size+1-ite)*slotWidth*0.6f, pY - (k+1)*slotWidth + (slotWidth/2), 0), Quaternion.identity);
				errorSpritesLines[k].transform.parent = this.transform;
				
				foreach(Number num in lineArrayListNumbers[k]) {
					//Ugly gruik x
					num.transform.position = new Vector3( pX - (size-1-ite)*(num.groupSprite.width+3) - (num.groupSprite.width/2 + 3), pY - (k+1)*slotWidth + (slotWidth/2), -1);
					num.checkIsAGroup();
					ite ++;
					
					// A zero clue starts checked, so checkWin does not wait on it before its line
					// is first compared.
					if (num.getNumber()==0) {
						num.setCheck(true);	
					}
				}
				ite = 0;
			}
			
			for(short k=0; k<numberOfColumns; k++) {
				size = columnArrayListNumbers[k].Count;
				// Column error sprites go above the column's clues, centred on the column.
				errorSpritesColumn[k] = (ErrorSprite)Instantiate(errorSpritePrefab, new Vector3(pX + k*slotWidth + slotWidth/2, pY + (size+1.5f-ite)*slotWidth*0.6f, -50), Quaternion.identity);
				errorSpritesColumn[k].transform.parent = this.transform;	
				foreach(Number num in columnArrayListNumbers[k]) {
					//Ugly gruik 2 :
					num.transform.position = new Vector3(pX + k*slotWidth + slotWidth/2, pY + (size-1-ite)*(num.groupSprite.height+3) + (num.groupSprite.height/2 + 3), -1);
					num.checkIsAGroup();
					ite ++;
					
					if (num.getNumber()==0) {
						num.setCheck(true);	
					}
				}
				ite = 0;
			}
		}
		
		float scaleSize = 1f;
		
		// Known sizes get a fixed zoom: 5x5 gives 1.8, 10x5 gives 1.4 and 10x10 gives 1.05; any
		// other size stays at 1.
		if (numberOfLines==5 && numberOfColumns==5) {
			scaleSize = 1.8f;
		}
		else if (numberOfLines==10 && numberOfColumns==5)
		{
			scaleSize = 1.4f;
		}
		else if (numberOfLines==10 && numberOfColumns==10)
		{
			scaleSize = 1.05f;
		}
		
		transform.localScale = new Vector3(scaleSize, scaleSize, 1);
		// Centres the scaled board horizontally and shifts it vertically by the camera's bottom
		// offset, using getWidth, getHeight and the gradient sprite's height.
		transform.localPosition = new Vector3(-(getWidth()* scaleSize - gradientPrefab.GetComponent<exSprite>().height*scaleSize)/2 , (getHeight() * scaleSize - gradientPrefab.GetComponent<exSprite>().height*scaleSize + Camera.main.GetComponent<TuesdayCamera>().getYBottomDecal() + 50)/2, 1);
		
		game.catAvatar.transform.parent.transform.localPosition = new Vector3(transform.localPosition.x-60, transform.localPosition.y + 80, -10);

        // The painting frame follows the scaled board size plus a fixed margin of 56 by 82 units.
        game.paintingFrame.width   = (getWidth() + 56) * scaleSize;
        game.paintingFrame.height  = (getHeight() + 82) * scaleSize;
	}
	
	/// <summary>
	/// Width in whole 5x5 blocks; a size that is not a multiple of 5 loses its remainder, so 12
	/// columns count as 2 blocks.
	/// </summary>
	public float getWidth() {
		return grid5x5Prefab.width * Mathf.Floor(numberOfColumns/5);
	}
	
	public float getHeight() {
		return grid5x5Prefab.height * Mathf.Floor(numberOfLines/5);
	}
	
	/// <summary>
	/// Needs a level whose XML yields at least one line and one column; otherwise it resets the
	/// continue saves and returns to the menu.
	/// </summary>
	public void loadBoard(int pLevelId) {
		
		clearBoard();
		
		int[] colors = loadFromXml(pLevelId);
		if (numberOfLines <= 0 || numberOfColumns <= 0)
		{
			backToMenuAndClearContinueSave();
		}
		else {
			initBoard(colors);
		}
	}
	
	/// <summary>
	/// Resets all three continue records on PlayerInfo, tears the board down and loads MenuScene.
	/// </summary>
	public void backToMenuAndClearContinueSave() {
		PlayerInfo.Instance.resetContinueLevel();
		PlayerInfo.Instance.resetContinueTuesdaysLevel();
        PlayerInfo.Instance.resetContinueTuesdaySeasonLevel();

		clearBoard();

        Application.LoadLevel("MenuScene");
	}
	
	/// <summary>
	/// Builds an empty board of the given size with no clues. clearBoard has already nulled the
	/// clue lists, so checkThisSlot does nothing on this board.
	/// </summary>
	public void createNew(int pLineNumber, int pColumnNumber) {
		
		clearBoard();
		
		numberOfLines = (short)pLineNumber;
		numberOfColumns = (short)pColumnNumber;
		
		initBoard(null);
	}
	
	/// <summary>
	/// Applies a new palette of numberOfColor colours, at most 4 because of the size of matColors.
	/// Only changed entries re-init their button, buttons past the count are hidden, and slots are
	/// repainted only when some colour actually changed.
	/// </summary>
	public void updateAllColors(int numberOfColor, Color[] pColors) {
		numberOfColorMax = numberOfColor;
		Color newColor;
		bool hasChange = false;
		for (int i=0; i<numberOfColor; i++) {
			newColor = pColors[i];
			if (matColors[i]!=newColor) {
				matColors[i] = newColor;
				btColors[i].init(newColor, i);
				hasChange = true;
			}
		}
		for (int i=numberOfColor; i<4; i++) {
			btColors[i].hide();	
		}
		
		// We have to update all color on slots
		if (hasChange) {
			Slot slot;
			int colorIndex;
			for (short i=0; i<numberOfLines; i++) {
				for (short j=0; j<numberOfColumns; j++) {
					slot = slotBoard[i][j];
					colorIndex = slot.getColorIndex();
					if (colorIndex!=-1)
						slot.toggle(matColors[colorIndex], colorIndex, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys all clue Numbers and slots, hides the four colour buttons and resets the sizes and
	/// clue lists. On the first call numberOfLines is 0, so the loops never touch the still-null
	/// slotBoard.
	/// </summary>
	private void clearBoard() {
		
		for (short i=0; i<numberOfLines; i++) {
			
			if (lineArrayListNumbers != null) {
				
				foreach(Number num in lineArrayListNumbers[i]) {
					Destroy(num.gameObject);
				}
				if (i < lineArrayListNumbers.Length) {
					lineArrayListNumbers[i].Clear();
				}
			}	
			
			for (short j=0; j<numberOfColumns; j++) {
				if (columnArrayListNumbers != null) {
	
					// ugly, I know ^^
					foreach(Number num in columnArrayListNumbers[j]) {
						Destroy(num.gameObject);
					}
					if (i < columnArrayListNumbers.Length) {
						columnArrayListNumbers[i].Clear();	
					}
				}
				
				Destroy(slotBoard[i][j].gameObject);
				slotBoard[i][j] = null;
			}
		}
		
		slotBoard = null;
		
		// Ugly, but it is specials elements that can't be removed
		
		foreach(GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
			if (go.name.Contains("gradient")) {
				Destroy(go);
			}
			else if (go.name.Contains("5x5grid")) {
				Destroy(go);
			}
		}
		
		for (int i=0; i<4; i++) {
			btColors[i].hide();
		}
		
		numberOfLines = 0;
		numberOfColumns = 0;
		lineArrayListNumbers = null;
		columnArrayListNumbers = null;
	}
	
	/// <summary>
	/// Reads the level XML from one of three sources. From it, it fills the palette, colour
	/// buttons, background colour, clue Numbers and the line and column counts. It returns a
	/// 150-entry array of colour indices per slot in row-major order; slots that no &lt;colors&gt;
	/// node lists stay at colour 0.
	/// </summary>
	public int[] loadFromXml(int pLevelId) {
		
		int[] result;
		
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		if (PlayerInfo.Instance.isCurrentLevelIsTuesday) {

            if (PlayerInfo.Instance.isDuringTuesdaySeason())
            {
                // Season levels live under Levels/Season<season>/Tlevel_<week>_<id>, with the week
                // padded to two digits: week 7, level 3 gives Tlevel_07_3.
                string path =  "Levels/Season" + PlayerInfo.Instance.getCurrentSeason() + "/Tlevel_" + (PlayerInfo.Instance.getCurrentSeasonWeek() < 10 ? "0" : string.Empty) + PlayerInfo.Instance.getCurrentSeasonWeek() + "_" + pLevelId;

                var textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
                if (textAsset != null) 
                {
                    doc.LoadXml(textAsset.text);
                }
            }
            else
            {
                // Uses the stored XML at position pLevelId-1 with its first character discarded.
                // If the text contains "Error", the game quits instead of loading.
                var reader = new StringReader(PlayerInfo.Instance.getTuesdayXml(pLevelId-1));
                reader.Read();
                var strInfo =  reader.ReadToEnd();
                if (strInfo != null && strInfo.Contains("Error"))
                {
                    game.quitGame();
                }
                else
                {
                    doc.LoadXml(strInfo);
                }
		    }
		}
		else {
			TextAsset textAsset = (TextAsset)Resources.Load("Levels/level_" + pLevelId, typeof(TextAsset));
			if (textAsset != null) 
            {
				doc.LoadXml(textAsset.text);
			}
		}
		
		// If no XML was loaded, the queries below find nothing, so both counts end at 0 and
		// loadBoard sends the player back to the menu.
		int line = 0;
		int colorIndex = 0;
		if (doc!=null) {
			
			// Channels default to white. A later node that omits a channel keeps the previous
			// node's value, because these variables are not reset per node.
			float r = 1f;
			float g = 1f;
			float b = 1f;
			XmlNode bgColor = doc.SelectSingleNode("//backgroundColor");
			if (bgColor!=null) {
				foreach(XmlNode attr in bgColor.Attributes) {
					if (attr.Name == "r") {
						r = float.Parse(attr.Value, CultureInfo.InvariantCulture);
					} else if (attr.Name == "g") {
						g = float.Parse(attr.Value, CultureInfo.InvariantCulture);
					} else if (attr.Name == "b") {
						b = float.Parse(attr.Value, CultureInfo.InvariantCulture);
					}
				}
			}
			Camera.main.backgroundColor = new Color(r, g, b);
			
			// colors
			XmlNodeList colors = doc.SelectNodes("//colors");
			
			// Slot ids in the colour lists must be below 150.
			result = new int[150];
			
			numberOfColorMax = colors.Count;
			
			// The n-th <colors> node defines colour index n: its r, g and b attributes set
			// matColors and button n, and its text lists the slot ids that get that colour. At
			// most four nodes fit matColors and the buttons.
			foreach(XmlNode color in colors) {
				foreach(XmlNode attr in color.Attributes) {
					if (attr.Name == "r") {
						r = float.Parse(attr.Value, CultureInfo.InvariantCulture);
					} else if (attr.Name == "g") {
						g = float.Parse(attr.Value, CultureInfo.InvariantCulture);
					} else if (attr.Name == "b") {
						b = float.Parse(attr.Value, CultureInfo.InvariantCulture);
					}
				}
				
				Color newColor = new Color(r, g, b);
				matColors[line] = newColor;
				btColors[line].init(newColor, line);
				
				while(color.InnerText!=string.Empty) {
						
					int virgule = color.InnerText.IndexOf(",");
					if (virgule>=0) {
						int id  = int.Parse(color.InnerText.Substring(0, virgule));
						color.InnerText = color.InnerText.Substring(virgule+1);
						result[id] = line;
					}
					else {
						int id  = int.Parse(color.InnerText);
						color.InnerText = string.Empty;
						result[id] = line;
					}
					
				}
				
				line++;
			}
			
			// For 2 or 3 colours, repacks the buttons onto the right-hand stored positions, parks
			// unused ones off-screen at -1000, and switches the bar sprite to match. Every button
			// takes button 0's y and z.
			if (line == 2) {
				btColors[0].transform.position = new Vector3(btPositions[2].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[1].transform.position = new Vector3(btPositions[3].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[2].transform.position = new Vector3(-1000, -1000, -10);
				btColors[3].transform.position = new Vector3(-1000, -1000, -10);
				
				exSprite exSpriteBar = btColors[0].transform.parent.GetComponent<exSprite>();
				exSpriteBar.SetSprite(exSpriteBar.atlas, exSpriteBar.atlas.GetIndexByName("bgButtonIngame2Colors"));
				
			} else if (line == 3) {
				btColors[0].transform.position = new Vector3(btPositions[1].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[1].transform.position = new Vector3(btPositions[2].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[2].transform.position = new Vector3(btPositions[3].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				
				btColors[2].transform.setDisplay(true);
				btColors[3].transform.position = new Vector3(-1000, -1000, -10);
				
				exSprite exSpriteBar = btColors[0].transform.parent.GetComponent<exSprite>();
				exSpriteBar.SetSprite(exSpriteBar.atlas, exSpriteBar.atlas.GetIndexByName("bgButtonIngame3Colors"));
				
			} else if (line == 4) {
				btColors[0].transform.position = new Vector3(btPositions[0].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[1].transform.position = new Vector3(btPositions[1].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[2].transform.position = new Vector3(btPositions[2].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				btColors[3].transform.position = new Vector3(btPositions[3].x, btColors[0].transform.position.y, btColors[0].transform.position.z);
				
				btColors[2].transform.setDisplay(true);
				btColors[3].transform.setDisplay(true);
				
				exSprite exSpriteBar = btColors[0].transform.parent.GetComponent<exSprite>();
				exSpriteBar.SetSprite(exSpriteBar.atlas, exSpriteBar.atlas.GetIndexByName("bgButtonIngame"));
			}
			
			line = 0;
			
			// lines
			XmlNodeList rowObj = doc.SelectNodes("//line");
			// The number of <line> nodes sets numberOfLines; each node's text is a comma-separated
			// clue list.
			numberOfLines = (short)rowObj.Count;
			
			lineArrayListNumbers = new List<Number>[numberOfLines];
			
			foreach(XmlNode row in rowObj) {
				lineArrayListNumbers[line] = new List<Number>();
				colorIndex=0;
				// Each comma-separated entry becomes one Number, and colorIndex gives it the colour at
				// the same position. This is why entry k of a list belongs to colour k.
				while(row.InnerText!=string.Empty) {
						
					int virgule = row.InnerText.IndexOf(",");
					
					// Numbers start at a temporary position; initBoard later moves them next to
					// the board.
					Number number = Instantiate(numbersPrefab, new Vector3(line*100, 200, -1), Quaternion.identity) as Number;
					
					if (virgule>=0) {
						number.setText(row.InnerText.Substring(0, virgule));
						row.InnerText = row.InnerText.Substring(virgule+1);
					}
					else {
						number.setText(row.InnerText);
						row.InnerText = string.Empty;
					}
					
					number.setColor(matColors[colorIndex]);
					
					lineArrayListNumbers[line].Add(number);
					
					colorIndex++;
					
					number.transform.parent = this.transform;
				}
				
				line ++;
			}
			
			// columns
			XmlNodeList colObj = doc.SelectNodes("//column");
			// Here line counts columns; the same parsing builds one clue list per <column> node.
			numberOfColumns  = (short)colObj.Count;
			
			columnArrayListNumbers = new List<Number>[numberOfColumns];
		
			line = 0;
			foreach(XmlNode col in colObj) {
				columnArrayListNumbers[line] = new List<Number>();
				colorIndex=0;
				while(col.InnerText!=string.Empty) {
						
					int virgule = col.InnerText.IndexOf(",");
						
					Number number = Instantiate(numbersPrefab, new Vector3(line*100, 200, -1), Quaternion.identity) as Number;
					
					if (virgule>=0) {
						number.setText(col.InnerText.Substring(0, virgule));
						col.InnerText = col.InnerText.Substring(virgule+1);
					}
					else {
						number.setText(col.InnerText);
						col.InnerText = string.Empty;
					}
					
					number.setColor(matColors[colorIndex]);
					
					number.transform.parent = this.transform;
					columnArrayListNumbers[line].Add(number);
					
					colorIndex++;
				}
				
				line ++;
			}
			return result;
		}
		
		Debug.Log("Le niveau " + pLevelId + " n'existe pas en xml");
		return null;
	}

    /// <summary>
    /// Rolls back to the last saveBoard(true) snapshot. It repaints the slots if a colour snapshot
    /// exists, resets slot sizes, and restores each error sprite and each clue's checked flag. The
    /// saved error arrays must exist, so saveBoard(true) has to run first.
    /// </summary>
    public void cancelHypothese(){

        if (slotColorSaved != null)
        {
            loadBoard(slotColorSaved);
        }

        reinitAllSlotsSize(false);
        
		for (short i=0; i<numberOfLines; i++) {
			
			if (errorLinesSave[i])
				errorSpritesLines[i].display();
			else
				errorSpritesLines[i].hide();
			
			foreach (Number num in lineArrayListNumbers[i]) {
				// Flags are taken from the front of the saved list, so they line up with the
				// Numbers in the order saveBoard stored them; the list empties as it goes.
				num.setCheck(lineArrayListNumbersSave[i][0]);
				lineArrayListNumbersSave[i].RemoveAt(0);
			}
		}
		for (short i=0; i<numberOfColumns; i++) {
			
			if (errorColumnSave[i])
				errorSpritesColumn[i].display();
			else
				errorSpritesColumn[i].hide();
			
			foreach (Number num in columnArrayListNumbers[i]) { 
				num.setCheck(columnArrayListNumbersSave[i][0]);
				columnArrayListNumbersSave[i].RemoveAt(0);	
			}
		}
	}
	
	public void reinitAllSlotsSize(bool pCheckSlot) {
		Slot slot;
		for (short line=0; line<numberOfLines; line++) {
            if (pCheckSlot) {
                checkThisSlot(slotBoard[line][0]);
            }

			for (short column=0; column<numberOfColumns; column++) {
				slot = slotBoard[line][column];

                if (line == 1 && pCheckSlot)
                {
                    checkThisSlot(slot);
                }

				slot.reinitToDefaultSize();
			}
		}
	}
	
	/// <summary>
	/// Keeps the current colours and drops the colour snapshot, so a later cancelHypothese no
	/// longer repaints the slots.
	/// </summary>
	public void acceptHypothese() {
		reinitAllSlotsSize(false);
		slotColorSaved = null;
	}
	
	/// <summary>
	/// Only a true pHypotheseMode takes a snapshot; false does nothing.
	/// </summary>
	public void saveBoard(bool pHypotheseMode) {
		if (pHypotheseMode) {
			slotColorSaved = new int[numberOfLines*numberOfColumns];
			for (short i=0; i<numberOfLines; i++) {
				for (short j=0; j<numberOfColumns; j++) {
					slotColorSaved[j+i*numberOfColumns] = slotBoard[i][j].getColorIndex();	
				}
			}
			
			errorLinesSave = new bool[numberOfLines];
			errorColumnSave = new bool[numberOfColumns];
			
			lineArrayListNumbersSave = new List<bool>[numberOfLines];
			columnArrayListNumbersSave = new List<bool>[numberOfColumns];
			
			for (short i=0; i<numberOfLines; i++) {
				errorLinesSave[i] = errorSpritesLines[i].isDisplayed();
				lineArrayListNumbersSave[i] = new List<bool>();
				foreach (Number num in lineArrayListNumbers[i]) {
					lineArrayListNumbersSave[i].Add(num.isChecked());	
				}
			}
			for (short i=0; i<numberOfColumns; i++) {
				errorColumnSave[i] = errorSpritesColumn[i].isDisplayed();
				columnArrayListNumbersSave[i] = new List<bool>();
				foreach (Number num in columnArrayListNumbers[i]) {
					columnArrayListNumbersSave[i].Add(num.isChecked());	
				}
			}
		}
	}
	
	/// <summary>
	/// Repaints every slot from slotColorSaved: an index of 0 or more toggles that colour on, and
	/// -1 deletes the slot's colour. slotColorSaved must be set before this runs.
	/// </summary>
	public void loadBoard(int[] pSlotsColors) {
		int colorId = -1;
		for (short i=0; i<numberOfLines; i++) {
			for (short j=0; j<numberOfColumns; j++) {
				colorId = slotColorSaved[j+i*numberOfColumns];
				if (colorId >= 0) {
					slotBoard[i][j].toggle(matColors[colorId], colorId, false);
				}
				else {
					slotBoard[i][j].delete();
				}
			}
		}
	}
	
	/// <summary>
	/// Calls delete on every slot of the board.
	/// </summary>
	public void clearAll() {
		for (short i=0; i<numberOfLines; i++) {
			for (short j=0; j<numberOfColumns; j++) {
				slotBoard[i][j].delete();
			}
		}
	}
	
	/// <summary>
	/// Only empty slots (colour index -1) take the given colour; filled slots are left as they are.
	/// </summary>
	public void fillAllEmptySlotsToColor(Color pColor, int pColorIndex) {
		Slot slot;
		for (short i=0; i<numberOfLines; i++) {
			for (short j=0; j<numberOfColumns; j++) {
				slot = slotBoard[i][j];
				if (slot.getColorIndex()==-1) {
					slot.toggle(pColor, pColorIndex, false);	
				}
			}
		}
	}
	
	/// <summary>
	/// Repaints only the slots already on pColorIndex, for example after that palette entry
	/// changed.
	/// </summary>
	public void changeAllSlotsToColor(Color pColor, int pColorIndex) {
		Slot slot;
		for (short i=0; i<numberOfLines; i++) {
			for (short j=0; j<numberOfColumns; j++) {
				slot = slotBoard[i][j];
				if (slot.getColorIndex()==pColorIndex) {
					slot.toggle(pColor, pColorIndex, false);	
				}
			}
		}
	}

    /// <summary>
    /// Checks each line through its first slot and each remaining column through its top slot;
    /// column 0 is already covered by the first loop.
    /// </summary>
    public void checkNumbersAndErrors()
    {
        for (short i = 0; i < numberOfLines; i++)
        {
            checkThisSlot(slotBoard[i][0]);
        }
        for (short i = 1; i < numberOfColumns; i++)
        {
            checkThisSlot(slotBoard[0][i]);
        }
    }

    public int getColorMax()
    {
		return numberOfColorMax;	
	}
	
	/// <summary>
	/// For every slot, counts the up-to-four neighbours whose colour index differs, so each
	/// differing adjacent pair adds 2. Example: a one-line board [0,1] scores 2 and [0,0] scores 0.
	/// Empty slots (-1) count as a colour of their own.
	/// </summary>
	public int getNote() {
		int note = 0;
		
		Slot slot;
		
		for (short i=0; i<numberOfLines; i++) {
			for (short j=0; j<numberOfColumns; j++) {
				
				slot = slotBoard[i][j];
				
				if (j>0) {
					if (slotBoard[i][j-1].getColorIndex()!=slot.getColorIndex()) 
						note ++;
				}
				if (j+1<numberOfColumns) {
					if (slotBoard[i][j+1].getColorIndex()!=slot.getColorIndex())
						note ++;
				}
				if (i>0) {
					if (slotBoard[i-1][j].getColorIndex()!=slot.getColorIndex())
						note ++;
				}
				if (i+1<numberOfLines) {
					if (slotBoard[i+1][j].getColorIndex()!=slot.getColorIndex())
						note ++;	
				}
			}
		}
		
		return note;
	}
	
	/// <summary>
	/// Writes the row-major colour indices, each followed by a comma, such as "0,1,-1," for three
	/// slots.
	/// </summary>
	public string getSlotsInStrings() {
		Slot slot;
		string result = string.Empty;
		for (short i=0; i<numberOfLines; i++) {
			for (short j=0; j<numberOfColumns; j++) {
				slot = slotBoard[i][j];
				result += slot.getColorIndex() + ",";
			}
		}
		return result;
	}
	
	/// <summary>
	/// Reads back the format of getSlotsInStrings: the k-th entry goes to slot k in row-major
	/// order. An index outside matColors, such as -1, leaves the slot untouched but still advances
	/// the position. Text after the last comma is dropped; with the trailing comma
	/// getSlotsInStrings writes, that text is empty.
	/// </summary>
	public void fillSlotsWithString(string pStringSlots) {
		
		string stringSlots = pStringSlots;
		
		int virgule;
		
		int index = 0;
		
		while(stringSlots!=string.Empty) {
			virgule = stringSlots.IndexOf(",");
			if (virgule>=0) {
				int colorIndex = int.Parse(stringSlots.Substring(0, virgule));
				if (colorIndex>=0 && colorIndex<matColors.Length)
					getSlotFromIndex(index).toggle(matColors[colorIndex], colorIndex, false);
				stringSlots = stringSlots.Substring(virgule+1);
			}
			else {
				stringSlots = string.Empty;
			}

			index ++;
		}
		
	}
	
	/// <summary>
	/// Sets every slot in pSlot's line and column to its getCorrectColorIndex colour and checks
	/// each one. pSlot itself is handled once, in the column pass.
	/// </summary>
	public void useMagicPencil(Slot pSlot, bool pIsInHypotheseMode) {
		
		Slot tmpSlot;
		
		for (short i=0; i<numberOfLines; i++) {
			tmpSlot = slotBoard[i][pSlot.getColumn()];
			
			if (!tmpSlot.isFull())
			{
				// Slots that are not full animate in with a 0.1 s delay per slot of distance, so a
				// slot three away starts after 0.3 s.
				iTween.ScaleFrom(tmpSlot.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "delay", Mathf.Abs(i - pSlot.getLine())/10f));
				iTween.PunchRotation(tmpSlot.gameObject, iTween.Hash("y", 360, "time", 1, "delay", Mathf.Abs(i - pSlot.getLine())/10f));
			}
			
			tmpSlot.toggle(matColors[tmpSlot.getCorrectColorIndex()], tmpSlot.getCorrectColorIndex(), pIsInHypotheseMode);
			
			checkThisSlot(tmpSlot);
		}
		for (short j=0; j<numberOfColumns; j++) {
			if (j!=pSlot.getColumn()) {
				tmpSlot = slotBoard[pSlot.getLine()][j];

				if (!tmpSlot.isFull())
				{
				iTween.ScaleFrom(tmpSlot.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "delay", Mathf.Abs(j - pSlot.getColumn())/10f));
					iTween.PunchRotation(tmpSlot.gameObject, iTween.Hash("y", 360, "time", 1, "delay", Mathf.Abs(j - pSlot.getColumn())/10f));
				}
				tmpSlot.toggle(matColors[tmpSlot.getCorrectColorIndex()], tmpSlot.getCorrectColorIndex(), pIsInHypotheseMode);
				
				checkThisSlot(tmpSlot);
			}
		}
		
	}
	
}

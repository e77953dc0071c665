using UnityEngine;

/**
 * Class Slot
 * 
 * this class reprensent a slot in the game (a particular area in the picture wich should contain something)
 **/
public class Slot : MonoBehaviour {

	public exSprite sprite;
	public enum States
	{
		Empty,
		Full,
		Crossed,
		Colored
	}

	private Slot.States currentState;
	private int currentColorIndex = -1;
	private int correctColorIndex = -1;
	private short line;
	private short column;
	private bool isFirstHypothese;

	/**
	 * Method init
	 * 
	 * @param : short pLine <b>the y coordinate of the slot</b>
	 * 			short pColumn <b>the x coordinate of the slot</b>
	 * 
	 * Initialize a slot with given parameters
	 **/
	public void init(short pLine, short pColumn, int pCorrectColor) {
		line = pLine;
		column = pColumn;

		// Depth alternates with line parity and is pushed back by 2 on odd columns, e.g. line 1,
		// column 3 gives -3, so neighbouring squares stack in a fixed order.
		sprite.transform.position = new Vector3(sprite.transform.position.x, sprite.transform.position.y, pColumn % 2 == 0 ? -pLine % 2 : (-pLine % 2) - 2);

		sprite.renderer.enabled = false;
		correctColorIndex = pCorrectColor;
	}

	/**
	 * Method changeToColored
	 *
	 * @param : Color pNewColor <b> the new color for the slot</b>
	 * @param : bool pHypothese <b>if the toggled color is a supposition</b>
	 * 
	 * Change the current color with the given parameters
	 **/
	public void changeToColored(Color pNewColor, bool pHypothese) {
		currentState = States.Colored;

		exAtlas atlas = sprite.atlas;
		sprite.SetSprite(atlas, atlas.GetIndexByName("squareColor"), false);
		sprite.color = pNewColor;
		sprite.renderer.enabled = true;
		if (pHypothese) {
			// Guesses are drawn at 60% size to tell them apart from firm fills.
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0.6f, "y", 0.6f, "time", 0.5f));
		}
	}
	
	/**
	 * Method reinitToDefaultSize
	 *
	 * Reinit an hypothese slots size to entered default value
	 **/
	public void reinitToDefaultSize() {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f));
		if (isFirstHypothese) {
			isFirstHypothese = false;
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.7f, "easeType", "easeInBack", "onComplete", "reinitFirstHypothese", "onCompleteTarget", gameObject));
			iTween.RotateTo(gameObject, iTween.Hash("z", 720f, "y", 0f, "time", 0.5f));
		}
	}
	

	/// <summary>
	/// Called by iTween when the animation completes, so the name must match the onComplete string.
	/// </summary>
	public void reinitFirstHypothese() {
		if (currentColorIndex == -1) {
			// The guess was never coloured, so the square is cleared before its sprite is reset.
			delete ();
		}
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("squareColor"), false);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f));
	}

	/// <summary>
	/// Marks the square where a guess sequence started with the supposition tag sprite.
	/// </summary>
	public void setFirstHypothese() {
		isFirstHypothese = true;
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("suppositionTag"), false);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f));
	}

	public bool getFirstHypothese() {
		return isFirstHypothese;
	}

	/**
	 * Method isFull
	 * 
	 * @return bool <b>if the slot content somehthing (full or colored)</b>
	 *
	 * Cheking if the slot is full or not
	 **/
	public bool isFull() {
		return (currentState == States.Full) || (currentState == States.Colored);
	}

	public int getCorrectColorIndex() {
		return correctColorIndex;
	}

	/**
	 * Method toggle
	 *
	 * @param : Color pColor <b>the new current color</b>
	 * @param : int pColorIndex <b>the new current color index</b>
	 * 
	 * Call changeToColored with the given parameters then change the current color index
	 **/
	public void toggle(Color pColor, int pColorIndex, bool pIsHypothese) {
		changeToColored(pColor, pIsHypothese);
		// The index is updated after the sprite, so getColorIndex matches what is drawn.
		currentColorIndex = pColorIndex;
	}

	/**
	 * Method delete
	 *
	 * reset the current color index and hide the sprite unless the slot is the first hypothese
	 **/
	public void delete() {
		currentColorIndex = -1;
		if (!isFirstHypothese) {
			sprite.renderer.enabled = false;
		}
	}

	/**
	 * Method getColorIndex
	 * 
	 * @return int <b>return the current color index</b>
	 **/
	public int getColorIndex() {
		return currentColorIndex;
	}

	/**
	 * Method getState
	 *
	 * @return Slot.States <b>the current state</b>
	 * 
	 * return the current state
	 **/
	public States getState() {
		return currentState;
	}

	/**
	 * Method getSpriteWidth
	 *
	 * @return float
	 * 
	 * Return the width of the sprite wich is containing object
	 **/
	public float getSpriteWidth() {
		return sprite.width;
	}

	/**
	 * Method getLine
	 *
	 * @return short <b>the y coordinate of the slot</b>
	 **/
	public short getLine() {
		return line;
	}

	/**
	 * Method getColumn
	 *
	 * @return short <b>the x coordinate of the slot</b>
	 **/
	public short getColumn() {
		return column;
	}

	/**
	 * Method getColor
	 *
	 * @return Color <b>the current color of the slot</b>
	 **/
	public Color getColor() {
		return sprite.color;
	}
}

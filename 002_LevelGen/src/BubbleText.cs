/*
 * Shows a speech bubble that pages through one or more strings, sizing its border to the wrapped
 * text and popping in with an elastic scale. With a positive duration the close button is hidden
 * and a coroutine advances the pages on a timer. Otherwise the player clicks the close button,
 * detected by a raycast in Update, to advance a page or, on the last page, to close. Closing
 * shrinks and destroys the bubble.
 */
using UnityEngine;
using System.Collections;

public class BubbleText : MonoBehaviour {

	public exSpriteFont textInBubble;
	public exSprite btClose;

	public exSpriteBorder border;

	private string[] pendingText;
	private int pendingTextIndex;
	private int maxLength = 500;
	private int characLenght = 15;

	// Use this for initialization
	void Start () {
		
	}
	
	public void init (string pString, float pDuration) {

		init (new string[]{pString}, pDuration);
	}

	public void init (string[] pString, float pDuration) {
		
		pendingTextIndex = 0;
		pendingText = pString;
		textInBubble.text = TextUtilsTQ.formatString(pString[0], maxLength, characLenght);
		
		int lines = TextUtilsTQ.countLines (textInBubble.text);
		
		// Only single-line text resizes the width, at 15 units per character plus 70: a wrapped
		// "Hello world " (12 characters with its trailing space) gives 250. Multi-line text keeps
		// the existing width.
		if (lines == 1)
			border.width = textInBubble.text.Length * 15 + 70;
		border.height = 40 + lines * textInBubble.fontInfo.lineHeight;
		
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0.2f, "easetype", "easeOutElastic"));
		
		if(pDuration > 0f)
		{
			btClose.renderer.enabled = false;
			StartCoroutine(closeTimedBubble(pDuration));
		}
		else
		{
			// The close button sits at the border's right edge and keeps punching sideways in a
			// loop.
			btClose.transform.localPosition = new Vector3(border.width - 10f, 40, -1f);
			iTween.ScaleFrom(btClose.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 1f, "easetype", "easeOutElastic"));
			iTween.PunchPosition(btClose.gameObject, iTween.Hash("x", 50f, "time", 0.5f, "delay", 1f, "loopType", "loop"));
		}
		
	}

	// Each page is shown for pDuration, then the last one shrinks. The first page gets an extra
	// second for the opening scale animation, which takes 0.2 s delay plus 0.5 s.
	IEnumerator closeTimedBubble(float pDuration)
	{
		float delay = pDuration + 1f;
		while(pendingTextIndex < pendingText.Length - 1)
		{
			yield return new WaitForSeconds(delay);
			closeBubble(0f);
			delay = pDuration;
		}
		// On the last page the remaining display time becomes the shrink delay instead of a wait.
		// With three pages and a 2 s duration, this waits 3 s, then 2 s, then shrinks after 2 s
		// more.
		closeBubble(delay);
	}

	void closeBubble(float pDuration)
	{
		if(pendingTextIndex == pendingText.Length - 1)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "delay", pDuration));
			// A visible button marks click mode, so timed bubbles skip the Game resume and the HUD
			// avatar reset.
			if(btClose.renderer.enabled)
			{
				GameObject game = GameObject.Find("Game");
				if(game != null)
				{
					game.GetComponent<Game>().resume();
				}
				else
				{
					GameObject hud =GameObject.Find("HUD");
					if(hud != null)
					{
						hud.GetComponent<HUDMenu>().topHeader.catavatar.reinitPosition();
					}
				}
			}
			// Destroy waits 0.5 s past the shrink delay so that the 0.4 s shrink can finish.
			Destroy(gameObject, pDuration + 0.5f);
			// No more clicks: the bubble is closing.
			enabled = false;
		}
		else
		{
			pendingTextIndex += 1;
			textInBubble.text = TextUtilsTQ.formatString(pendingText[pendingTextIndex], maxLength, characLenght);
			
			int lines = TextUtilsTQ.countLines (textInBubble.text);
			
			if (lines == 1)
				border.width = textInBubble.text.Length * 15 + 70;
			border.height = 40 + lines * textInBubble.fontInfo.lineHeight;
			btClose.transform.localPosition = new Vector3(border.width - 10f, 40, -1f);

			iTween.ScaleFrom(btClose.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 1f, "easetype", "easeOutElastic"));
		}
	}

	// Update is called once per frame
	void Update () {
	if (Input.GetButtonUp ("Fire1")) {

						RaycastHit hit;
						Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
						if (Physics.Raycast (ray, out hit, 100.0f)) {
								if (hit.transform.name == btClose.name) {

										closeBubble(0.2f);
								}
						}
				}
	}
}

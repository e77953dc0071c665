/*
 * Drives the header that shows the sardine and magic brush counts, stars earned and paintings
 * completed, reading every figure from PlayerInfo. Its renderers start hidden and are switched on
 * recursively by display(). addSardine shows a temporary "added" counter, which Update hides again
 * once it falls back to zero.
 */
using UnityEngine;
using System.Collections;

public class TopHeader : MonoBehaviour {
	public exSpriteFont title;
	public exSpriteFont subtitle;
	public exSpriteFont stars;
	public exSpriteFont painting;

	public IncrementalText sardines;
	public IncrementalText sardinesAdded;

	public IncrementalText magicBrush;

	public CatAvatar catavatar;
	// Use this for initialization
	void Start () 
	{
		hide ();

		sardinesAdded.transform.renderer.enabled = false;

		this.sardinesAdded.displayPlus = true;

		this.sardines.setTextDirect(PlayerInfo.Instance.getSardines());
	}
	
	// Update is called once per frame
	void Update () {
		// This runs every frame, so by the next frame it overrides any direct enabling or
		// disabling of the sardinesAdded renderer made elsewhere.
		if (this.sardinesAdded.isSuperiorToZero()) {
			sardinesAdded.transform.renderer.enabled = true;
		} else {
			sardinesAdded.transform.renderer.enabled = false;
		}
	}

	public void changeColor(Color pColor)
	{
	}

	public void setTexts(string pTitle, string pSubTitle, string pStarsTxt, string pPaintingTxt)
	{
		title.text = pTitle;
		subtitle.text = pSubTitle;
		stars.text = pStarsTxt;
			painting.text = pPaintingTxt;
	}
	public void setTexts(string pTitle, string pSubTitle)
	{
		title.text = pTitle;
		subtitle.text = pSubTitle;
	}

	public void hide()
	{
		display(transform,false);
	}

	/// <summary>
	/// Walks the hierarchy depth first, setting the renderer of the node and of every descendant.
	/// Each of them must carry a renderer, because enabled is set without a check.
	/// </summary>
	public void display(Transform pTransform, bool pDisplay)
	{
		pTransform.renderer.enabled = pDisplay;
	
		foreach (Transform child in pTransform) 
		{
			child.renderer.enabled = pDisplay;
			if (child.childCount > 0)
			{
				display(child,pDisplay);
			}
		}
	}

	public void updateTexts()
	{
		this.sardines.setTextDirect(PlayerInfo.Instance.getSardines());
		this.magicBrush.setTextDirect(PlayerInfo.Instance.getMagicPaintBrushNumber()); 
		// The totals come from Constants; for example, 400 levels times 3 stars gives a
		// denominator of 1200.
		stars.text = PlayerInfo.Instance.getNumberOfStars().ToString() + "/" +  (Constants.NUMBER_OF_LEVELS*Constants.NUMBER_OF_STARS_PER_LEVEL).ToString();
		painting.text = PlayerInfo.Instance.getNumberOfLevels().ToString() + "/" +  Constants.NUMBER_OF_LEVELS.ToString();
	}
	public void display()
	{
		this.magicBrush.setTextDirect(PlayerInfo.Instance.getMagicPaintBrushNumber()); 
		stars.text = PlayerInfo.Instance.getNumberOfStars().ToString() + "/" +  (Constants.NUMBER_OF_LEVELS*Constants.NUMBER_OF_STARS_PER_LEVEL).ToString();
		painting.text = PlayerInfo.Instance.getNumberOfLevels().ToString() + "/" +  Constants.NUMBER_OF_LEVELS.ToString();
		
		// Showing the whole hierarchy also turns the added counter on, so it is hidden again on
		// the next line.
		display(transform,true);
		sardinesAdded.transform.renderer.enabled = false;
	}

	/// <summary>
	/// The amount is stored in PlayerInfo straight away, but the main counter only catches up two
	/// seconds later in waitAndIncreaseSardine. Until then the added counter shows the amount with
	/// a plus sign.
	/// </summary>
	public void addSardine(int pSardineToAdd)
	{
		PlayerInfo.Instance.addSardines(pSardineToAdd);
		this.magicBrush.setTextDirect(PlayerInfo.Instance.getMagicPaintBrushNumber()); 

		this.sardinesAdded.setTextDirect(pSardineToAdd);
		iTween.PunchScale(this.sardinesAdded.gameObject, new Vector3(-1,-1,0), 0.5f);
		this.sardinesAdded.transform.renderer.enabled = true;
		StartCoroutine(waitAndIncreaseSardine(pSardineToAdd));
		// The cloud save is skipped when nothing was added or when the resulting total is zero.
		if (pSardineToAdd != 0 && PlayerInfo.Instance.getSardines() != 0)
		{
			PlayerInfo.Instance.saveInTheCloud();
		}
	}

	private IEnumerator waitAndIncreaseSardine(int pSardineToAdd)
	{
		yield return new WaitForSeconds(2);
		this.sardines.setText(PlayerInfo.Instance.getSardines());
		// Resetting the added counter to zero lets Update hide it on a later frame.
		sardinesAdded.setText(0);
	}
}

/*
 * A level tile whose levelParts are hidden on Awake. init sets the id and sprite, and display
 * shows each part whose finish flag is false.
 */
using UnityEngine;

public class ButtonTuesdaySeasonLevel : MonoBehaviour
{
		
	public int idLevel;
	public Transform[] levelParts;
		
	private void Awake ()
	{
		for (int i = 0, l = levelParts.Length; i < l; i++) {
			levelParts [i].gameObject.SetActive (false);
		}
	}
		
	public void init (int pId, Sprite pSprite)
	{
		idLevel = pId;
		GetComponent<SpriteRenderer> ().sprite = pSprite;
	}
		
	public void init (int pId, Sprite pSprite, bool[] pFinish)
	{
		init (pId, pSprite);
		display (pFinish);
	}
		
	public void display (bool[] pLevelsFinish)
	{
		for (int i = 0, l = levelParts.Length; i < l; i++) {
			// pLevelsFinish needs at least as many entries as levelParts, in the same order.
			levelParts [i].gameObject.SetActive (!pLevelsFinish [i]);
		}
	}

}

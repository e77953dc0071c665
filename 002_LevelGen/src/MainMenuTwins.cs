/*
 * Plays the intro of the two play-button texts in one of two ways, chosen by the static menuAnim,
 * which persists across scene loads. ChangeAnimation flips the mode and replays it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class MainMenuTwins : MonoBehaviour {
	
	public Transform topObj;
	public RectTransform midObj,botObj,playString;
	public Text playTxt1,playTxt2;
	public static int menuAnim=0;

	void AnimatePlayButton(){
		float time = .3f;
		if(menuAnim==0){
			// From() tweens from the given value back to the current one, so each text grows from
			// zero height over 0.6 s.
			playTxt1.rectTransform.DOScale( new Vector3(playTxt1.rectTransform.localScale.x, 0f, playTxt1.rectTransform.localScale.z), 2f*time).SetEase(Ease.InSine)
				.From();
			playTxt2.rectTransform.DOScale( new Vector3(playTxt2.rectTransform.localScale.x, 0f, playTxt2.rectTransform.localScale.z), 2f*time).SetEase(Ease.InSine).From();
		}
		else{
			// Tweening the string from empty reveals the current text over 0.48 s.
			DOTween.To(()=>playTxt1.text, x=>playTxt1.text=x, string.Empty,time*1.6f).SetEase(Ease.InSine).From();
			DOTween.To(()=>playTxt2.text, x=>playTxt2.text=x, string.Empty,time*1.6f).SetEase(Ease.InSine).From();
		}
	}

	public void ChangeAnimation(){
		menuAnim = menuAnim==1 ? 0 :1; 
		AnimatePlayButton();
	}
}

/*
 * End-of-run screen that shows the score and best score from DataManager and animates out on Home
 * or Replay. GoHome starts loading MainMenu with activation held, and the scene switches only once
 * the fade finishes; Replay plays the same exit without loading anything here.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndGameMenuTwins : MonoBehaviour {

	public Text m_scoreText,m_bestScoreText;
	public RectTransform topObj,botObj;
	CanvasGroup group;
	AsyncOperation menuLoad;

	public void GoHome(){
		menuLoad = Application.LoadLevelAsync("MainMenu");
		menuLoad.allowSceneActivation = false;
		AnimateOut (true);
	}

	public void Replay(){
		AnimateOut (false);
	}

	/// <summary>
	/// Input is cut first so a second tap cannot start another exit. The top slides up 150 and the
	/// bottom down 150 over 0.3 s while the canvas group fades.
	/// </summary>
	void AnimateOut(bool loadMenu){
		group.interactable = false;
		float time = .3f;
		topObj.DOAnchorPos(topObj.anchoredPosition + Vector2.up * 150f, time).SetEase (Ease.InSine);
		botObj.DOAnchorPos(botObj.anchoredPosition + Vector2.up * -150f, time).SetEase (Ease.InSine);

		if (loadMenu) {
			group.DOFade (0f, time).SetEase (Ease.InOutSine).OnComplete (() => {
				menuLoad.allowSceneActivation = true;
			});
		} else {
			group.DOFade(0f,time).SetEase(Ease.InOutSine);
		}
	}

	void Awake () {
		// Fetched in Awake so it is ready before Start and any button press.
		group = transform.root.GetComponent<CanvasGroup>();
	}

	// Use this for initialization
	void Start () {
		m_scoreText.text = DataManager.m_score.ToString();
		m_bestScoreText.text = DataManager.m_bestScore.ToString();
		// A tie also counts. The best-score panel then pulses to 1.2x in 1000 one-second yoyo
		// loops.
		if (DataManager.m_score >= DataManager.m_bestScore) {
			m_bestScoreText.rectTransform.parent.DOScale(Vector3.one * 1.2f,1f).SetEase(Ease.InOutQuad).SetLoops (1000,LoopType.Yoyo);
		}
	}
	
}

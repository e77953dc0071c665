using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// The tutorial hints and the end-of-run animation of SceneScript.
/// </summary>
public partial class SceneScript {

	/// <summary>
	/// 0: a run starts (tap hints on both sides); 1: twins made (the twins hint); 2: the hint that
	/// each half of the screen moves one twin, for the first twins of the run only; 3: a twin is lost.
	/// </summary>
	void AnimateTuto(int step) {
		switch (step) {
			case 0:
				tutoTwins.gameObject.SetActive(false);
				AnimateTextColor(tutoLeft);
				AnimateTextColor(tutoRight);
				break;
			case 1:
				tutoTwins.DOKill();
				AnimateTextColor(tutoTwins);
				break;
			case 2:
				if (!animatedTapTap) {
					animatedTapTap = true;
					tutoLeft.DOKill();
					tutoRight.DOKill();
					AnimateTextColor(tutoLeft);
					AnimateTextColor(tutoRight);
				}
				break;
			case 3:
				tutoTwins.DOKill();
				tutoTwins.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Hides the spikes and coins that the view has left behind. Floor pieces stay: a joined
	/// stretch of floor can reach far above its centre.
	/// </summary>
	void LateUpdate() {
		if (!gameStarted || poolTriangle == null) return;
		DisableBehindObject(poolTriangle);
		DisableBehindObject(poolCoins);
	}

	/// <summary>
	/// A short flash in inverted colours, then the black screen with the final score; the next
	/// scene is let in once it has been shown.
	/// </summary>
	public void AnimateGameFinished() {
		StartCoroutine(GameFinishedAnimation());
	}

	IEnumerator GameFinishedAnimation() {
		finalInverter.enabled = true;
		yield return new WaitForSeconds(0.15f);
		finalInverter.enabled = false;
		finalBlack.enabled = true;
		show.enabled = true;
		// The runner has no splash scene to load the text table, so the final score's caption
		// loads it here, in the system's language (English unless French).
		LanguageManager.Instance.loadLangugagesViaCSV(Application.systemLanguage == SystemLanguage.French ? 2 : 1);
		TakeScreenshot();
		yield return new WaitForSeconds(1.5f);
		game.ReadyToLoadNextScene();
	}
}

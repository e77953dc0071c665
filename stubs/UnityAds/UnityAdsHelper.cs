// Stand-in for the video ads helper: no ad is ever ready, so none is shown.
using UnityEngine;

public static class UnityAdsHelper {
	public static bool isReady() { return false; }
	public static void ShowAd() { Engine.Log("ads: video ad shown"); }
}

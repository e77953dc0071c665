// Stand-in for the mobile ads plugin: nothing is shown; each call says so in the trace.
using UnityEngine;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, Bottom }

	public class AdSize {
		public static readonly AdSize Banner = new AdSize(), SmartBanner = new AdSize();
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		readonly string id;
		public bool visible, loaded;
		public BannerView(string id, AdSize size, AdPosition position) { this.id = id; visible = true; Engine.Log("ads: banner created " + id + " at " + position); }
		public void LoadAd(AdRequest r) { loaded = true; Engine.Log("ads: banner loaded " + id); }
		public void Show() { visible = true; Engine.Log("ads: banner shown"); }
		public void Hide() { visible = false; Engine.Log("ads: banner hidden"); }
		public void Destroy() { visible = false; Engine.Log("ads: banner destroyed"); }
	}

	public class InterstitialAd {
		public InterstitialAd(string id) { Engine.Log("ads: interstitial created " + id); }
		public void LoadAd(AdRequest r) { Engine.Log("ads: interstitial requested"); }
		// No ad is ever delivered.
		public bool IsLoaded() { return false; }
		/// <summary>
		/// An empty body that traces nothing. The plugin displays a loaded interstitial
		/// full-screen; here nothing appears.
		/// </summary>
		public void Show() { }
		public void Destroy() { Engine.Log("ads: interstitial destroyed"); }
	}
}

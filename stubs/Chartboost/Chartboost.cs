// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): an ad service that accepts the
// calls and traces them ("ads: chartboost ..."); no ad is ever shown, so no ad event is raised.
using UnityEngine;

namespace ChartboostSDK {

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		public CBLocation(string name) {
			this.name = name;
		}

		public override string ToString() {
			return name;
		}
	}

	public static class Chartboost {
		public static void cacheInterstitial(CBLocation location) {
			Engine.Log("ads: chartboost cache interstitial " + location);
		}

		public static void showInterstitial(CBLocation location) {
			Engine.Log("ads: chartboost show interstitial " + location);
		}
	}

	public static class CBExternal {
		public static void showInterstitial(CBLocation location) {
			Chartboost.showInterstitial(location);
		}
	}
}

// Stand-in for Google Mobile Ads, which can't be had here: an interstitial loads at once, with no
// network, and says when it shows.
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class BannerView {
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) => loaded = true;
		public bool IsLoaded() => loaded;
		public void Destroy() => loaded = false;

		public void Show() {
			Debug.Log("Interstitial " + adUnitId + " showed");
			loaded = false;
		}
	}
}

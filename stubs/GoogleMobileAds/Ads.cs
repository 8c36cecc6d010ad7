// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): there is no ad network here, so
// interstitials and banners never load and nothing is shown; a banner records being taken down.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();

		AdSize() { }
	}

	public enum AdPosition
	{
		Bottom,
	}

	public class InterstitialAd
	{
		/// <summary>Raised when a shown ad is closed; never, since no ad loads.</summary>
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { }

		public bool IsLoaded() { return false; }

		public void Show() { }
	}

	public class BannerView
	{
		/// <summary>Recorded: the banner was taken down.</summary>
		public bool Destroyed { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) { }

		public void Destroy() { Destroyed = true; }
	}
}

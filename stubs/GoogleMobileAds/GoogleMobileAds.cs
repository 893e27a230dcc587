// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): banners load on the next frame (OnAdLoaded)
// and are never shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(), SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;

		public bool loaded, hidden, destroyed;

		public BannerView (string adUnitId, AdSize size, AdPosition position) { }

		/// <summary>
		/// Always succeeds a frame later and shows nothing; the plug-in requests a real ad over the
		/// network.
		/// </summary>
		public void LoadAd (AdRequest request)
		{
			new GameObject("AdRequest").AddComponent<Loader>().banner = this;
		}

		class Loader : MonoBehaviour
		{
			public BannerView banner;

			void Update ()
			{
				Destroy(gameObject);
				banner.loaded = true;
				if (banner.OnAdLoaded != null) banner.OnAdLoaded(banner, EventArgs.Empty);
			}
		}

		public void Hide () { hidden = true; }

		public void Destroy () { destroyed = true; }
	}
}

namespace GoogleMobileAdsSample
{
}

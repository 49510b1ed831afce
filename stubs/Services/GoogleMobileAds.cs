// Stand-in for Google Mobile Ads (an ad service): a banner shows and hides; an interstitial or rewarded
// video is loaded once LoadAd is called (no ad loads while the setting ADS_NO_FILL names "admob"), and showing it
// raises its events at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		internal static bool Filled => !(Environment.GetEnvironmentVariable("ADS_NO_FILL") ?? "").Contains("admob");

		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class Reward : EventArgs
	{
		public string Type = "skip";
		public double Amount = 1;
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Show() => Debug.Log("Banner ad shown");
		public void Hide() => Debug.Log("Banner ad hidden");
	}

	public class InterstitialAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request) => loaded = AdRequest.Filled;
		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("Interstitial ad shown");
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		bool loaded;
		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId) => loaded = AdRequest.Filled;
		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Debug.Log("Rewarded video ad shown");
			OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}

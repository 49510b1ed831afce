/*
 * Wraps three Google Mobile Ads formats in static calls: a banner, an interstitial and a rewarded
 * video, each kept in a static field shared by the whole game. An Init method creates a format's
 * object only while its field is null, and the Force variant always replaces it; both then request
 * an ad. A Show call does nothing unless the object exists and reports IsLoaded, so an Init must
 * run first.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public static class GoogleAdsHandler
{
	static string bannerAdUnitId = "YOUR_ADMOB_BANNER_ID";
	static string interstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";
	static string rewardAdUnitId = "YOUR_ADMOB_REWARD_ID";

	static BannerView bannerView;
	public static InterstitialAd interstitialAd;
	public static RewardBasedVideoAd rewardAd;

	#region Banner
	public static void ShowAds()
	{
		// Only the banner checks GameGlobals.showAds; the interstitial and reward calls don't.
		if (!GameGlobals.showAds)
			return;

		// The first call builds and loads the view; later calls reuse it and only show it again.
		if (bannerView == null)
		{
			bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
			bannerView.LoadAd(new AdRequest.Builder().Build());
		}
		bannerView.Show();
	}

	public static void HideAds()
	{
		if (bannerView != null)
			bannerView.Hide();
	}
	#endregion

	#region Interstitial
	public static void InitInterstitialAd()
	{
		if (interstitialAd == null)
			ForceInitInterstitialAd();
	}

	public static void ForceInitInterstitialAd()
	{
		interstitialAd = new InterstitialAd(interstitialAdUnitId);
		InterstitialAdRequestNewAd();
	}

	public static bool IsInterstitialAdAvailable()
	{
		return interstitialAd != null && interstitialAd.IsLoaded();
	}

	public static void ShowInterstitialAd()
	{
		if (IsInterstitialAdAvailable())
			interstitialAd.Show();
	}

	/// <summary>
	/// Needs interstitialAd to be set already; before any Init it is null and this call throws.
	/// </summary>
	public static void InterstitialAdRequestNewAd()
	{
		interstitialAd.LoadAd(new AdRequest.Builder().Build());
		CGUtils.DebugLog("Admob interstitial requested");
	}
	#endregion

	#region Reward
	public static void InitRewardAd()
	{
		if (rewardAd == null)
			ForceInitRewardAd();
	}

	public static void ForceInitRewardAd()
	{
		rewardAd = RewardBasedVideoAd.Instance;
		RewardAdRequestNewAd();
	}

	public static bool IsRewardAdAvailable()
	{
		return rewardAd != null && rewardAd.IsLoaded();
	}

	public static void ShowRewardAd()
	{
		if (IsRewardAdAvailable())
			rewardAd.Show();
	}

	public static void RewardAdRequestNewAd()
	{
		rewardAd.LoadAd(new AdRequest.Builder().Build(), rewardAdUnitId);
		CGUtils.DebugLog("Admob reward ad requested");
	}
	#endregion
}

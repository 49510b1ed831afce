/*
 * Static events let game code ask subscribed listeners for ad, review and update actions. Each
 * Fire method raises its event only when something is subscribed, and it passes a null sender and
 * null arguments. FireShowAds also does nothing while GameGlobals.showAds is false.
 * FireShowFullScreenAd clears both full-screen flags before raising its event.
 */
using System; 
using UnityEngine;
 
public static class OSCommunication {
	public static event EventHandler ShowAds;
	public static event EventHandler HideAds;
	public static event EventHandler RequestFullScreenAd;
	public static event EventHandler ShowFullScreenAd;
	public static event EventHandler RequestReview;
	public static event EventHandler RequestUpdate;


	public static void FireShowAds()
	{
		if (ShowAds != null)
		{
			if (GameGlobals.showAds == false)
				return;
			
			ShowAds (null, null);
		}
	}


	public static void FireHideAds()
	{
		if (HideAds != null)
			HideAds (null, null);
	}


	public static void FireRequestFullScreenAd()
	{
		if (RequestFullScreenAd != null)
			RequestFullScreenAd (null, null);
	}


	public static void FireShowFullScreenAd()
	{
		if (ShowFullScreenAd != null)
		{
			GameGlobals.isFullScreenAdAvailable = false;
			GameGlobals.isFullScreenViewed = false;

			ShowFullScreenAd (null, null);
		}
	}


	/// <summary>
	/// Only sets the availability flag; no event is raised.
	/// </summary>
	public static void FullScreenAdAvailable ()
	{
		GameGlobals.isFullScreenAdAvailable = true;
	}
	
	
	public static void FireRequestReview()
	{
		if (RequestReview != null)
			RequestReview (null, null);
	}
	
	
	public static void FireRequestUpdate()
	{
		if (RequestUpdate != null)
			RequestUpdate (null, null);

	}

}

// Stand-in for Unity Ads: once initialized every placement is ready (unless the setting ADS_NO_FILL names
// "unity": the network has no ad to give), and showing one finishes at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) => isInitialized = true;
		public static bool IsReady() => IsReady("video");
		public static bool IsReady(string placementId) => isInitialized && !(Environment.GetEnvironmentVariable("ADS_NO_FILL") ?? "").Contains("unity");
		public static void Show(ShowOptions showOptions) => Show("video", showOptions);

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Unity Ads shows " + placementId);
			showOptions?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

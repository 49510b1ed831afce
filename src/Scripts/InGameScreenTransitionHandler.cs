/*
 * Fades the in-game scene out when a level ends and shows throttled full-screen ads. Start primes
 * the interstitial and reward ad loaders. Update polls the shared GameGlobals.gameState and
 * schedules FadeOut one second after a completed level or a normal-mode game over. FadeCompleted
 * acts only once FadeOut has run, loading the next level or reloading the current one.
 * ShowFullScreenAds picks a Google interstitial or a Unity Ads video.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Advertisements;

using UnityEngine.Analytics;

public class InGameScreenTransitionHandler : MonoBehaviour
{

	public GameObject transitionObject;
	private TweenAlpha tweenAlpha;

	/// <summary>
	/// Set once by FadeOut. It blocks further scheduling in Update and lets FadeCompleted load a
	/// level.
	/// </summary>
	private bool fadeOutStarted;

	private StoreHandler storeHandler;

	private int timeDiffBetweenAds;

	private string adcolonyZoneID = "YOUR_ADCOLONY_ZONE_ID";
	private string adProvider = "Unity";



#region Mono methods

    // Use this for initialization
    void Start ()
	{
        CGUtils.DebugLog("InGameScreenTransitionHandler start");

        tweenAlpha = transitionObject.GetComponent<TweenAlpha>();
		transitionObject.SetActive(true);

        GoogleAdsHandler.InitInterstitialAd();
        if (!GoogleAdsHandler.IsInterstitialAdAvailable()) {
            GoogleAdsHandler.ForceInitInterstitialAd();
        }

        GoogleAdsHandler.InitRewardAd();
        if (!GoogleAdsHandler.IsRewardAdAvailable()) {
            GoogleAdsHandler.ForceInitRewardAd();
        }

        CGUtils.DebugLog("InGameScreenTransitionHandler start done");
	}

	// Update is called once per frame
	void Update () 
	{
		// IsInvoking stops repeat queuing while the delayed call is pending, and fadeOutStarted
		// stops it afterwards, so FadeOut runs once per scene.
		if(GameGlobals.gameState == GameGlobals.GameState.LevelCompleted && !fadeOutStarted && !IsInvoking("FadeOut")){
			Invoke("FadeOut", 1.0f);
		}

		if(GameGlobals.gameState == GameGlobals.GameState.gameOver && !fadeOutStarted && !IsInvoking("FadeOut") && GameGlobals.gameMode == GameGlobals.GameModes.normal){
			Invoke("FadeOut", 1.0f);
		}
	}

	private void FadeOut(){
		tweenAlpha.PlayReverse();
		fadeOutStarted = true;
	}

	/// <summary>
	/// Before FadeOut this does nothing. Afterwards, LevelCompleted loads the next level and any
	/// other state, such as gameOver, reloads the same one.
	/// </summary>
	public void FadeCompleted(){
		if(fadeOutStarted){
			if(GameGlobals.gameState == GameGlobals.GameState.LevelCompleted){
				GameGlobals.LoadNextLevel();
			}else{
				GameGlobals.LoadSameLevel();
			}
		}
	}

 #endregion


#region fullscreen ads
	/// <summary>
	/// Needs GameGlobals.showAds and a gap of at least 80 rounded seconds since the last ad. With
	/// the last ad at 100.0 s, a call at 179.6 s gives 80 and shows one, while 179.4 s gives 79 and
	/// shows none. An available interstitial wins; if it is available but too recent, Unity Ads is
	/// not tried. Both paths reset the saved levels-without-ads counter.
	/// </summary>
	public void ShowFullScreenAds(){
		CGUtils.DebugLog("ShowFullScreenAds start, levels without ads=" + PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));
		if (GameGlobals.showAds){
			timeDiffBetweenAds = Mathf.RoundToInt(Time.time - GameGlobals.timeLastFullScreenAdWasShown);
			if(GoogleAdsHandler.IsInterstitialAdAvailable()){
				if (timeDiffBetweenAds >= 80){
					CGUtils.DebugLog("Showing Google ad");
					GameGlobals.numberOfFullscreenAdsShown++;
					GameGlobals.timeLastFullScreenAdWasShown = Time.time;
					GoogleAdsHandler.ShowInterstitialAd();
					GoogleAdsHandler.ForceInitInterstitialAd(); // Load the next interstitial ad
					PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
					PlayerPrefs.Save();
				}
			}
			else if (Advertisement.IsReady() && timeDiffBetweenAds >= 80){
				CGUtils.DebugLog("Showing Unity ad");
				adProvider = "Unity";
				GameGlobals.numberOfFullscreenAdsShown++;
				GameGlobals.timeLastFullScreenAdWasShown = Time.time;
				// Paired with an AdCompleted event from the result callback, which reuses the same
				// count and gap.
				Analytics.CustomEvent("ViewFullScreenAd", new Dictionary<string, object> {
						{ "AdProvider", "Unity"},
						{ "State", "AdStart" },
						{ "NumAdsShown", GameGlobals.numberOfFullscreenAdsShown },
						{ "SecondsBetweenAds", timeDiffBetweenAds }
				});
				ShowOptions options = new ShowOptions();
				options.resultCallback = UnityAdsReportFullScreenAd;
				Advertisement.Show(options);
				PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
				PlayerPrefs.Save();
			}
		}
	}

	//called when unity ads are completed
	private void UnityAdsReportFullScreenAd(ShowResult result){
		Analytics.CustomEvent("ViewFullScreenAd", new Dictionary<string, object> {
				{ "AdProvider", adProvider},
				{ "State", "AdCompleted" },
				{ "NumAdsShown", GameGlobals.numberOfFullscreenAdsShown },
				{ "SecondsBetweenAds", timeDiffBetweenAds }
		});
	}
	#endregion
	#region Analytics
	private IEnumerator LogNoFillToServerCo(){

		// Marked as reported before the request, so a failed post still counts.
		GameGlobals.isLowFillRateAlreadyReported = true;

		WWWForm form = new WWWForm();
		form.AddField("gameName", GameGlobals.gameName);
		form.AddField("gameVersion", GameGlobals.gameVersion);
		form.AddField("platform", Application.platform.ToString());

		form.AddField("logHeader", "ADS");
		form.AddField("logData", "NOFILL");
		form.AddField("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed"));
		form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
		form.AddField("countryCode", PlayerPrefs.GetString("CountryCode"));
		WWW wwwRequest = new WWW("http://www.gamestudio.example/API_General.asmx/SetLogger?randValue=" + UnityEngine.Random.Range(0, 10000), form);
		yield return wwwRequest;
		if(string.IsNullOrEmpty(wwwRequest.error))
		{
			CGUtils.DebugLog("WWW LogToServerCo Result:" + wwwRequest.text);
		}
		else
		{
			CGUtils.DebugLog("WWW LogToServerCo Error:" + wwwRequest.error);
		}
	}
	#endregion
}

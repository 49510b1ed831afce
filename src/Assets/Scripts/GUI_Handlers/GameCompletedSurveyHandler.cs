/*
 * Game-completed screen. A yes/no survey answer is posted to a web API, and then the game either
 * shows a rating prompt or returns to scene 0. Ads are hidden on start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameCompletedSurveyHandler : MonoBehaviour
{
	public UIPanel uiPanelSurvey;
	public UIPanel uiPanelRate;

	string answerToSurveyQuestion = string.Empty;

	// Use this for initialization
	void Start ()
	{
		OSCommunication.FireHideAds();
		GoogleAdsHandler.HideAds();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OnYesClicked()
	{
		answerToSurveyQuestion = "Yes";
		// Both answer buttons set the field first, because the coroutine reads it after the
		// request.
		StartCoroutine("SetSurveyResponse");
	}

	public void OnNoClicked()
	{
		answerToSurveyQuestion = "No";
		StartCoroutine("SetSurveyResponse");
	}

	public void OnYesRateClicked()
	{
		// Marks the review as given, so later Yes answers skip the rating panel.
		PlayerPrefs.SetInt("reviewProvided", 1);
		OSCommunication.FireRequestReview();
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			// On Android, opens the app's store page through an ACTION_VIEW intent started from
			// Unity's current activity.
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.example.SuperBounceBallMaze");

			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			var intent    = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);

			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intent);
		}
		SceneManager.LoadScene (1);
	}

	public void OnNoRateClicked()
	{
		PlayerPrefs.SetInt("reviewProvided", 1);
		SceneManager.LoadScene (1);
	}

	public void OnNewsletterClicked()
	{
		Application.OpenURL( "https://newsletter.example/signup" );

	}

	IEnumerator SetSurveyResponse()
	{		
		WWWForm form = new WWWForm();
		
		form.AddField("responseToSurveyID", 4);
		form.AddField("response", answerToSurveyQuestion);
		form.AddField ("platform", Application.platform.ToString());
		form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
		
		// A random query value makes each request URL different.
		WWW wwwRequest = new WWW("http://www.games.example/API_General.asmx/SetSurveyResponse?randValue=" + UnityEngine.Random.Range(0, 10000), form);	
		
		// The result is not checked; the level index reset and the scene change happen whatever
		// the request's outcome.
		yield return wwwRequest;
		
		// Reset LevelIndex
		Levels.levelIndex = 0;

		if (answerToSurveyQuestion == "Yes")
		{
			// The rating panel is shown only for a Yes answer on Windows Store or Android
			// platforms when no review has been recorded; every other case loads scene 0.
			if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.Android)
			{
				if (PlayerPrefs.GetInt("reviewProvided") != 1)
				{
					uiPanelSurvey.gameObject.SetActive(false);
					uiPanelRate.gameObject.SetActive(true);
				}
				else
				{
					SceneManager.LoadScene (0);
				}
			}
			else
			{
				SceneManager.LoadScene (0);
			}
		}
		else
		{
			SceneManager.LoadScene (0);
		}
	}

}

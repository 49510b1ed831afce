/*
 * Reports that the player has left the game whenever the app loses focus. It always sends an
 * analytics event with the scene name and the failed-level count. Outside the editor, it also
 * posts a form with the same data, plus the play count, player ID and country code, to a logging
 * server.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class AnalyticsReportApplicationQuite : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	void OnApplicationFocus (bool hasFocus)
	{
		if (!hasFocus) {
			//Analytics
			Dictionary<string,object> tmpDict = new Dictionary<string, object> ();
			tmpDict.Add ("LevelName", SceneManager.GetActiveScene ().name);
			tmpDict.Add ("FailedLevelCounter", GameGlobals.failedLevelCounter);

			Analytics.CustomEvent ("OnLostFocus", tmpDict);

			//Logging
			if (!Application.platform.ToString ().Contains ("Editor")) {
				// StartCoroutine finds the coroutine by its name, so renaming LogToServerCo
				// requires changing this string.
				StartCoroutine ("LogToServerCo");
			}

		}
	}

	IEnumerator LogToServerCo ()
	{
		WWWForm tmpForm = new WWWForm ();
		tmpForm.AddField ("gameName", GameGlobals.gameName);
		tmpForm.AddField ("gameVersion", GameGlobals.gameVersion);
		tmpForm.AddField ("platform", Application.platform.ToString ());
		tmpForm.AddField ("logHeader", "OnLostFocus");

		tmpForm.AddField ("logData", SceneManager.GetActiveScene ().name + ";" + GameGlobals.failedLevelCounter);

		tmpForm.AddField ("numberOfTimesPlayed", PlayerPrefs.GetInt ("numberOfTimesPlayed"));
		tmpForm.AddField ("playerUniqueID", PlayerPrefs.GetString ("playerUniqueID"));
		tmpForm.AddField ("countryCode", PlayerPrefs.GetString ("CountryCode"));

		// Adds a random 0–9999 value to the query so that each request's URL differs.
		WWW tmpWWW = new WWW ("http://www.gamelogs.example/API_General.asmx/SetLogger?randValue=" + Random.Range (0, 10000), tmpForm);
		// Waits for the post to complete before checking the result. The result is only written to
		// the debug log, and the request is disposed either way.
		yield return tmpWWW;

		if (string.IsNullOrEmpty (tmpWWW.error)) {
			CGUtils.DebugLog ("WWW LogToServerCo Result:" + tmpWWW.text);
		} else {
			CGUtils.DebugLog ("WWW LogToServerCo Error:" + tmpWWW.error);
		}
		tmpWWW.Dispose ();

	}
}

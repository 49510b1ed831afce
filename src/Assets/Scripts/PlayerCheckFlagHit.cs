/*
 * Handles the player reaching a Flag-tagged trigger during play. The flag's collider is switched
 * off so it fires only once. Endless mode then extends the time, while other modes complete the
 * level and post the completion to a stats endpoint. In both cases the flag's
 * FlagAnimationHandler, which the flag must carry, starts its animation.
 */
using UnityEngine;
using System.Collections;

public class PlayerCheckFlagHit : MonoBehaviour {


	public AudioSource  audioSourceLevelCompleted;
	public AudioSource  audioSourceTimeExtended;


	void Start () 
	{
		
	}
	

	void Update () 
	{

	}


	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject .tag == "Flag")
		{
			if (GameGlobals.gameState == GameGlobals.GameState.Playing)
			{
				other.enabled = false;


				if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
				{
					if (!audioSourceTimeExtended.isPlaying)
						audioSourceTimeExtended.Play();
					
					GameGlobals.TimeExtended();						
				}
				else
				{
					if (!audioSourceLevelCompleted.isPlaying)
						audioSourceLevelCompleted.Play();

					GameGlobals.LevelCompleted();
					StartCoroutine("ReportLevelCompletedCo");
				}

				other.gameObject.GetComponent<FlagAnimationHandler>().StartAnimation();				
			}
		}
	}


    IEnumerator ReportLevelCompletedCo()
    {
        WWWForm form = new WWWForm();
        form.AddField ("gameName", GameGlobals.gameName);
        form.AddField ("gameVersion", GameGlobals.gameVersion);
        form.AddField ("playerUniqueID", PlayerPrefs.GetString ("playerUniqueID"));
		form.AddField ("completedLevelNumber", Levels.levelIndex);
		form.AddField ("platform", Application.platform.ToString());

        // The random randValue makes each request URL differ; the response is awaited but not
        // inspected.
        WWW wwwRequest = new WWW("http://www.stats-server.example/API_General.asmx/SetLevelStats?randValue=" + Random.Range (0, 10000), form);
        yield return wwwRequest;
    }
}

/*
 * Kills the player on first contact with a Death-tagged collider or trigger, unless the level is
 * already completed. It spawns a pop effect, destroys the player 0.1 s later, adds one to the
 * saved death count and reports the failure to GameGlobals. isDead stops any later contact from
 * repeating this.
 */
using UnityEngine;

public class PlayerCheckDeathHit : MonoBehaviour {
 
	bool  isDead;
	public GameObject gameObjectBallPop;

	void Start () 
	{
		
	}
	

	void Update () 
	{
	}
	

	void OnCollisionEnter2D (Collision2D collision2D)
	{
		if (collision2D.gameObject.tag == "Death" && !isDead && GameGlobals.gameState != GameGlobals.GameState.LevelCompleted)
		{
			// Random.Range with integers excludes the upper bound, so the z rotation is a whole
			// number from 0 to 359.
			Instantiate (gameObjectBallPop, transform.position, Quaternion.Euler(new Vector3 (0, 0, Random.Range(0, 360))));
			Invoke ("DestroyThis", 0.1f);
			PlayerPrefs.SetInt ("playerDeathCounter", PlayerPrefs.GetInt ("playerDeathCounter") + 1);
			PlayerPrefs.Save();
			CGUtils.DebugLog ("playerDeathCounter=" + PlayerPrefs.GetInt ("playerDeathCounter"));
			
			GameGlobals.LevelFailed();
			isDead = true;
		}
	}


	void OnTriggerEnter2D (Collider2D collider2D)
	{
		if (collider2D.gameObject.tag == "Death" && !isDead && GameGlobals.gameState != GameGlobals.GameState.LevelCompleted)
		{
			Instantiate (gameObjectBallPop, transform.position, Quaternion.Euler(new Vector3 (0, 0, Random.Range(0, 360))));
			Invoke ("DestroyThis", 0.1f);
			PlayerPrefs.SetInt ("playerDeathCounter", PlayerPrefs.GetInt ("playerDeathCounter") + 1);
			PlayerPrefs.Save();
			CGUtils.DebugLog ("playerDeathCounter=" + PlayerPrefs.GetInt ("playerDeathCounter"));

			GameGlobals.LevelFailed();
			isDead = true;
		}
	}


	void DestroyThis()
	{
		Destroy (gameObject);
	}
}

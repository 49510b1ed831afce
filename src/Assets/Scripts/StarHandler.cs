/*
 * Removes the level's star at start when a levelName_star key is already saved. Otherwise the
 * first Player touch spawns the collect sound and sets GameGlobals.isStarCollectedOnLevel. The
 * star then plays its scale tween and is destroyed half a second later, which also happens to any
 * star still present when the level completes.
 */
using UnityEngine;

public class StarHandler : MonoBehaviour {

	public GameObject sfxStarCollected;
	public TweenScale tweenScale;

	bool starCollected = false;
	void Start () 
	{
		if (PlayerPrefs.HasKey (Levels.GetLoadedLevelName() + "_star"))
		{
			Destroy (gameObject);
		}	
	}
	

	void Update ()
	{
		if (GameGlobals.gameState == GameGlobals.GameState.LevelCompleted)
		{
			tweenScale.Play(true);
			Invoke ("DestroyStar", 0.5f);
		}
	}
	

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "Player" && !starCollected)
		{
			starCollected = true;
			Instantiate (sfxStarCollected, transform.position, Quaternion.identity);
			GameGlobals.isStarCollectedOnLevel = true;
			tweenScale.Play(true);
			Invoke ("DestroyStar", 0.5f);
		}
	}

	void DestroyStar()
	{
		Destroy (gameObject);
	}
}

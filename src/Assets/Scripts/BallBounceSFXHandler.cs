/*
 * Plays a random bounce sound on each collision, pitched randomly between 0.8 and 0.9 and louder
 * for harder impacts, at most once per half second.
 */
using UnityEngine;

public class BallBounceSFXHandler : MonoBehaviour {

	public AudioSource[] audioSourceBounce;

	float timeLastCollision = 0.5f;
	void Start () 
	{
		
	}
	

	void Update () 
	{
		
	}

	void OnCollisionEnter2D (Collision2D collision2D)
	{
		int randomAudio = 0;

		if (Time.time - timeLastCollision > 0.5f)
		{
			randomAudio = Random.Range (0, audioSourceBounce.Length);
			audioSourceBounce[randomAudio].pitch = Random.Range (0.8f, 0.9f);
			
			float speedValue = collision2D.relativeVelocity.magnitude;
			speedValue *= 0.1f;
			// Speed is scaled by 0.1 and then clamped, so an impact speed of 4 plays at volume 0.4
			// and any speed from 10 up plays at full volume.
			audioSourceBounce[randomAudio].volume = Mathf.Clamp01 (speedValue);
			
			audioSourceBounce[randomAudio].Play();

			timeLastCollision = Time.time;
		}

	}
}

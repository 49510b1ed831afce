/*
 * Flips global 2D gravity between 4 up and 4 down when something collides with this object, at
 * most once per second. The sprite is tinted red every frame while gravity points up.
 * Physics2D.gravity is global, so every instance shows the same tint.
 */
using UnityEngine;

public class TriggerGravityHandler : MonoBehaviour {
    			
	float lastTimeTriggerHit;
    Color defaultColor;
	Color triggerClosedDoorColor = Color.red;
	SpriteRenderer spriteRenderer;
	AudioSource audioSourceTrigger;


	void Start () 
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        defaultColor = spriteRenderer.color;
		audioSourceTrigger = this.GetComponent<AudioSource>();
	}
 


	void Update () 
	{
		if (Physics2D.gravity.y > 0)
		{
			spriteRenderer.color = triggerClosedDoorColor;
		}
		else
		{
			spriteRenderer.color = defaultColor;
		}
        
    }
	

	void SwitchGravity ()
	{
		// Gravity that does not point up, such as a downward default, becomes 4 up on the first
		// hit.
		if (Physics2D.gravity.y > 0)
		{
			Physics2D.gravity = new Vector2 (0, -4);
			if (!audioSourceTrigger.isPlaying)
				audioSourceTrigger.Play();
		}
		else
		{
			Physics2D.gravity = new Vector2 (0, 4);
			if (!audioSourceTrigger.isPlaying)
				audioSourceTrigger.Play();
		}
	}


	void OnCollisionEnter2D (Collision2D coll)
	{
		// Break after 1 second startup
		if (Time.time - lastTimeTriggerHit > 1)
		{			
    		SwitchGravity ();
            lastTimeTriggerHit = Time.time;
		}
	}
}

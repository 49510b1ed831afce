/*
 * Works as a pressure plate. While a collision stays on it, every linked door is forced to the
 * opposite of the first door's starting state and the sprite is red. When a collision ends, the
 * doors return to that state and the default colour comes back. A sound plays on contact and on
 * release when an AudioSource is present.
 */
using UnityEngine;

public class TriggerWeightHandler : MonoBehaviour {
    
    public DoorMover[]  doorMovers;
    Color defaultColor;
	Color triggerClosedDoorColor = Color.red;
	SpriteRenderer spriteRenderer;

    bool isDoorClosedInitially;
	AudioSource audioSource;

	void Start () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        defaultColor = spriteRenderer.color;

        if (doorMovers.Length > 0 && doorMovers[0] != null)
        {
            isDoorClosedInitially = doorMovers[0].isClosed;
        }

		audioSource = gameObject.GetComponent<AudioSource>();
	} 

	void Update () 
	{ 

	}

	
	void OnCollisionEnter2D (Collision2D coll)
	{        
		if (audioSource != null && doorMovers.Length > 0)
		{
			audioSource.Play();
		}
	}	
	 
    void OnCollisionStay2D (Collision2D coll)
    {
        if (doorMovers.Length == 0)
            return;

        for (int i = 0; i < doorMovers.Length; i++)
        {
            // Every door follows the first door's initial state, not its own.
            if (isDoorClosedInitially)
            {
                doorMovers[i].OnSetDoorOpened();
            }
            else
            {
                doorMovers[i].OnSetDoorClosed();
            }
            spriteRenderer.color = triggerClosedDoorColor;
        } 
    }

    /// <summary>
    /// Any one collider leaving restores the doors, even if another body is still resting on the
    /// plate.
    /// </summary>
    void OnCollisionExit2D (Collision2D coll)
    {
        if (doorMovers.Length == 0)
            return;

        if (audioSource != null)
            audioSource.Play();
        for (int i = 0; i < doorMovers.Length; i++)
        {
            if (isDoorClosedInitially)
            {               
                doorMovers[i].OnSetDoorClosed();
            }
            else
            {
                doorMovers[i].OnSetDoorOpened();
            }
            spriteRenderer.color = defaultColor;
        }
    }
}

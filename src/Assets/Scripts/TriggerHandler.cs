/*
 * Toggles every linked DoorMover when something hits this object, at most once per second, and
 * flips its own tint with each toggle.
 */
using UnityEngine;

public class TriggerHandler : MonoBehaviour {

    public DoorMover[]  doorMovers;
			
	float lastTimeTriggerHit;
    Color defaultColor;
	Color triggerClosedDoorColor = Color.red;
	SpriteRenderer spriteRenderer;
    bool isDoorClosed;

	void Start () 
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        defaultColor = spriteRenderer.color;

        if (doorMovers.Length > 0 && doorMovers[0] != null)
        {
            // The flag starts as the first door's isClosed, and SwitchColor in Start inverts it at
            // once. A door that starts closed therefore leaves the flag false with the default
            // colour showing. Each hit inverts the flag again, and the sprite is red while it is
            // true.
            isDoorClosed = doorMovers[0].isClosed;
        }

        SwitchColor();
	}
 


	void Update () 
	{
        
	}


    void SwitchColor()
    {
        if (isDoorClosed)
        {
            isDoorClosed = false;
        }
        else
        {
            isDoorClosed = true;
        }

        if (isDoorClosed)
        {
            spriteRenderer.color = triggerClosedDoorColor;
        }
        else
        {
            spriteRenderer.color = defaultColor;
        }
    }
	
	void OnCollisionEnter2D (Collision2D coll)
	{
        if (doorMovers.Length == 0)
            return;

		// Break after 1 second startup
		if (Time.time - lastTimeTriggerHit > 1)
		{
            for (int i = 0; i < doorMovers.Length; i++)
            {
                doorMovers[i].OnHittrigger();
            } 
    		SwitchColor ();
            lastTimeTriggerHit = Time.time;
		}
	}
}

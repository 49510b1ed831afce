/*
 * Turns keyboard, joystick or touch input into a horizontal push on the player's rigidbody. Update
 * ramps the shared horisontalInput toward the current direction. FixedUpdate turns it into a
 * clamped force and scales the whole velocity by 0.95 each step while horizontal speed exceeds 7.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	float   horisontalInput;
    float   inputLastFrame;

	Rigidbody2D		rigidBody2D;

	Vector2 forceVector = new Vector2(0, 0);
    
	
	public bool  isInitalInputPressed;
  
    
 
	void Start () 
	{ 
		rigidBody2D = GetComponent<Rigidbody2D>();
	} 
	

	void Update () 
	{
		float deviceInput = Input.GetAxisRaw ("Horizontal");
		if (deviceInput == 0 && Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch (0);

			if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
			{			
				if (Input.GetTouch (0).position.x > Screen.width * 0.5f)
					deviceInput = 1;
				else
					deviceInput = -1;
			}
		}

		if (inputLastFrame != deviceInput)
			horisontalInput = 0;

        horisontalInput = Mathf.MoveTowards (horisontalInput, deviceInput, Time.deltaTime * 1.0f);      

        if (Mathf.Abs (horisontalInput) > 0.0f)
        {
            isInitalInputPressed = true;
        }
        
        inputLastFrame = deviceInput;
    }
      

    void FixedUpdate()
	{
		float moveforce = 700;

		if (horisontalInput * rigidBody2D.velocity.x < 0)
        {
			moveforce = 800;
			rigidBody2D.angularVelocity = 0;

             forceVector.x = horisontalInput * moveforce;
             // With the clamp at ±50, the force saturates once |horisontalInput| passes about 0.07
             // at 700, or 0.0625 at 800.
             forceVector.x = Mathf.Clamp(forceVector.x, -50, 50);
        }
        else
        {
             forceVector.x = horisontalInput * moveforce;
             forceVector.x = Mathf.Clamp(forceVector.x, -50, 50);
        }

		rigidBody2D.AddForce (forceVector);
		if (Mathf.Abs(rigidBody2D.velocity.x) > 7)
			rigidBody2D.velocity *= 0.95f;
	}
}

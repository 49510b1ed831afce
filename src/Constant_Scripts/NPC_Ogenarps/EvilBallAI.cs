/*
 * Rolls a physics ball toward the player. Update works out the direction and eases the steering
 * value up. FixedUpdate turns that value into a force, capped in strength. No force is applied
 * until StartLevel runs 3 seconds after Start, or while the ball is already at top speed.
 */
using UnityEngine;

public class EvilBallAI : MonoBehaviour
{

	private float horisontalInput;
	private float inputLastFrame;
	Rigidbody2D rigidBody2D;
	public bool isInitalInputPressed;
	GameObject player;
	bool aiStarted;
	public float forceApplied = 700;
	public float maxSpeed = 10;
	Vector2 forceVector = new Vector2 (0, 0);

	// Use this for initialization
	void Start ()
	{
		player = GameObject.FindGameObjectWithTag ("Player");

		rigidBody2D = GetComponent<Rigidbody2D> ();
		Invoke ("StartLevel", 3f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Stays 0 when there is no player, so the ball is not pushed.
		float tmpInput = 0;

		if (player != null) {

			if (gameObject.transform.position.x > player.transform.position.x) {
				tmpInput = -1f;
			} else {
				tmpInput = 1f;
			}
		}

		//Sudden change of direction
		if (inputLastFrame != tmpInput) {
			// On a direction flip, steering restarts from 0 and then ramps at 1 per second. Half a
			// second after a flip it is 0.5.
			horisontalInput = 0;
		}
		horisontalInput = Mathf.MoveTowards (horisontalInput, tmpInput, (Time.deltaTime * (1f)));
		if (Mathf.Abs (horisontalInput) > 0f) {
			isInitalInputPressed = true;

		}
		inputLastFrame = tmpInput;
	}

	void FixedUpdate ()
	{
		if (horisontalInput * rigidBody2D.velocity.x < 0f) {
			// When the steering opposes the current velocity, the spin is cancelled so the ball
			// can reverse.
			rigidBody2D.angularVelocity = 0f;

			forceVector.x = horisontalInput * forceApplied;

			// Steering times 700 is capped at ±50. Any steering above about 0.071 gives the full
			// force; for example, 0.05 gives 35.
			forceVector.x = Mathf.Clamp (forceVector.x, -50f, 50f);

		} else {
			forceVector.x = horisontalInput * forceApplied;
			forceVector.x = Mathf.Clamp (forceVector.x, -50f, 50f);

		}

		// The squared speed is compared with the squared maxSpeed, so no square root is needed.
		if (rigidBody2D.velocity.sqrMagnitude < maxSpeed * maxSpeed && aiStarted) {
			rigidBody2D.AddForce (forceVector);
		}

	}

	void StartLevel ()
	{
		aiStarted = true;
	}
}

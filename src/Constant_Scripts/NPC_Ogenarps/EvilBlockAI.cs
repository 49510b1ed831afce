/*
 * Pushes a block back and forth at a fixed force. It waits 3 seconds after Start and stays under
 * maxSpeed. Its direction flips whenever it enters a trigger other than a flag, star or danger
 * detector.
 */
using UnityEngine;

public class EvilBlockAI : MonoBehaviour
{
	Rigidbody2D rigidBody2D;
	public bool isInitalInputPressed;
	GameObject player;
	bool aiStarted;

	public float forceApplied = 700;
	public float maxSpeed = 1.5f;
	/// <summary>
	/// Only ever holds 1 or -1. OnTriggerEnter2D swaps it.
	/// </summary>
	public float horisontalInput = 1f;
	float lastTriggerHitTime;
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
	}

	void FixedUpdate ()
	{
		if (horisontalInput * rigidBody2D.velocity.x < 0f) {
			rigidBody2D.angularVelocity = 0f;

			forceVector.x = horisontalInput * forceApplied;

			// 1 * 700 is capped to 50, so the block is always pushed at exactly 50 units of force.
			forceVector.x = Mathf.Clamp (forceVector.x, -50f, 50f);

		} else {
			forceVector.x = horisontalInput * forceApplied;
			forceVector.x = Mathf.Clamp (forceVector.x, -50f, 50f);

		}

		if (rigidBody2D.velocity.sqrMagnitude < maxSpeed * maxSpeed && aiStarted) {
			rigidBody2D.AddForce (forceVector);
		}

	}

	void StartLevel ()
	{
		aiStarted = true;
	}

	private void OnTriggerEnter2D (Collider2D collider2D) {

		if (collider2D.tag == "Flag" || collider2D.tag == "Star" || collider2D.tag == "DangerDetector") {
			return;
		}

		// Ignores any further triggers for 0.1 seconds after a flip. Without this, touching two
		// colliders at once would flip the block and then flip it straight back.
		if (Time.time > lastTriggerHitTime + 0.1f) {
			if (horisontalInput == 1f) {
				horisontalInput = -1f;
			} else {
				horisontalInput = 1f;
			}
			lastTriggerHitTime = Time.time;
			CGUtils.DebugLog ("Trigger hit detected");
		}
	}
}

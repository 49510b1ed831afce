/*
 * Moves a spike straight down while isFalling is set. Once it passes a fixed low y, it snaps back
 * to where it started and waits to be triggered again.
 */
using UnityEngine;

public class FallMovementHandler : MonoBehaviour
{

	public bool isFalling;
	Vector3 tmpPosition;
	Vector3 startPosition;
	float fallSpeed = 3f;

	// Use this for initialization
	void Start ()
	{
		// Records the spawn position that Reset returns to.
		startPosition = transform.position;	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isFalling) {
			tmpPosition = transform.position;
			tmpPosition.y -= fallSpeed * Time.deltaTime;
			transform.position = tmpPosition;

			if (transform.position.y < -4.581f) {
				Reset ();
			}

		}	
	}

	void Reset ()
	{
		transform.position = startPosition;
		isFalling = false;

		// Once reset, the fall speed is always 3.3. The first fall runs at 3.
		fallSpeed = 3f;
		fallSpeed += 0.3f;
		fallSpeed = Mathf.Clamp (fallSpeed, 0, 10);


	}
}

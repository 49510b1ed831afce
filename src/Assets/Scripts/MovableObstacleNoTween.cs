/*
 * Moves the object back and forth between its starting local position and endPosition, each leg
 * taking timeToReachTarget seconds with eased progress. It halts once the Player object is gone.
 */
using UnityEngine;

public class MovableObstacleNoTween : MonoBehaviour
{
	public Vector2 endPosition;
	public float timeToReachTarget = 1;

	private Vector2 startPosition;
	private float endTime;
	private float completedPercentage;
	private Vector3 position = Vector3.zero;
	private Vector2 position2D = Vector2.zero;
	private Transform playerTransform;
	bool movingForward = true;

	void Start()
	{
		startPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
		endTime = Time.time + timeToReachTarget;
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update()
	{
		if (playerTransform == null)
			return;

		if (completedPercentage > 1)
		{
			if (movingForward)
				movingForward = false;
			else
				movingForward = true;
			endTime = Time.time + timeToReachTarget;
		}
		float t = endTime - Time.time;
		// With timeToReachTarget 2 and 0.5 s elapsed, t is 1.5 and progress is (2 - 1.5) / 2 =
		// 0.25.
		completedPercentage = (timeToReachTarget - t) / timeToReachTarget;
		float value = Mathfx.Hermite (0.0f, 1.0f, completedPercentage);
		if (movingForward)
			position2D = Vector2.Lerp (startPosition, endPosition, value);
		else
			position2D = Vector2.Lerp (endPosition, startPosition, value);
		// Only x and y are copied into position, which starts at zero, so the local z is always
		// set to 0.
		position.x = position2D.x;
		position.y = position2D.y;
		transform.localPosition = position;
	}
}

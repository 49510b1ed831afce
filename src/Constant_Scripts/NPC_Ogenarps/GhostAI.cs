/*
 * Floats a ghost sprite straight at the player, ignoring physics, once StartLevel runs 3 seconds
 * after Start. From then on it switches between moving and stopped every 2 seconds. While stopped,
 * its speed eases to 0 and it fades to 40% opacity. While moving, its speed eases back to 1 and it
 * becomes fully opaque.
 */
using UnityEngine;

public class GhostAI : MonoBehaviour
{

	Vector3 directionTowardsPlayer = Vector3.zero;
	GameObject player;
	bool aiStarted;
	Vector3 tmpPosition;
	float movementSpeed = 1f; 
	bool isStopped;
	float delay = 2f;
	float timeLastSpeedChange;
	Color spriteColor;
	SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();

		player = GameObject.FindGameObjectWithTag ("Player");

		Invoke ("StartLevel", 3f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		spriteColor = spriteRenderer.color;

		if (aiStarted) {
			// Because StartLevel sets the timer, the ghost moves for its first 2 seconds and then
			// stops.
			if (Time.time - timeLastSpeedChange > delay) {
				if (isStopped) {
					isStopped = false;
				} else {
					isStopped = true;
				}
				timeLastSpeedChange = Time.time;
			}

			if (isStopped) {
				// Each frame closes a share of the gap to the target, about 2 * deltaTime. Speed
				// and opacity therefore approach their targets smoothly rather than jumping.
				movementSpeed = Mathf.Lerp (movementSpeed, 0, Time.deltaTime * 2f);
				spriteColor.a = Mathf.Lerp (spriteColor.a, 0.4f, Time.deltaTime * 1f);

			} else {
				movementSpeed = Mathf.Lerp (movementSpeed, 1f, Time.deltaTime * 2f);
				spriteColor.a = Mathf.Lerp (spriteColor.a, 1f, Time.deltaTime * 3f);

			}

			//Colouring the sprites
			spriteRenderer.color = spriteColor;
		}


		if (player != null && aiStarted) {
			tmpPosition = transform.position;

			//vector towards the player position
			directionTowardsPlayer = player.transform.position - transform.position;
			// When the ghost sits exactly on the player, Unity's Normalize returns a zero vector,
			// so the ghost stays still.
			directionTowardsPlayer.Normalize ();

			tmpPosition += (directionTowardsPlayer * movementSpeed * Time.deltaTime);
			
			transform.position = tmpPosition;
		}
	}

	void StartLevel ()
	{
		timeLastSpeedChange = Time.time;
		aiStarted = true;
	}
}

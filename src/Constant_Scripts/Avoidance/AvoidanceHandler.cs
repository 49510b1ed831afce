/*
 * Drops spikes at random in survivor mode. Start builds a row of spike copies and keeps each one's
 * FallMovementHandler. Update starts one random spike falling whenever the delay has passed.
 * ReduceSpawnDelay runs every 4 seconds to shorten that delay.
 */
using UnityEngine;

public class AvoidanceHandler : MonoBehaviour
{
	public GameObject objectToSpawn;
	public GameObject[] spawnedObjects;
	public FallMovementHandler[] fallMovementHandlers;
	public float startPositionX;
	public float startPositionY;
	int numberOfObjectsToSpawn = 54;
	/// <summary>
	/// Starts at 100 so no spike drops until the first ReduceSpawnDelay call replaces it. At t=4 it
	/// becomes 0.6, and because lastTimeSpikeActivated is still 0, a spike drops at once.
	/// </summary>
	float delayBetweenSpikes = 100f;
	float lastTimeSpikeActivated;

	// Use this for initialization
	void Start ()
	{

		if (GameGlobals.gameMode != GameGlobals.GameModes.survivor) {
			Destroy (this);
			return;
		}

		spawnedObjects = new GameObject[numberOfObjectsToSpawn];
		fallMovementHandlers = new FallMovementHandler[numberOfObjectsToSpawn];

		for (int i = 0; i < numberOfObjectsToSpawn; i++) {
			// Spikes sit 0.3 units apart, so 54 of them span 15.9 units. Each is turned 180
			// degrees about z.
			spawnedObjects [i] = Instantiate (objectToSpawn, new Vector3 (startPositionX + (0.3f * i), startPositionY, 0), Quaternion.Euler (new Vector3 (0, 0, 180)));
			fallMovementHandlers [i] = spawnedObjects [i].GetComponent<FallMovementHandler> ();
		}

		InvokeRepeating ("ReduceSpawnDelay", 4f, 4f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.time - lastTimeSpikeActivated > delayBetweenSpikes) {
			// The integer overload of Random.Range excludes the upper bound, so the index is 0 to
			// 53.
			int tmpRandomInt = Random.Range (0, numberOfObjectsToSpawn);
			fallMovementHandlers [tmpRandomInt].isFalling = true;

			lastTimeSpikeActivated = Time.time;
		}
	}

	void ReduceSpawnDelay ()
	{
		if (delayBetweenSpikes == 100f) {
			delayBetweenSpikes = 0.6f;
		} else if (delayBetweenSpikes > 0.5f) {
			delayBetweenSpikes -= 0.05f;
		} else if (delayBetweenSpikes > 0.1f) {
			delayBetweenSpikes -= 0.025f;
		} else {
			delayBetweenSpikes -= 0.01f;
		}
		delayBetweenSpikes = Mathf.Clamp (delayBetweenSpikes, 0f, 3f);

	}
}

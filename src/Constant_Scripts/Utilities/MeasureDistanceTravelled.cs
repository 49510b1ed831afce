using UnityEngine;

public class MeasureDistanceTravelled : MonoBehaviour
{
	float startPositionX;

	// Use this for initialization
	void Start ()
	{
		startPositionX = transform.position.x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Signed: moving left of the start gives a negative value.
		GameGlobals.distanceTravelled = transform.position.x - startPositionX;
	}
}

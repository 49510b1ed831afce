using UnityEngine;

public class DirectionChecker : MonoBehaviour
{
	public Vector3 direction;
	private Vector3 lastPosition;
	
	private float lastDirectionCheckTime;
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Samples every 0.1 s, so direction is the displacement over roughly that span, not per
		// frame.
		if (Time.time - lastDirectionCheckTime > 0.1f)
		{
			UpdateDirection();
			lastDirectionCheckTime = Time.time;
		}
	}
	
	void UpdateDirection()
	{
		direction = transform.position - lastPosition;
		lastPosition = transform.position;
	}
}

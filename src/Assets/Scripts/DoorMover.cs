/*
 * Slides a door between two positions: Start records the current position as the end that isClosed
 * names, and Update eases the transform toward desiredPosition every frame. The trigger and set
 * methods only change isClosed and that target.
 */
using UnityEngine;

public class DoorMover : MonoBehaviour
{
	public Vector3 closedPosition;
	public Vector3 openPosition;
	private Vector3 tmpPosition;
	
	private Vector3 desiredPosition;
	

	public bool isClosed;
	// Use this for initialization
	void Start ()
	{
		if (isClosed)
			closedPosition = transform.position;
		else
			openPosition = transform.position;
		
		desiredPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Lerp with deltaTime*2 closes a fixed fraction of the remaining gap each frame, about
		// 3.3% at 60 fps, so the door slows as it nears the target.
		tmpPosition = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * 2);
		transform.position = tmpPosition;
	}
	
	public void OnHittrigger()
	{
		if (isClosed)
			isClosed = false;
		else
			isClosed = true;
		
		if (isClosed)
		{
			desiredPosition = closedPosition;
		}
		else
		{
			desiredPosition = openPosition;
		}
	}
	
	public void OnSetDoorClosed()
	{
		isClosed = true;
		
		if (isClosed)
		{
			desiredPosition = closedPosition;
		}
		else
		{
			desiredPosition = openPosition;
		}
	}
	
	public void OnSetDoorOpened()
	{
		isClosed = false;
		if (isClosed)
		{
			desiredPosition = closedPosition;
		}
		else
		{
			desiredPosition = openPosition;
		}
	}
}

/*
 * Shatters on any 2D collision. Each child BreakableObstaclePart, gathered in Start, is sent off
 * along the collider's DirectionChecker movement at that movement's magnitude, or along -x when
 * there is none, and the root is destroyed 0.25 s later.
 */
using UnityEngine;

public class BreakableObstacle : MonoBehaviour
{
	BreakableObstaclePart[] breakableObstacleParts;
	DirectionChecker directionChecker;
	private float breakupSpeed;
	private Vector3 breakupDirection = new Vector3(-1,0,0);
	
	// Use this for initialization
	void Start ()
	{
		breakableObstacleParts = gameObject.GetComponentsInChildren<BreakableObstaclePart>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnCollisionEnter2D(Collision2D collision2D)
	{
		directionChecker = collision2D.gameObject.GetComponent<DirectionChecker>();
		if (directionChecker != null)
		{
			breakupSpeed = directionChecker.direction.magnitude;
			
			DestroyObject(collision2D.gameObject);
		}
		else
		{
			// Here the field is null, so DestroyObject keeps the previous direction, -x on a first
			// hit, and breakupSpeed keeps its last value, 0 on a first hit.
			DestroyObject(collision2D.gameObject);
		}

	}
	
	void DestroyRoot()
	{
		Object.Destroy(gameObject);
	}
	
	void DestroyObject (GameObject otherGameObject)
	{
		if (directionChecker != null)
		{
			breakupDirection.x = directionChecker.direction.x;
			breakupDirection.y = directionChecker.direction.y;
		}
		
		// Only the heading is kept, since speed is passed separately; a zero movement normalizes
		// to zero.
		breakupDirection.Normalize();
		
		for (int i = 0; i < breakableObstacleParts.Length; i++)
		{
			breakableObstacleParts[i].Breakup(breakupDirection, breakupSpeed);
		}
		
		// The parts detach from this object in Breakup, so destroying the root does not take them
		// with it.
		Invoke("DestroyRoot", 0.25f);
	}
}

/*
 * Spawns a cannon ball at spawnPoint every fireRate seconds, starting 2 seconds after Start, and
 * pushes its Rigidbody2D along the spawn point's local right axis, read once in Start, scaled by
 * force.
 */
using UnityEngine;

public class GunHandler : MonoBehaviour
{
	public GameObject cannonBall;
	
	public GameObject spawnPoint;
	private Vector2 fireDirection;
    public float force = 100;

    public float fireRate = 1;
	// Use this for initialization
	void Start ()
	{
		InvokeRepeating("Fire", 2, fireRate);
		fireDirection.x = spawnPoint.transform.right.x;
		fireDirection.y = spawnPoint.transform.right.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void Fire()
	{
        GameObject newCannonBall = Instantiate(cannonBall, spawnPoint.transform.position,
                                              Quaternion.identity);

		newCannonBall.GetComponent<Rigidbody2D>().AddForce(fireDirection * force);
	}
}

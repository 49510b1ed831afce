/*
 * Pushes any colliding body that has a Rigidbody2D along this object's local up axis, ignoring
 * contacts within 0.1 s of the last bounce. With reBound the force scales with the body's vertical
 * speed; without it, vertical velocity is zeroed first so each bounce gets the same push.
 */
using UnityEngine;

public class BounceObstacle : MonoBehaviour
{
    public Vector2 bounceDirection;
    public float forceAmount;

    private float lastBounce;

    private Vector2 force;
    public bool reBound=true;
    private Vector2 velocityFix = Vector2.zero; //x,y
    // Use this for initialization
    void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		Rigidbody2D rigidBody2d = coll.gameObject.GetComponent<Rigidbody2D>();
		
		if (rigidBody2d != null)
		{
			if (Time.time - lastBounce > 0.1)
			{
                //Bounce only in local y+
                {
                    // The public bounceDirection is overwritten from transform.up on every bounce,
                    // so an inspector value is never used.
                    bounceDirection.x = this.gameObject.transform.up.x;
                    bounceDirection.y = this.gameObject.transform.up.y;
                    if (reBound)
                    {
                        // The factor is -7·|vy|, so vy = -3 gives a force of -21·forceAmount along
                        // local up.
                        force = bounceDirection * forceAmount * (Mathf.Abs(rigidBody2d.velocity.y) * -1 * 7);
                    }
                    else
                    {
                        // Keeping x and zeroing y removes the incoming fall speed before the fixed
                        // push.
                        velocityFix.x = rigidBody2d.velocity.x;
                        velocityFix.y = 0;
                        rigidBody2d.velocity = velocityFix;
                        force = bounceDirection * forceAmount;
                    }

                    rigidBody2d.AddForce(force);
					lastBounce = Time.time;
				}
			}
			else
			{
				CGUtils.DebugLog("Bounce was too soon");
			}
		}
	}
}

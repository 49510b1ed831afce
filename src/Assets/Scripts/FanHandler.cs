/*
 * Pushes each rigidbody hit by a radius-1 circle cast from the fan along its up direction. The
 * force falls off with the square of the distance and is capped at maxForce. Origin and direction
 * are read only in Start, so moving or rotating the fan later does not change where it blows.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine.SceneManagement;
 
public class FanHandler : MonoBehaviour {
       
    Vector2 originPoint;
    Vector2 directionVector;
    RaycastHit2D[] rayCastHit;
    Rigidbody2D otherRigidBody;
    public float forceToApply;
    public float distance;
    float radius = 1.0f;
    public float fanPower = 100;
    public float surfaceArea = 1.0f;
    public float maxForce = 20;
    public float minDistance = 0.1f;
    public float maxDistance = 2.0f;
    
    void Start()
    {
        directionVector = new Vector2(transform.up.x, transform.up.y);
        originPoint     = new Vector2(transform.position.x, transform.position.y);
        directionVector.Normalize();
         
    }
       
   

    void Update()
    {
        rayCastHit = Physics2D.CircleCastAll(originPoint, radius, directionVector);
        for (int i = 0; i < rayCastHit.Length; i++)
        {
            otherRigidBody = rayCastHit[i].rigidbody;     
            if (otherRigidBody != null)
            {
                distance = (originPoint - rayCastHit[i].point).magnitude;
                // Example: fanPower 100, surfaceArea 1 and a hit 5 units away give 100 / 25 = 4.
                // At 2 units the result of 25 is clamped to 20. A zero distance gives infinity,
                // which also clamps to maxForce.
                forceToApply = ((fanPower) / (distance * distance)) * surfaceArea;
                forceToApply = Mathf.Clamp(forceToApply, 0, maxForce);                  
                if (forceToApply > 0)                
                    otherRigidBody.AddForce(directionVector * forceToApply);
            }
        }              
    }
}

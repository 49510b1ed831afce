/*
 * Sets the TweenPosition on the same object to run from the current world position to that
 * position offset by tweenAmount over duration seconds, then starts it.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using System.Linq;
 
public class MovableObstacle : MonoBehaviour {
       
    TweenPosition tweenPosition;
    public Vector3 tweenAmount;
    
    public float duration;
       
    void Start()
    {
        tweenPosition = gameObject.GetComponent<TweenPosition>();
        tweenPosition.duration = duration;
        tweenPosition.from = transform.position;
        tweenPosition.to = transform.position + tweenAmount;
        tweenPosition.Play(true); 
    }
       
    void Update()
    {
 

    }
}

/*
 * In the Menu scene, enlarges the object to scale 1.5 and makes its Rigidbody2D kinematic so
 * physics leaves it in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSetSizeForMenu : MonoBehaviour { 
 
	void Start () 
	{
		if (SceneManager.GetActiveScene().name == "Menu")
		{ 
			gameObject.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
			gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
		}
	}
 
	
	void Update () 
	{
 
	}
}

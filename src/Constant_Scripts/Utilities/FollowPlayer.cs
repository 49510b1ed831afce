/*
 * In endless mode, eases this object's x toward the player's x plus a lead. The lead grows with
 * the player's rightward speed.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

	GameObject playerGameObject;
	Vector3 position;
	Rigidbody2D playerRigidBody;
	float stayAheadOfThePlayerX;

	// Use this for initialization
	void Start () {
		
		if (GameGlobals.gameMode != GameGlobals.GameModes.endless) {
			Destroy (this);
		}

	}
	
	// Update is called once per frame
	void Update () {

		// Looks for the player every frame until it is found. The player is also expected to carry
		// a Rigidbody2D.
		if (playerGameObject == null) {
			playerGameObject = GameObject.FindGameObjectWithTag ("Player");
		} else {

			if (playerRigidBody == null) {
				playerRigidBody = playerGameObject.GetComponent<Rigidbody2D> ();
			}

			stayAheadOfThePlayerX = Mathf.Lerp (stayAheadOfThePlayerX, playerRigidBody.velocity.x + 2, Time.deltaTime);
			// The lead eases toward the speed plus 2, kept between 0 and 6. Standing still settles
			// at 2, moving left drops it to 0, and a speed of 10 caps it at 6.
			stayAheadOfThePlayerX = Mathf.Clamp (stayAheadOfThePlayerX, 0, 6);

		
			position = transform.position;
			position.x = Mathf.Lerp (position.x, playerGameObject.transform.position.x + stayAheadOfThePlayerX, Time.deltaTime * 7f);

			transform.position = position;
		
		}

	}

}

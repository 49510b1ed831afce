using UnityEngine;

public class RemoveRightBoundryOnEndless : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(GameGlobals.gameMode == GameGlobals.GameModes.endless){
			// Removes the whole boundary object, not just this script.
			Destroy (gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

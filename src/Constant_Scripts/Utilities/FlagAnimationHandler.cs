/*
 * Slides a flag object toward endPosition for 2 seconds after StartAnimation is called, and then
 * stops it wherever it has reached.
 */
using UnityEngine;

public class FlagAnimationHandler : MonoBehaviour {

	public GameObject flagObject;
	public Vector3 endPosition;
	bool isAnimationActive;
	Vector3 position3D = Vector3.zero;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(isAnimationActive){
			position3D = flagObject.transform.localPosition;
			// Each frame moves the flag a deltaTime share of the remaining gap. At 60 frames per
			// second, about 13% of the distance is still left when the 2 seconds end.
			position3D = Vector3.Lerp(position3D, endPosition, Time.deltaTime);
			flagObject.transform.localPosition = position3D;
		}
	}

	public void StartAnimation(){
		isAnimationActive = true;
		Invoke ("StopAnimation", 2f);
	}

	public void StopAnimation(){
		isAnimationActive = false;
	}
}

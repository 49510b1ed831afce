/*
 * Deactivates its GameObject at Start when an inspector flag conflicts with the input state in
 * GameGlobals: touch-only items without touch, gamepad-only items without a joystick, or items
 * hidden when a joystick is connected.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HideShowUIItem : MonoBehaviour
{
	public bool onlyShowWhenTouchIsUsed;
	public bool onlyShowWhenGamePadIsUsed;
	public bool hidenWhenGamePadIsUsed;

	// Use this for initialization
	void Start ()
	{
		if(onlyShowWhenTouchIsUsed && !GameGlobals.isTouchUsed)
		{
			gameObject.SetActive(false);
		}

		if(onlyShowWhenGamePadIsUsed && !GameGlobals.isJoystickConnected)
		{
			gameObject.SetActive(false);
		}

		if (hidenWhenGamePadIsUsed && GameGlobals.isJoystickConnected)
		{
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

}

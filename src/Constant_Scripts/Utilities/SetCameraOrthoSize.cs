/*
 * Fits the orthographic camera so that 18 world units always span the screen width, unless the
 * clamp on size takes over. It recalculates whenever the screen size changes.
 */
using UnityEngine;

public class SetCameraOrthoSize : MonoBehaviour
{
	int lastScreenWidth;
	int lastScreenHeight;
	Camera camera;

	// Use this for initialization
	void Start ()
	{
		camera = GetComponent<Camera> ();

		ResizeCamera ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight) {
			ResizeCamera ();
		}
	}

	void ResizeCamera ()
	{
		// Half the height of the view is 9 * height / width. At 1920x1080 this gives 5.0625.
		camera.orthographicSize = 18f * Screen.height / Screen.width * 0.5f;

		// For screens wider than 9:5, the minimum of 5 raises the size, and more than 18 units are
		// shown across.
		camera.orthographicSize = Mathf.Clamp (camera.orthographicSize, 5, 100f);

		// Stores the size just applied, so that Update only resizes again after a real change.
		lastScreenWidth = Screen.width;
		lastScreenHeight = Screen.height;
		CGUtils.DebugLog ("Camera resized width: " + Screen.width + " height: " + Screen.height);
		CGUtils.DebugLog ("camera scale: " + camera.orthographicSize + " aspect ratio: " + camera.aspect);
	}

}

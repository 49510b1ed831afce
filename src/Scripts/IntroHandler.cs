/*
 * Intro-scene controller. On Xbox One it turns off mouse input and locks and hides the cursor, and
 * OnIntroCompleted waits one second and then loads scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroHandler : MonoBehaviour {

	public UISprite uiSpriteWinStore;

	public UISprite uiSpriteGooglePlayStore;

	public UISprite uiSpriteAppleStore;

	// Use this for initialization
	void Awake () {

		if(Application.platform == RuntimePlatform.XboxOne){
			UICamera uiCamera = gameObject.GetComponentInChildren<UICamera>();
			uiCamera.useMouse = false;
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
	}

	void Start(){

	}

	// Update is called once per frame
	void Update () {
	
	}



	public void OnIntroCompleted(){

		Invoke("LoadMenu", 1);
	}

	private void LoadMenu(){

		SceneManager.LoadScene(1);

	}
}

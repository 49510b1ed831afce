/*
 * Runs the main menu scene: panel switching, the saved audio toggle, player skin browsing with
 * star-based locks, level and mode launching through Levels, external links, and server logging.
 * Start hides ads, runs the update check while GameGlobals.checkedForUpdate is false, signs in to
 * Google Play Games, restores the saved skin and reopens level select after play. Update polls the
 * back button, shoulder and Start buttons, touches and the store handler's purchase flag each
 * frame. Most panel changes call HideAllPanels and then enable a single panel, so panels swap
 * instead of stacking.
 */
using UnityEngine;
using System.Collections;


using System;
using System.Collections.Generic; // List<> and Dictionary<,>

using GooglePlayGames;

using UnityEngine.Purchasing;

public class MainMenu : MonoBehaviour {

	[Header("Panels")]
	public UIPanel uiPanelMain;
	public UIPanel uiPanelSelectLevel;
    public UIPanel uiPanelSelectEndlessGameMode;
    public UIPanel uiPanelUpdate;
	public UIPanel uiPanelMoreGames;
	public UIPanel uiPanelReviewPanel;
	public UIPanel uiPanelMainStorePanel;
	public UIPanel uiPanelStorePanelBuy;
	public UIPanel uiPanelStorePanelSuccessful;

	[Header("Audio Button")]
	public GameObject audioOn;
	public GameObject audioOff;

	[Header("Buttons")]
	public UIButton uiButtonAchievements;
	public UIButton uiButtonScoreBoard;
	public UIButton uiButtonMoreGames;
	public UIButton uiButtonStore;

    public TweenAlpha tweenAlphaFadeOut;

	[Header("Player Ball")]
	public GameObject playerBall;

	[Header("LockedChar")]
	public UIWidget lockedContainer;
	public UILabel uiLabelStarsRequried;
	/// <summary>
	/// Set by OnStartLevelClicked. While it is true, Update fades the menu music toward zero.
	/// </summary>
	private bool isStartLevelClicked;

	[Header("IAP")]
	public StoreHandler storeHandler;

	[Header("Music")]
	public AudioSource audioSourceMenuMusic;

	private string updateURL = string.Empty;

	/// <summary>
	/// Read by LogToServerCo when it builds its form; LogToServer fills them just before starting
	/// it.
	/// </summary>
	private string logToServerHeader = string.Empty;
	private string logToServerData = string.Empty;

	/// <summary>
	/// Set by LevelPickerHandler.OnClicked before OnStartLevelClicked; StartLevel loads this index.
	/// </summary>
	public int levelIndex;

	/// <summary>
	/// The skin currently previewed, which may be a locked one. This class writes only unlocked
	/// indices to playerSkinID.
	/// </summary>
	private int skinIndex;

	private PlayerAnimation playerAnimation;

	private int numberOfTimesPlayed;

	private static IStoreController m_StoreController;          // The Unity Purchasing system
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems

	// Use this for initialization
	void Awake () {
		// On handheld devices the UI camera ignores the mouse, and the cursor is locked and
		// hidden.
		if(SystemInfo.deviceType == DeviceType.Handheld){
			UICamera uiCamera = gameObject.GetComponentInChildren<UICamera>();
			uiCamera.useMouse = false;
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
	}

	void Start(){


        UpdateAudio();

        OSCommunication.FireHideAds();
        GoogleAdsHandler.HideAds();

		// GetAlertUpdatesCo sets the flag as it starts, so later menu loads skip the check.
		if(!GameGlobals.checkedForUpdate){
			StartCoroutine("GetAlertUpdatesCo");
		}

		OSCommunication.FireRequestFullScreenAd();

		numberOfTimesPlayed = PlayerPrefs.GetInt("numberOfTimesPlayed");

		if(GameGlobals.isPremiumVersion){
			uiButtonStore.gameObject.SetActive(false);
		}

        // Sign-in is attempted only when not already authenticated. The callback shows the
        // achievement and leaderboard buttons on success and hides them on failure.
        if(!Social.localUser.authenticated){
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate ((bool Success) => { uiButtonAchievements.gameObject.SetActive(Success); uiButtonScoreBoard.gameObject.SetActive(Success); });
        }else{
		    uiButtonAchievements.gameObject.SetActive(true);
		    uiButtonScoreBoard.gameObject.SetActive(true);
        }
		

		playerAnimation = playerBall.GetComponentInChildren<PlayerAnimation>();
		skinIndex = PlayerPrefs.GetInt("playerSkinID");
		// Called only for its side effect: it shows or hides the locked banner for the saved skin.
		IsCharLocked(skinIndex);

        // The flag is cleared so that a later menu load, without a new return from play, starts on
        // the main panel.
        if (GameGlobals.isBackFromPlaying)
        {
            GameGlobals.isBackFromPlaying = false;
            OnOpenLevelSelect();
        }
	}

	void Update(){
        if (isStartLevelClicked) {
            // Lerp with Time.deltaTime removes a fixed share per frame. At 60 fps each frame keeps
            // about 98.3% of the volume, so after the two-second delay before StartLevel about 13%
            // is left.
            audioSourceMenuMusic.volume = Mathf.Lerp(audioSourceMenuMusic.volume, 0f, Time.deltaTime);
        }

        // Back from any listed sub-panel returns to the main panel. On the main panel, or on a
        // panel not listed, it does nothing.
        if (CGUtils.isBackButtonPressed()) {
                if (uiPanelSelectLevel.gameObject.activeInHierarchy)
                {
                    HideAllPanels();
                    uiPanelMain.gameObject.SetActive(true);

                }
                else if (uiPanelMoreGames.gameObject.activeInHierarchy)
                {
                    HideAllPanels();
                    uiPanelMain.gameObject.SetActive(true);
                }
                else if (uiPanelReviewPanel.gameObject.activeInHierarchy)
                {
                    HideAllPanels();
                    uiPanelMain.gameObject.SetActive(true);
                }
                else if (uiPanelUpdate.gameObject.activeInHierarchy)
                {
                    HideAllPanels();
                    uiPanelMain.gameObject.SetActive(true);
                }
                else if (uiPanelMainStorePanel.gameObject.activeInHierarchy)
                {
                    HideAllPanels();
                    uiPanelMain.gameObject.SetActive(true);
                }
                else if (uiPanelSelectEndlessGameMode.gameObject.activeInHierarchy)
                {
                    HideAllPanels();
                    uiPanelMain.gameObject.SetActive(true);
                }
        }

		//detect gestures
		if(uiPanelMain.gameObject.activeInHierarchy){
			//up
			if(Input.GetButtonDown("RB")){
				OnNextPlayerSkin();
			}
			
			//down
			if(Input.GetButtonDown("LB")){
				OnPrevPlayerSkin();
			}
		}

		//Toggle visibility of player ball
		if(uiPanelMain.gameObject.activeInHierarchy){
			playerBall.SetActive(true);
		}else{
			playerBall.SetActive(false);
		}

		//Show a different panel when purchase is completed
		if(storeHandler.isPurchaseCompleted && !uiPanelStorePanelSuccessful.gameObject.activeInHierarchy){
			uiPanelStorePanelBuy.gameObject.SetActive(false);
			uiPanelStorePanelSuccessful.gameObject.SetActive(true);
		}

        // Xbox controller support for start button -> load level picker
        if (Input.GetButtonDown("Start") && !uiPanelSelectLevel.gameObject.activeInHierarchy)
        {
            OnOpenLevelSelect();
        }

        // Once any touch is seen the global flag is set, and nothing here clears it.
        if(Input.touchCount > 0)
            GameGlobals.isTouchUsed = true;
    }

	/// <summary>
	/// The fade-out tween plays in reverse, Update starts fading the music, and StartLevel loads
	/// levelIndex two seconds later.
	/// </summary>
	public void OnStartLevelClicked(){
		isStartLevelClicked = true;

        tweenAlphaFadeOut.PlayReverse();
        Invoke("StartLevel", 2.0f);

        CGUtils.DebugLog("OnStartLevelClicked");
	}

	/// <summary>
	/// A missing AudioOff key reads as 0, so the first click turns audio off. The value is saved
	/// before UpdateAudio reapplies it.
	/// </summary>
	public void OnAudioClicked(){
		if(PlayerPrefs.GetInt("AudioOff") == 1) {
			PlayerPrefs.SetInt("AudioOff",0);
		}else {
			PlayerPrefs.SetInt("AudioOff",1);
		}
		PlayerPrefs.Save();

		UpdateAudio();
	}

    private void StartLevel()
    {
        Levels.LoadLevel(levelIndex);
    }

    /// <summary>
    /// Endless and survivor modes share this picker. Their start handlers load at once, with no
    /// fade.
    /// </summary>
    public void OnShowEndlessModePicker() {
        HideAllPanels();
        uiPanelSelectEndlessGameMode.gameObject.SetActive(true);
    }

    public void OnStartEndless() {
        Levels.LoadEndlessLevel();
    }

    public void OnStartSurvivor()
    {
        Levels.LoadSurvivorLevel();
    }

	/// <summary>
	/// Applies the setting to every sound through AudioListener.volume, set to 0 or 1, and shows
	/// the matching icon.
	/// </summary>
	private void UpdateAudio(){
		if(PlayerPrefs.GetInt("AudioOff") == 1){
			AudioListener.volume = 0.0f;
			audioOn.SetActive(false);
			audioOff.SetActive(true);
        }else{
			AudioListener.volume = 1.0f;
			audioOn.SetActive(true);
			audioOff.SetActive(false);
		}
	}

	/// <summary>
	/// The store buy and purchase-successful panels are not in this set and keep their state.
	/// </summary>
	private void HideAllPanels(){
        uiPanelMain.gameObject.SetActive(false);        
        uiPanelSelectLevel.gameObject.SetActive(false);
		uiPanelUpdate.gameObject.SetActive(false);
		uiPanelMoreGames.gameObject.SetActive(false);
		uiPanelReviewPanel.gameObject.SetActive(false);
		uiPanelMainStorePanel.gameObject.SetActive(false);
        uiPanelSelectEndlessGameMode.gameObject.SetActive(false);
    }

	public void OnOpenLevelSelect(){
		HideAllPanels();
		uiPanelSelectLevel.gameObject.SetActive(true);
	}

	public void OnBackToMainMenu(){
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
	}

	public void OnOpenReviewPanel(){
		HideAllPanels();
		// Windows Store ARM and x86 players skip the prompt panel and go straight to OnReview.
		if(Application.platform != RuntimePlatform.WSAPlayerARM && Application.platform != RuntimePlatform.WSAPlayerX86){
			uiPanelReviewPanel.gameObject.SetActive(true);
		}else{
			OnReview();
		}
	}

	/// <summary>
	/// Notifies OSCommunication, then uses the Android JNI bridge to start an ACTION_VIEW intent
	/// for the store page from the current Unity activity.
	/// </summary>
	public void OnReview(){
		OSCommunication.FireRequestReview();

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","market://details?id=com.example.SuperBounceBallMaze");

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		currentActivity.Call("startActivity",intentObject);
	}

	public void OnTwitter(){
		Application.OpenURL ("https://twitter.com/example_dev");
	}

	public void OnFaceBook(){
		Application.OpenURL ("https://www.facebook.com/ExampleGameStudio");
	}

	public void OnMoreGames(){
		HideAllPanels();
		uiPanelMoreGames.gameObject.SetActive(true);
	}

    public void OnOpenAchivements(){
        Social.ShowAchievementsUI();
    }

    public void OnOpenScoreBoard(){
        Social.ShowLeaderboardUI();
    }

	public void OnNewsletterSubscribe(){
		Application.OpenURL ("http://eepurl.com/example");
	}

	/// <summary>
	/// Sends the same store-page intent as OnReview, then returns to the main panel.
	/// </summary>
	public void OnUpdate(){
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","market://details?id=com.example.SuperBounceBallMaze");
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), uriObject);
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		currentActivity.Call("startActivity",intentObject);
		
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
	}

	public void OnUpdateNotNow(){
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
	}

	public void OnVisitWebsite(){
		Application.OpenURL("http://blog.gamestudio.example/super-bounce-ball-maze/");
	}

	public void OnPowerOffButton(){
        Application.Quit();
	}

	/// <summary>
	/// Wraps past the last regularSprite index to 0; for example, with 11 sprites, index 10 goes to
	/// 0. The skin is always previewed but is saved only when unlocked, so browsing locked skins
	/// keeps the last unlocked choice stored.
	/// </summary>
	public void OnNextPlayerSkin(){
		skinIndex++;

		if(skinIndex > playerAnimation.regularSprite.Length-1){
			skinIndex = 0;
		}

		if(!IsCharLocked(skinIndex)){
			PlayerPrefs.SetInt("playerSkinID", skinIndex);
		}

		playerAnimation.UpdatePlayerSkin(skinIndex);
	}
	
	/// <summary>
	/// Mirror of OnNextPlayerSkin: stepping below 0 wraps to the last sprite index.
	/// </summary>
	public void OnPrevPlayerSkin(){
		skinIndex--;
		
		if(skinIndex < 0){
			skinIndex = playerAnimation.regularSprite.Length-1;
		}

		if(!IsCharLocked(skinIndex)){
			PlayerPrefs.SetInt("playerSkinID", skinIndex);
		}
		
		playerAnimation.UpdatePlayerSkin(skinIndex);
	}

	/// <summary>
	/// Returns whether the skin at index needs more stars than are saved, and updates the locked
	/// overlay to match. Index 0 is free; indices 1 to 10 need 3, 6, 9, 11, 13, 14, 15, 18, 25 and
	/// 30 stars. With 10 stars, index 4 shows '11X' and returns true, while index 3 hides the
	/// overlay and returns false. Any other index returns false and leaves the overlay unchanged.
	/// </summary>
	private bool IsCharLocked(int index){

	   bool locked = false;

		int starsFound = 0;
		// A level counts once if any value is stored under its name plus '_star'. The total is
		// recomputed from PlayerPrefs on every call.
		for(int i=0; i<Levels.levelNames.Length; i++){
			if (PlayerPrefs.HasKey (Levels.levelNames[i] + "_star")) starsFound++;
		}

		if(index == 0){
			lockedContainer.gameObject.SetActive(false);
		}else if(index == 1){
			if(starsFound >= 3){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "3X";
				locked = true;
			}
		}else if(index == 2){
			if(starsFound >= 6){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "6X";
				locked = true;
			}
		}else if(index == 3){
			if(starsFound >= 9){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "9X";
				locked = true;
			}
		}else if(index == 4){
			if(starsFound >= 11){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "11X";
				locked = true;            
			}
		}else if(index == 5){
			if(starsFound >= 13){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "13X";
				locked = true;
			}
		}else if(index == 6){
			if(starsFound >= 14){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "14X";
				locked = true;
			}
		}else if(index == 7){
			if(starsFound >= 15){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "15X";
				locked = true;
			}
		}else if(index == 8){
			if(starsFound >= 18){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "18X";
				locked = true;
			}
		}else if(index == 9){
			if(starsFound >= 25){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "25X";
				locked = true;
			}
		}else if(index == 10){
			if(starsFound >= 30){
				lockedContainer.gameObject.SetActive(false);
			}else{
				lockedContainer.gameObject.SetActive(true);
				uiLabelStarsRequried.text = "30X";
				locked = true;
			}
		}

		return locked;
	}

	public void OnShowRemoveAdsClicked(){
		HideAllPanels();
		uiPanelMainStorePanel.gameObject.SetActive(true);
	}

	#region Analytics

    /// <summary>
    /// Stores the arguments in fields and starts LogToServerCo by name. The coroutine reads them at
    /// once, because it runs to its first yield inside StartCoroutine.
    /// </summary>
    public void LogToServer(string header, string data)
    {
        logToServerHeader = header;
        logToServerData = data;
        StartCoroutine("LogToServerCo");
    }

    public void OnNewsletterNewLevelsClicked(){
		Application.OpenURL("https://goo.gl/example");
	}

	/// <summary>
	/// Posts the header and data along with the game, version, platform and the player's saved play
	/// count, ID and country code. It then only writes the reply or error to the debug log.
	/// </summary>
	private IEnumerator LogToServerCo(){
		WWWForm form = new WWWForm();
		form.AddField("gameName", GameGlobals.gameName);
		form.AddField("gameVersion", GameGlobals.gameVersion);
		form.AddField("platform", Application.platform.ToString());

        form.AddField("logHeader", logToServerHeader);
        form.AddField("logData", logToServerData);
		form.AddField("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed"));
		form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
		form.AddField("countryCode", PlayerPrefs.GetString("CountryCode"));
		// The random query value, from 0 to 9999, changes the request URL on each call.
		WWW wwwRequest = new WWW("http://www.gamestudio.example/API_General.asmx/SetLogger?randValue=" + UnityEngine.Random.Range(0, 10000), form);
		yield return wwwRequest;
		if(string.IsNullOrEmpty(wwwRequest.error))
		{
			CGUtils.DebugLog("WWW LogToServerCo Result:" + wwwRequest.text);
		}
		else
		{
			CGUtils.DebugLog("WWW LogToServerCo Error:" + wwwRequest.error);
		}
	}

	/// <summary>
	/// Asks the server for alerts for this game and version, adding 'Premium' to the name on the
	/// premium build. It shows the update panel when the reply carries a URL.
	/// </summary>
	private IEnumerator GetAlertUpdatesCo(){
		// Set before the request, so a failed check is not repeated on later menu loads.
		GameGlobals.checkedForUpdate = true;
		WWWForm form = new WWWForm();
		if(GameGlobals.isPremiumVersion){
			form.AddField("gameName", GameGlobals.gameName + "Premium");
		}else{
			form.AddField("gameName", GameGlobals.gameName);
		}
		form.AddField("gameVersion", GameGlobals.gameVersion);
		form.AddField("platform", Application.platform.ToString());
		CGUtils.DebugLog("Application.platform:" + Application.platform.ToString());
		WWW wwwRequest = new WWW("http://www.gamestudio.example/API_General.asmx/GetAlertsUpdates?randValue=" + UnityEngine.Random.Range(0, 10000), form);
		yield return wwwRequest;
		if(string.IsNullOrEmpty(wwwRequest.error))
		{
			CGUtils.DebugLog("WWW GetAlertUpdatesCo Result:" + wwwRequest.text);

			//Check if update
			if(wwwRequest.text.Contains("|http")){
				// A reply shaped A|B|C is split on '|' and B is taken as the URL. The presence of
				// '|http' guarantees that B exists.
				string[] list = wwwRequest.text.Split('|');
				string parsed = list[1];

				// Either scheme stores the piece in updateURL and replaces the current panel with
				// the update panel.
				if(parsed.Contains("http://")){
					updateURL = parsed;
					CGUtils.DebugLog("Parsed URL:" + updateURL);
					HideAllPanels();
					uiPanelUpdate.gameObject.SetActive(true);
					CGUtils.DebugLog("Found update!");
				}else if(parsed.Contains("https://")){
					updateURL = parsed;
					CGUtils.DebugLog("Parsed URL:" + updateURL);
					HideAllPanels();
					uiPanelUpdate.gameObject.SetActive(true);
					CGUtils.DebugLog("Found update!");
				}
			}else{
				CGUtils.DebugLog("No updates found");
			}
		}
		else
		{
			CGUtils.DebugLog("WWW GetAlertUpdatesCo Error:" + wwwRequest.error);
		}
	}
	#endregion
}

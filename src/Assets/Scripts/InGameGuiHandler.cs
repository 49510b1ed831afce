/*
 * Runs the in-game HUD, the pause menu and the end-of-round screens for three game modes, and
 * offers a level-skip button backed by ads. Awake turns off key navigation on the end panels, and
 * Start sets up platform input, tutorial hints, ads and the skip button from the failure count.
 * Update then runs once per frame: it handles back and pause input and one of three mode branches,
 * endless countdown, survivor stopwatch or level time attack. When a round ends, that branch
 * switches panels once, saves a record to PlayerPrefs, submits the score on non-mobile platforms,
 * schedules a rank lookup and fades the panel in. State is shared through GameGlobals statics and
 * the flags isTimerStarted, isEndOfLevelSequenceStarted, startEndScoreFadeIn and
 * isCheatButtonPressed, and the ad callbacks lead to HandleAdClicked, which loads the next level
 * once the skip button has been pressed.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;


/// <summary>
/// Expects an InGameScreenTransitionHandler on the same GameObject and a GameObject tagged Player
/// that carries a PlayerInput component; both are looked up at startup, and later code uses them
/// without null checks.
/// </summary>
public class InGameGuiHandler : MonoBehaviour
{
    // Menus
    [Header("Panels")]
    public UIPanel uiPanelPause;
    /// <summary>
    /// Panels are shown and hidden with SetActive; Update also drives the alpha of the two
    /// end-of-round panels from 0 toward 1.
    /// </summary>
    public UIPanel uiPanelInGame;
    public UIPanel uiPanelEndlessGameOver;
    public UIPanel uiPanelHallOfFame;
    public UIPanel uiPanelChangeName;
    public UIPanel uiPanelLevelCompleted;

    //In game common
    [Header("In game buttons")]
    public UIButton uiButtonCheat;
    /// <summary>
    /// Shown at most once per install; Start records the showing under the PlayerPrefs key
    /// cheatLabelDisplayed.
    /// </summary>
    public UILabel uiLabelCheat;
    public UIButton uiButtonPause;
    public UIButton uiButtonRestart;
    /// <summary>
    /// Set by OnCheatClicked; Update and HandleAdClicked read it to decide whether a finished ad
    /// should advance to the next level.
    /// </summary>
    private bool isCheatButtonPressed;

    // In game labels
    [Header("In game labels")]
    public UILabel uiLabelLevelTip;
    /// <summary>
    /// Shows metres travelled in endless mode and elapsed seconds rounded to two decimals in the
    /// other modes.
    /// </summary>
    public UILabel uiLabelDistanceTime;

    //Endless UI ingame
    [Header("Endless UI in game")]
    public UILabel uiLabelEndlessTimer;

    //Game over shared
    [Header("Game over shared")]
    private bool startEndScoreFadeIn = false;

    // GameOver Endless
    [Header("Endless UI gameover")]
    public UILabel uiLabelHeaderText;
    /// <summary>
    /// In survivor mode this label shows the final time rather than a distance, and its header is
    /// renamed to Time.
    /// </summary>
    public UILabel uiLabelDistanceGameover;
    public UILabel uiLabelEndlessFirstItemHeader;
    public UIButton uiButtonViewHallOfFame;
    public UILabel uiLabelNewRecord;
    public UILabel uiLabelRank;
    /// <summary>
    /// Shows the stored best for the scene: whole metres in endless mode, seconds in survivor mode.
    /// </summary>
    public UILabel uiLabelBestDistanceGameover;
    /// <summary>
    /// Played with a 1.2 second delay when the round beats the stored best.
    /// </summary>
    public AudioSource audioSourceNewRecord;

    //GameOver Levels
    [Header("Level UI gameover")]
    public UILabel uiLabelHeaderTextLevels;
    public UILabel uiLabelCurrentTimeLevelsGameOver;
    public UILabel uiLabelBestTimeLevelsGameOver;
    public UIButton uiButtonViewHallOfFameTimeAttack;
    public UILabel uiLabelNewRecordTimeAttack;
    public UILabel uiLabelRankTimeAttack;
    /// <summary>
    /// Activated on level completion only when the PlayerPrefs key "&lt;level&gt;_star" exists.
    /// </summary>
    public UI2DSprite uiSpriteStarCollected;

    /// <summary>
    /// Found in Start; in endless and level modes its isInitalInputPressed flag starts the timer,
    /// while survivor mode starts it without waiting for input.
    /// </summary>
    private PlayerInput playerInput;

    //Endless times
    [Header("Endless color settings")]
    public Color colorTimeLeftOK;
    /// <summary>
    /// The danger colour is used while fewer than 5 seconds of the endless countdown remain.
    /// </summary>
    public Color colorTimeLeftDanger;
    /// <summary>
    /// Delay in seconds before Start's scheduled HideAds call: 4 by default, and 0 when one of the
    /// ad branches offers the skip button.
    /// </summary>
    private float adsHideTimer = 4.0f;

    //Tutorial
    [Header("Tutorial")]
    public UISprite uiSpriteTapLeft;
    /// <summary>
    /// Tap hints, activated in Start only in the two tutorial scenes and only when no joystick is
    /// connected.
    /// </summary>
    public UISprite uiSpriteTapRight;

    //Input buttons for navigation
    [Header("Navigation input buttons Regular mode")]
    public UIKeyNavigation uiNavigationNextLevel;
    /// <summary>
    /// The three level-mode navigation components start disabled and are enabled together once the
    /// level-completed panel's alpha is between 0.5 and 1.
    /// </summary>
    public UIKeyNavigation uiNavigationHallOfFame;
    public UIKeyNavigation uiNavigationRestartLevel;

    // Navigation stuff Endless
    [Header("Navigation input buttons Endless mode")]
    public UIKeyNavigation uiNavigationRestartLevelEndless;
    /// <summary>
    /// The endless and survivor navigation components are enabled together once the game-over
    /// panel's alpha is between 0.8 and 1.
    /// </summary>
    public UIKeyNavigation uiNavigationHallOfFameEndless;
    public UIKeyNavigation uiNavigationMainMenuEndless;
    
    /// <summary>
    /// Used by OnRestartClicked and OnNextLevel to show full-screen ads before a scene load.
    /// </summary>
    private InGameScreenTransitionHandler inGameScreenTransitionHandler;

    // Hall of fame
    [Header("Hall of fame")]
    public UILabel uiLabelChangeNameButton;

    /// <summary>
    /// Set once per scene load, when the mode's timer first starts; it is never cleared here.
    /// </summary>
    private bool isTimerStarted;
    /// <summary>
    /// Guards the one-time switch to an end-of-round panel, so records are saved and scores are
    /// sent only once per round.
    /// </summary>
    private bool isEndOfLevelSequenceStarted;


    /// <summary>
    /// Disables all end-panel key navigation, so controller input cannot trigger end-of-round
    /// buttons before their panel has faded in.
    /// </summary>
    void Awake()
    {
        // On consoles, NGUI mouse handling is turned off and the cursor is locked and hidden.
        if (SystemInfo.deviceType == DeviceType.Console)
        {
            UICamera uiCamera = gameObject.GetComponentInChildren<UICamera>();
            uiCamera.useMouse = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        // Requires the transition handler to sit on this same GameObject.
        inGameScreenTransitionHandler = gameObject.GetComponent<InGameScreenTransitionHandler>();

        uiNavigationNextLevel.enabled = false;
        uiNavigationHallOfFame.enabled = false;
        uiNavigationRestartLevel.enabled = false;

        uiNavigationRestartLevelEndless.enabled = false;
        uiNavigationHallOfFameEndless.enabled = false;
        uiNavigationMainMenuEndless.enabled = false;
    }


    /// <summary>
    /// Runs once after Awake and sets up the HUD for the current scene and mode. The ad checks and
    /// the scheduled HideAds call depend on GameGlobals.failedLevelCounter and the premium flag.
    /// </summary>
    void Start()
    {
        CGUtils.DebugLog("GUI Start, GameGlobals.failedLevelCounter=" + GameGlobals.failedLevelCounter);
        if (Application.platform == RuntimePlatform.XboxOne)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        // Only the first connected joystick is checked; if its name contains "Xbox",
        // GameGlobals.isXbox is set.
        if (Input.GetJoystickNames().Length > 0 &&
            Input.GetJoystickNames()[0].Contains("Xbox"))
        {
            GameGlobals.isXbox = true;
        }

        // Tutorial tap hints depend on the exact scene names and are hidden when a joystick is
        // connected.
        if (SceneManager.GetActiveScene().name == "Tutorial_RollRight" &&
            !GameGlobals.isJoystickConnected)    
        {
            uiSpriteTapRight.gameObject.SetActive(true);
        }

        if (SceneManager.GetActiveScene().name == "Tutorial_RollLeft" &&
           !GameGlobals.isJoystickConnected)
        {
            uiSpriteTapLeft.gameObject.SetActive(true);
        }

        // Update reads playerInput every frame in endless and level modes, so a Player-tagged
        // object with PlayerInput must exist in the scene.
        playerInput = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>();

        GoogleAdsHandler.InitRewardAd();
        GoogleAdsHandler.InitInterstitialAd();

        // failed level cheat
        uiButtonCheat.gameObject.SetActive(false);
        uiLabelCheat.gameObject.SetActive(false);
        // With ads shown, pause and restart start hidden; HideAds turns them back on after
        // adsHideTimer seconds unless a joystick is connected.
        if (GameGlobals.showAds)
        {
            uiButtonPause.gameObject.SetActive(false);
            uiButtonRestart.gameObject.SetActive(false);
        }

        // Initialises Unity Ads only if it is not initialised already; otherwise it just logs the
        // state.
        if (Advertisement.isInitialized == false)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            CGUtils.DebugLog("Unity Advertisement was not Initialize");
        }
        else
            CGUtils.DebugLog("Unity Advertisement is Initialize");

        // Ad available?
        if (GameGlobals.failedLevelCounter > 2 && Advertisement.IsReady())
        {
            // After more than two failures, the skip button appears if an ad source is ready,
            // checked in the order Unity Ads, AdMob reward, AdMob interstitial, and only the first
            // ready source's branch runs. For example, with failedLevelCounter 3 and no Unity ad
            // ready but a reward ad loaded, the second branch runs. The banner is hidden only when
            // the explanation label is shown for the first time.
            uiButtonCheat.gameObject.SetActive(true);
            if (!PlayerPrefs.HasKey("cheatLabelDisplayed"))
            {
                uiLabelCheat.gameObject.SetActive(true);
                PlayerPrefs.SetInt("cheatLabelDisplayed", 1);

                // Hide banner ad
                GoogleAdsHandler.HideAds();
                OSCommunication.FireHideAds();
            }
            // A zero delay makes the scheduled HideAds call run at once, which restores pause and
            // restart while the skip button is offered.
            adsHideTimer = 0.0f;
        }
        else if (GameGlobals.failedLevelCounter > 2 && GoogleAdsHandler.IsRewardAdAvailable())
        {
            uiButtonCheat.gameObject.SetActive(true);
            if (!PlayerPrefs.HasKey("cheatLabelDisplayed"))
            {
                uiLabelCheat.gameObject.SetActive(true);
                PlayerPrefs.SetInt("cheatLabelDisplayed", 1);

                // Hide banner ad
                GoogleAdsHandler.HideAds();
                OSCommunication.FireHideAds();
            }
            adsHideTimer = 0.0f;
        }
        else if (GameGlobals.failedLevelCounter > 2 && GoogleAdsHandler.interstitialAd.IsLoaded())
        {
            uiButtonCheat.gameObject.SetActive(true);
            if (!PlayerPrefs.HasKey("cheatLabelDisplayed"))
            {
                uiLabelCheat.gameObject.SetActive(true);
                PlayerPrefs.SetInt("cheatLabelDisplayed", 1);
                GoogleAdsHandler.HideAds();
                OSCommunication.FireHideAds();
            }

            // Only the interstitial branch subscribes here; when the ad closes, HandleAdClosed
            // leads to HandleAdClicked, which loads the next level if the skip button was pressed.
            GoogleAdsHandler.interstitialAd.OnAdClosed += HandleAdClosed;
            GoogleAdsHandler.interstitialAd.OnAdLeavingApplication += HandleAdLeftApplication;
            adsHideTimer = 0.0f;
        }

        // After more than five failures in the non-premium version, the skip button shows even if
        // no ad is ready; in that case OnCheatClicked always loads the next level. This branch
        // leaves adsHideTimer unchanged.
        if (GameGlobals.failedLevelCounter > 5 && !GameGlobals.isPremiumVersion)
        {
            uiButtonCheat.gameObject.SetActive(true);
            if (!PlayerPrefs.HasKey("cheatLabelDisplayed"))
            {
                uiLabelCheat.gameObject.SetActive(true);
                PlayerPrefs.SetInt("cheatLabelDisplayed", 1);

                // Hide banner ad
                OSCommunication.FireHideAds();
                GoogleAdsHandler.HideAds();
            }
        }


        // A stored AudioOff value of 1 mutes all audio through the global listener volume.
        if (PlayerPrefs.GetInt("AudioOff") == 1)
        {
            AudioListener.volume = 0;
        }

        // Controller players use the Pause button instead; HideAds also checks this flag, so the
        // on-screen buttons stay hidden.
        if (GameGlobals.isJoystickConnected)
        {
            uiButtonPause.gameObject.SetActive(false);
            uiButtonRestart.gameObject.SetActive(false);
        }

        if (GameGlobals.gameMode != GameGlobals.GameModes.endless)
        {
            uiLabelEndlessTimer.gameObject.SetActive(false);
        }

        // Leaderboards need a signed-in social user, so the hall of fame button is disabled
        // otherwise.
        if (uiButtonViewHallOfFame != null)
        {
            if (Social.localUser.authenticated)
            {
                uiButtonViewHallOfFame.isEnabled = true;
            }
            else
            {
                uiButtonViewHallOfFame.isEnabled = false;
            }
        }


        uiLabelLevelTip.text = CGUtils.GetLeveTipText(SceneManager.GetActiveScene().name);

        // Both rank labels stay hidden until GetRanks or GetRankCo fills in a rank.
        uiLabelRank.gameObject.SetActive(false);
        uiLabelRankTimeAttack.gameObject.SetActive(false);

        // Invoke calls by method name, so renaming HideAds would break this call silently. The
        // premium version never schedules it.
        if (!GameGlobals.isPremiumVersion)
        {
            Invoke("HideAds", adsHideTimer);
        }

        if (GameGlobals.isPremiumVersion)
        {
            uiLabelChangeNameButton.text = "Change country";
        }
    }


    /// <summary>
    /// Runs once per frame: it handles one-shot global flags and pause input, then runs exactly one
    /// mode branch based on GameGlobals.gameMode. Each end-of-round branch has three parts: a
    /// one-time panel switch guarded by isEndOfLevelSequenceStarted, a per-frame alpha fade once
    /// startEndScoreFadeIn is set, and enabling navigation once alpha passes a threshold.
    /// </summary>
    void Update()
    {
        // Reset this one
        if (GameGlobals.disableAudio)
        {
            // A one-shot request: it mutes audio, then clears the flag so the request is handled
            // only once.
            AudioListener.volume = 0;
            GameGlobals.disableAudio = false;
        }

        if(GameGlobals.isFullScreenViewed)    // This value is set on SDK callback
        {
            // The flag is cleared before acting, so each SDK callback triggers one follow-up
            // full-screen request and at most one level advance.
            GameGlobals.isFullScreenViewed = false;
            OSCommunication.FireRequestFullScreenAd();
            if (isCheatButtonPressed)
            {
                GameGlobals.LoadNextLevel();
            }
        }

        // Check if Escape has been pressed, this is the back button on android
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape, the Android back button, toggles the pause panel.
            if (uiPanelPause.gameObject.activeInHierarchy)        
                OnResumeClicked();
            else
                OnPauseClicked();
        }

        // While the hall of fame panel is open, the back button closes it and returns to the
        // matching end panel.
        if (uiPanelHallOfFame.gameObject.activeInHierarchy && CGUtils.isBackButtonPressed())
        {
            OnCloseHallOfFame();
        }

        // Android back button for controller
        if (Input.GetButtonDown("Pause"))
        {
            // The controller Pause button toggles pause the same way as Escape.
            if (uiPanelPause.gameObject.activeInHierarchy)
                OnResumeClicked();
            else
                OnPauseClicked();
        }


        // Endless mode: distance is shown live, and a 25 second countdown starts on the first
        // player input.
        if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
        {
            if (GameGlobals.distanceTravelled > 0.0f)
            {
                // The cast drops the fraction, so 12.9 travelled shows as "12m"; nothing is
                // written until the distance is positive.
                uiLabelDistanceTime.text = ((int)GameGlobals.distanceTravelled) + "m";
            }

            // The countdown starts on the first frame with player input; endTime is fixed 25
            // seconds later, and the level tip hides after 2 seconds.
            if (!isTimerStarted && playerInput.isInitalInputPressed)
            {
                isTimerStarted = true;
                uiLabelEndlessTimer.text = "25";
                uiLabelEndlessTimer.gameObject.SetActive(true);
                GameGlobals.startingTime = Time.time;
                GameGlobals.endTime = GameGlobals.startingTime + 25f;
                Invoke("HideLevelTip", 2.0f);
            }
            else if (isTimerStarted && GameGlobals.gameState != GameGlobals.GameState.gameOver)
            {
                // The countdown is worked out from the stored end time rather than by counting
                // frames. With 4.6 seconds left, the label reads "5" but already uses the danger
                // colour, because the colour test uses the raw value and not the rounded one.
                float timeLeft = GameGlobals.endTime - Time.time;

                if (timeLeft > 0.0f)
                {
                    uiLabelEndlessTimer.text = Mathf.RoundToInt(timeLeft).ToString();
                }
                else
                {
                    // Time is up: the player body is frozen and the level is failed. This runs on
                    // every frame while gameState is still not gameOver.
                    GameObject playerRoot = GameObject.FindGameObjectWithTag("Player");
                    if (playerRoot != null)
                    {
                        playerRoot.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                    }
                    GameGlobals.LevelFailed();
                }

                // Display color of endless timer
                if (timeLeft < 5.0f)
                {
                    // The colour is set even on the frame time runs out, when timeLeft is
                    // negative.
                    uiLabelEndlessTimer.color = colorTimeLeftDanger;
                }
                else
                {
                    uiLabelEndlessTimer.color = colorTimeLeftOK;
                }
            }

            // End of an endless round.
            if (GameGlobals.gameState == GameGlobals.GameState.gameOver)
            {
                
                // Navigation is enabled once, when the fading alpha is between 0.8 and 1, so keys
                // act only on a mostly visible panel.
                if (!uiNavigationRestartLevelEndless.enabled &&
                    uiPanelEndlessGameOver.alpha > 0.8f &&
                    uiPanelEndlessGameOver.alpha < 1.0f
                    )
                {
                    uiNavigationRestartLevelEndless.enabled = true;
                    uiNavigationHallOfFameEndless.enabled = true; 
                    uiNavigationMainMenuEndless.enabled = true;
                }

                // Runs on the first gameOver frame only: the panel is still inactive and the guard
                // flag is false.
                if (!uiPanelEndlessGameOver.gameObject.activeInHierarchy &&
                        !isEndOfLevelSequenceStarted)
                {
                    isEndOfLevelSequenceStarted = true;
                    // Alpha is set to 0 before activation, so the panel stays invisible until
                    // StartFadeInScore starts the fade.
                    uiPanelEndlessGameOver.alpha = 0.0f;
                    uiPanelInGame.gameObject.SetActive(false);
                    uiPanelEndlessGameOver.gameObject.SetActive(true);
                    uiLabelDistanceGameover.text = ((int)GameGlobals.distanceTravelled) + "M";
                    // The best distance is stored per scene. PlayerPrefs.GetInt returns 0 for a
                    // missing key, so any positive first run counts as a record.
                    string bestDistanceKey = "longestDistance_" + SceneManager.GetActiveScene().name;
                    if ((int)GameGlobals.distanceTravelled > PlayerPrefs.GetInt(bestDistanceKey))
                    {
                        PlayerPrefs.SetInt(bestDistanceKey, (int)GameGlobals.distanceTravelled);
                        uiLabelNewRecord.gameObject.SetActive(true);
                        audioSourceNewRecord.PlayDelayed(1.2f);
                    }
                    // The header message is chosen from the whole-metre distance.
                    uiLabelHeaderText.text = CGUtils.GetGameOverMessage((int)GameGlobals.distanceTravelled);
                    uiLabelBestDistanceGameover.text = PlayerPrefs.GetInt(bestDistanceKey).ToString();

                    // The score is submitted to the web service only on platforms other than
                    // Android and iOS.
                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                    }
                    else
                    {
                        StartCoroutine("SendHighScoreCo");
                    }

                    // The rank lookup runs after 0.1 seconds and the fade starts after 1.5
                    // seconds; until then the fade branch below does not run.
                    Invoke("StartFadeInScore", 1.5f);
                    Invoke("GetRanks", 0.1f);
                }
                else if (startEndScoreFadeIn)
                {
                    // Fade in score interface
                    uiPanelEndlessGameOver.alpha = Mathf.Lerp(uiPanelEndlessGameOver.alpha, 1.0f, Time.deltaTime * 1.5f);
                }
            }
        }
        else if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
        {
            // Time survivor mode
            if (!isTimerStarted)
            {
                // Survivor mode: the stopwatch starts on the first frame, without waiting for
                // input.
                isTimerStarted = true;
                uiLabelDistanceTime.text = "0.00";
                GameGlobals.startingTime = Time.time;
                Invoke("HideLevelTip", 2.0f);
            }
            else if (GameGlobals.gameState == GameGlobals.GameState.Playing && isTimerStarted)
            {
                // Total time is updated only while the state is Playing, so it holds its last
                // value once the round ends.
                GameGlobals.totalTime = Time.time - GameGlobals.startingTime;
                uiLabelDistanceTime.text = Math.Round(GameGlobals.totalTime, 2).ToString();
            }
            else if (GameGlobals.gameState == GameGlobals.GameState.gameOver)
            {
                // The score is the time in hundredths of a second, for example 12.347 seconds
                // gives 1235. It is stored as an int, and the exact time is stored separately as a
                // float.
                string bestSurvivorScoreKey = SceneManager.GetActiveScene().name + "_surviorBestScore";
                int survivorScore = Mathf.RoundToInt(GameGlobals.totalTime * 100.0f);

                // Same navigation threshold as endless mode, 0.8 to 1.
                if (!uiNavigationRestartLevelEndless.enabled &&
                    uiPanelEndlessGameOver.alpha > 0.8f &&
                    uiPanelEndlessGameOver.alpha < 1.0f
                    )
                {
                    uiNavigationRestartLevelEndless.enabled = true;
                    uiNavigationHallOfFameEndless.enabled = true;
                    uiNavigationMainMenuEndless.enabled = true;
                }

                if (!uiPanelEndlessGameOver.gameObject.activeInHierarchy &&
                        !isEndOfLevelSequenceStarted)
                {
                    // Runs once: it switches to the shared endless panel and renames its first
                    // header to Time.
                    isEndOfLevelSequenceStarted = true;
                    uiPanelEndlessGameOver.alpha = 0.0f;
                    uiPanelInGame.gameObject.SetActive(false);
                    uiPanelEndlessGameOver.gameObject.SetActive(true);
                    uiLabelDistanceGameover.text = Math.Round(GameGlobals.totalTime, 2).ToString();
                    uiLabelEndlessFirstItemHeader.text = "Time";

                    // The comparison uses the hundredths score; on a new best, both the int score
                    // and the float time are saved.
                    if (survivorScore > PlayerPrefs.GetInt(bestSurvivorScoreKey))
                    {
                        string bestSurvivorTimeKey = SceneManager.GetActiveScene().name + "_surviorBestTime";
                        PlayerPrefs.SetInt(bestSurvivorScoreKey, survivorScore);
                        PlayerPrefs.SetFloat(bestSurvivorTimeKey, GameGlobals.totalTime);
                        uiLabelNewRecord.gameObject.SetActive(true);
                        audioSourceNewRecord.PlayDelayed(1.2f);
                    }
                    uiLabelHeaderText.text = CGUtils.GetGameOverMessageSurvivor(survivorScore);
                    // Shows the stored best time rounded to two decimals; a missing key reads as
                    // 0.
                    uiLabelBestDistanceGameover.text = Math.Round(PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + "_surviorBestTime"), 2).ToString();

                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                    }
                    else
                    {
                        StartCoroutine("SendHighScoreCo");
                    }

                    Invoke("StartFadeInScore", 1.5f);
                    Invoke("GetRanks", 0.1f);
                }
                else if (startEndScoreFadeIn)
                {
                    // Fade in score interface
                    uiPanelEndlessGameOver.alpha = Mathf.Lerp(uiPanelEndlessGameOver.alpha, 1.0f, Time.deltaTime * 1.5f);
                }
            }



        }
        else
        {
            // Level (time attack) mode: the stopwatch starts on the first player input.
            if (!isTimerStarted && playerInput.isInitalInputPressed)
            {
                isTimerStarted = true;
                uiLabelDistanceTime.text = "0.00";
                GameGlobals.startingTime = Time.time;
                Invoke("HideLevelTip", 2.0f);
            }
            else if (GameGlobals.gameState == GameGlobals.GameState.Playing && isTimerStarted)
            {
                GameGlobals.totalTime = Time.time - GameGlobals.startingTime;
                uiLabelDistanceTime.text = Math.Round(GameGlobals.totalTime, 2).ToString();
            }
            else if (GameGlobals.gameState == GameGlobals.GameState.LevelCompleted)
            {
                // Computed on every LevelCompleted frame and only logged here: 35.2 seconds gives
                // 1200 - 352 = 848.
                int timeAttackScore = Mathf.RoundToInt(1200f - (GameGlobals.totalTime * 10));
                CGUtils.DebugLog("Time attack score: " + timeAttackScore);
                // The level panel enables navigation earlier than the endless panel, once alpha
                // passes 0.5.
                if (!uiNavigationNextLevel.enabled &&
                        uiPanelLevelCompleted.alpha > 0.5f &&
                        uiPanelLevelCompleted.alpha < 1.0f
                        )
                {
                    uiNavigationNextLevel.enabled = true;
                    uiNavigationHallOfFame.enabled = true;
                    uiNavigationRestartLevel.enabled = true;
                }

                if (!uiPanelLevelCompleted.gameObject.activeInHierarchy &&
                        !isEndOfLevelSequenceStarted)
                {
                    // Runs once per completed level: it hides the HUD, shows the completed panel
                    // at alpha 0 and fills in the times.
                    isEndOfLevelSequenceStarted = true;
                    uiPanelLevelCompleted.alpha = 0.0f;
                    uiPanelInGame.gameObject.SetActive(false);
                    uiPanelLevelCompleted.gameObject.SetActive(true);
                    uiLabelCurrentTimeLevelsGameOver.text = Math.Round(GameGlobals.totalTime, 2).ToString();
                    // Shows "-" when no best time is stored for this level.
                    string bestTime = "-";
                    if (PlayerPrefs.HasKey(Levels.GetLoadedLevelName() + "_timeAttackBestTime"))
                    {
                        bestTime = Math.Round(PlayerPrefs.GetFloat(Levels.GetLoadedLevelName() + "_timeAttackBestTime"), 2).ToString();
                    }
                    uiLabelBestTimeLevelsGameOver.text = bestTime;
                    // Whether the run is a record comes from a global flag; no comparison is made
                    // here.
                    if (GameGlobals.isTimeAttackRecord)
                    {
                        uiLabelNewRecordTimeAttack.gameObject.SetActive(true);
                    }

                    // The star sprite shows when the level's star key exists, whatever its value.
                    if (PlayerPrefs.HasKey(Levels.GetLoadedLevelName() + "_star"))
                    {
                        uiSpriteStarCollected.gameObject.SetActive(true);
                    }

                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                    }
                    else
                    {
                        StartCoroutine("SendHighScoreCo");
                    }

                    Invoke("StartFadeInScore", 1.5f);
                    Invoke("GetRanks", 0.1f);
                }
                else if (startEndScoreFadeIn)
                {
                    // Fade in score interface
                    uiPanelLevelCompleted.alpha = Mathf.Lerp(uiPanelLevelCompleted.alpha, 1.0f, Time.deltaTime * 1.5f);
                }
            }

            // On failure in level mode, the skip, pause and restart buttons are hidden.
            if (GameGlobals.gameState == GameGlobals.GameState.gameOver)
            {
                if (uiButtonCheat.gameObject.activeInHierarchy)
                {
                    uiButtonCheat.gameObject.SetActive(false);
                }

                if (uiButtonPause.gameObject.activeInHierarchy)
                {
                    uiButtonPause.gameObject.SetActive(false);
                }

                if (uiButtonRestart.gameObject.activeInHierarchy)
                {
                    uiButtonRestart.gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// Invoked 0.1 seconds after a round ends. Only for a signed-in user, it picks the leaderboard
    /// for the current mode, endless by default, and asks Play Games for one player-centred
    /// all-time score. The callback writes the rank into both rank labels and shows both, whichever
    /// mode is active.
    /// </summary>
    void GetRanks()
    {
        if (Social.localUser.authenticated)
        {
            string leaderBoardID = "YOUR_ENDLESS_LEADERBOARD_ID";
            if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
            {
                leaderBoardID = "YOUR_SURVIVOR_LEADERBOARD_ID";
            }

            if (GameGlobals.gameMode == GameGlobals.GameModes.normal)    // Time attack
            {
                leaderBoardID = "YOUR_TIME_ATTACK_LEADERBOARD_ID";
            }

            // LoadScores returns its result through the callback, so the labels are filled in some
            // time after this call.
            PlayGamesPlatform.Instance.LoadScores(leaderBoardID, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data =>
            {
                if (data.Valid)
                {
                    uiLabelRank.text = "RANK: " + data.PlayerScore.rank.ToString();
                    uiLabelRank.gameObject.SetActive(true);
                    uiLabelRankTimeAttack.text = "RANK: " + data.PlayerScore.rank.ToString();
                    uiLabelRankTimeAttack.gameObject.SetActive(true);
                }
            });
        }
    }


    /// <summary>
    /// Scheduled 1.5 seconds after a round ends; from then on, Update lerps the end panel's alpha
    /// toward 1.
    /// </summary>
    void StartFadeInScore()
    {
        startEndScoreFadeIn = true;
    }


    /// <summary>
    /// Scheduled 2 seconds after the timer starts.
    /// </summary>
    void HideLevelTip()
    {
        uiLabelLevelTip.gameObject.SetActive(false);
    }


    /// <summary>
    /// Time scale is restored before the guard, so a paused game is unfrozen even if the click is
    /// ignored. Clicks in the first second after a scene load do nothing.
    /// </summary>
    public void OnMainMenuClicked()
    {
        Time.timeScale = 1.0f;
        if (Time.timeSinceLevelLoad < 1.0f)
        {
            return;
        }

        // Only level mode marks GameGlobals.isBackFromPlaying before returning to the Menu scene.
        if (GameGlobals.gameMode == GameGlobals.GameModes.normal)
        {
            GameGlobals.isBackFromPlaying = true;
        }

        SceneManager.LoadScene("Menu");
    }

    public void OnRestartClicked()
    {
        Time.timeScale = 1.0f;
        if (Time.timeSinceLevelLoad < 1.0f)
        {
            return;
        }

        // Full-screen ads are requested before the same level is reloaded.
        inGameScreenTransitionHandler.ShowFullScreenAds();
        GameGlobals.LoadSameLevel();
    }

    public void OnNextLevel()
    {
        inGameScreenTransitionHandler.ShowFullScreenAds();
        Levels.LoadNextLevel();
    }

    /// <summary>
    /// Skip-level handler. It hides the skip button, then tries ad sources in order: AdMob reward,
    /// Unity rewardedVideo, Unity video, AdMob interstitial. The Unity branches load the next level
    /// right after Show, while the AdMob branches wait for callbacks that reach HandleAdClicked.
    /// Every branch that shows an ad resets levelsWithoutShowingAdsCounter.
    /// </summary>
    public void OnCheatClicked()
    {
        Time.timeScale = 1.0f;
        if (Time.timeSinceLevelLoad < 1.0f)
        {
            return;
        }

        isCheatButtonPressed = true;

        uiButtonCheat.gameObject.SetActive(false);
        uiLabelCheat.gameObject.SetActive(false);

        OSCommunication.FireShowFullScreenAd();

        // Check for rewarded ad
        if (GoogleAdsHandler.IsRewardAdAvailable() &&
            !GameGlobals.isAdmobRewardAdShownOnceBug)
        {
            Analytics.CustomEvent("skipLevel", new Dictionary<string, object>
            {
                { "AdProvider", "AdmobReward"},
                { "State", "AdStart" }
            });
            // The flag is set before the ad is shown, so this reward path is skipped on later
            // clicks while the flag stays true.
            GameGlobals.isAdmobRewardAdShownOnceBug = true;
            // The reward event leads to HandleAdClicked, which loads the next level because
            // isCheatButtonPressed is now true.
            GoogleAdsHandler.rewardAd.OnAdRewarded += RewardAd_OnAdRewarded;
            GoogleAdsHandler.ShowRewardAd();
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();
        }

        else if(Advertisement.IsReady("rewardedVideo"))
        {
            Analytics.CustomEvent("skipLevel", new Dictionary<string, object>
            {
                { "AdProvider", "Unity"},
                { "State", "AdStart" }
            });

            // The result callback only logs analytics; the level advance does not depend on it.
            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdsReportFullScreenAd;
            Advertisement.Show("rewardedVideo", options);
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();

            // The next level loads straight after Show returns, without waiting for the ad result.
            GameGlobals.LoadNextLevel();
        }
        else if (Advertisement.IsReady())
        {
            Analytics.CustomEvent("skipLevel", new Dictionary<string, object>
            {
                { "AdProvider", "Unity"},
                { "State", "AdStart" }
            });

            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdsReportFullScreenAd;
            Advertisement.Show("video", options);
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();

            GameGlobals.LoadNextLevel();
        }
        else if (GoogleAdsHandler.IsInterstitialAdAvailable())
        {
            Analytics.CustomEvent("skipLevel", new Dictionary<string, object>
            {
                { "AdProvider", "Admob"},
                { "State", "AdStart" }
            });

            // The interstitial's close event is handled only if Start subscribed to it; Start does
            // that only in its interstitial branch.
            GoogleAdsHandler.ShowInterstitialAd();
            PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", 0);
            PlayerPrefs.Save();
        }
            
        // Stop music
        AudioSource musicAudioSource = GameObject.Find("Music").GetComponent<AudioSource>();

        // Stops the AudioSource on the GameObject named Music.
        if (musicAudioSource != null)
        {
            musicAudioSource.Stop();
        }

        // Give max 5 cheat opportunities
        if (GameGlobals.failedLevelCounter > 5)
        {
            // Past five failures, the next level loads whether or not an ad was shown.
            GameGlobals.LoadNextLevel();
        }

    }

    /// <summary>
    /// Logs AdCompleted for any Unity Ads result, whether the ad finished, was skipped or failed.
    /// </summary>
    void UnityAdsReportFullScreenAd(ShowResult result)
    {
        Analytics.CustomEvent("skipLevel", new Dictionary<string, object>
        {
            { "AdProvider", "Unity"},
            { "State", "AdCompleted" }
        });
    }


    /// <summary>
    /// Pausing is ignored while a Vungle ad is playing; otherwise the game freezes with time scale
    /// 0.
    /// </summary>
    public void OnPauseClicked()
    {
        if (GameGlobals.isVungleAdPlaying)
        { 
            return;
        }

        uiPanelPause.gameObject.SetActive(true);
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Restores normal time; the main menu, restart and skip handlers also reset the scale.
    /// </summary>
    public void OnResumeClicked()
    {
        uiPanelPause.gameObject.SetActive(false);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Casts Social.Active to PlayGamesPlatform and opens the native leaderboard for the current
    /// mode; normal mode uses the time-attack board.
    /// </summary>
    public void OnViewHallOfFame()
    {
        if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_ENDLESS_LEADERBOARD_ID");
        }
        else if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_SURVIVOR_LEADERBOARD_ID");
        }
        else
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_TIME_ATTACK_LEADERBOARD_ID");
        }
    }

    /// <summary>
    /// Returns to the end panel for the current mode: the shared endless panel for endless and
    /// survivor, the completed panel otherwise.
    /// </summary>
    public void OnCloseHallOfFame()
    {
        uiPanelHallOfFame.gameObject.SetActive(false);
        if (GameGlobals.gameMode == GameGlobals.GameModes.endless ||
            GameGlobals.gameMode == GameGlobals.GameModes.survivor)
        {
            uiPanelEndlessGameOver.gameObject.SetActive(true);
        }
        else
        {
            uiPanelLevelCompleted.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Swaps the hall of fame panel for the name-change panel.
    /// </summary>
    public void OnChangeName()
    {
        uiPanelHallOfFame.gameObject.SetActive(false);
        uiPanelChangeName.gameObject.SetActive(true);
    }



    /// <summary>
    /// Posts the round's score to the high-score web service. Endless and survivor use a per-scene
    /// game name; normal mode uses a shared _TimeAttack name and the stored total score. Points are
    /// whole metres, hundredths of a second or that stored total. On success it starts GetRankCo;
    /// on error it only logs.
    /// </summary>
    IEnumerator SendHighScoreCo()
    {
        CGUtils.DebugLog("WWW about to send highscores, UID: " + PlayerPrefs.GetString("playerUniqueID"));
        WWWForm form = new WWWForm();
        if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
        {
            form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name);
            form.AddField("points", (int)GameGlobals.distanceTravelled);
        }
        else if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
        {

            form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name);
            form.AddField("points", Mathf.RoundToInt(GameGlobals.totalTime * 100.0f));
        }
        else if (GameGlobals.gameMode == GameGlobals.GameModes.normal)
        {
            form.AddField("gameName", GameGlobals.gameName + "_TimeAttack");
            int best = PlayerPrefs.GetInt("timeAttackTotalScore");
            form.AddField("points", best);
        }
        form.AddField("playerName", PlayerPrefs.GetString("PlayerName"));
        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
        // The country code is upper-cased; a missing key gives an empty string.
        form.AddField("countryNameISO", PlayerPrefs.GetString("CountryCode").ToUpper());

        // The random value from 0 to 9999 changes the query string of each request URL.
        WWW www = new WWW("http://www.highscores.example/API_General.asmx/SetRankDataFIXED?randValue=" + UnityEngine.Random.Range(0, 10000), form);
        yield return www;

        // A null or empty error means the request succeeded.
        if (string.IsNullOrEmpty(www.error))
        {
            CGUtils.DebugLog("WWW SetRankDataFIXED Result:" + www.text);

            StartCoroutine("GetRankCo");
        }
        else
        {
            CGUtils.DebugLogError("WWW SetRankDataFIXED Error:" + www.error);
        }
    }


    /// <summary>
    /// Asks the web service for this player's rank under the same game name used for submission. It
    /// parses a reply of key=value parts separated by '|'. The rank stays -1 unless a part holds
    /// it, and only ranks from 0 to 9999 are shown, in the rank label for the current mode.
    /// </summary>
    IEnumerator GetRankCo()
    {
        int currentRank = -1;
        int playerCountInRankSystem = -1;


        CGUtils.DebugLog("WWW about to Get rank for, UID: " + PlayerPrefs.GetString("playerUniqueID") + " level:" + SceneManager.GetActiveScene().name);
        WWWForm form = new WWWForm();
        if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
        {
            form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name);
        }
        else if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
        {
            form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name);
        }
        else if (GameGlobals.gameMode == GameGlobals.GameModes.normal)
        {
            form.AddField("gameName", GameGlobals.gameName + "_TimeAttack");
        }

        form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));

        WWW www = new WWW("http://www.highscores.example/API_General.asmx/GetRank?randValue=" + UnityEngine.Random.Range(0, 10000), form);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            CGUtils.DebugLog("WWW GetRankCo Result:" + www.text);

            string[] result = www.text.Split('|');  // rank, playerCount

            for (int i = 0; i < result.Length; i++)
            {
                if (result[i].Contains("rank"))
                {
                    // For a reply "rank=42|playerCount=1000", this part gives rank 42 and the next
                    // part gives player count 1000. A part without '=' or with a non-numeric value
                    // makes Split or Convert throw here.
                    currentRank = Convert.ToInt32(result[i].Split('=')[1]);
                }
                else if (result[i].Contains("playerCount"))
                {
                    playerCountInRankSystem = Convert.ToInt32(result[i].Split('=')[1]);
                }

            }

            CGUtils.DebugLog("currentRank:" + currentRank);
            CGUtils.DebugLog("playerCountInRankSystem:" + playerCountInRankSystem);

            // A rank of -1 (not found) or 10000 and above leaves the label hidden.
            if (currentRank >= 0 && currentRank < 10000)
            {
                if (GameGlobals.gameMode == GameGlobals.GameModes.endless ||
                    GameGlobals.gameMode == GameGlobals.GameModes.survivor)
                {
                    uiLabelRank.text = "RANK: " + Convert.ToString(currentRank);
                    uiLabelRank.gameObject.SetActive(true);
                }
                else
                {
                    uiLabelRankTimeAttack.text = "RANK: " + Convert.ToString(currentRank);
                    uiLabelRankTimeAttack.gameObject.SetActive(true);
                }
            }

        }
        else
        {
            CGUtils.DebugLogError("WWW GetRankCo Error:" + www.error);
        }
    }


    /// <summary>
    /// Invoked by name from Start. It hides banners on both ad systems and restores pause and
    /// restart for touch players.
    /// </summary>
    private void HideAds()
    {
        OSCommunication.FireHideAds();
        GoogleAdsHandler.HideAds();
        if (!GameGlobals.isJoystickConnected)
        {
            uiButtonPause.gameObject.SetActive(true);
            uiButtonRestart.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shared end point for the AdMob reward and interstitial-closed events. Calls in the first
    /// second after load are ignored. Otherwise it shows the banner again and, if the skip button
    /// was pressed, logs completion and loads the next level.
    /// </summary>
    private void HandleAdClicked()
    {
        CGUtils.DebugLog("HandleAdClicked()");
        if (Time.timeSinceLevelLoad < 1.0f)
        {
            return;
        }

        GoogleAdsHandler.ShowAds();

        if (isCheatButtonPressed) // After view ad click load next level
        {
            Analytics.CustomEvent("skipLevel", new Dictionary<string, object>
            {
                { "AdProvider", "Admob"},
                { "State", "AdCompleted" }
            });

            GameGlobals.LoadNextLevel();
        }
    }

    // AdMob
    public void HandleAdClosed(object sender, EventArgs args)
    {
        // A new interstitial is requested before the close is forwarded, so the next ad can load.
        GoogleAdsHandler.InterstitialAdRequestNewAd();
        CGUtils.DebugLog("Admob fullscreen HandleAdClosed event received");
        HandleAdClicked();
    }


    // AdMob Reward
    private void RewardAd_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        // Forwards the reward to HandleAdClicked, then requests a new reward ad.
        CGUtils.DebugLog("Admob RewardAd_OnAdRewarded event");
        HandleAdClicked();
        GoogleAdsHandler.RewardAdRequestNewAd();
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
    }
}

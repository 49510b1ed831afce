/*
 * Shows a carousel of other games. selectedGameIndex indexes gameIdentifiers; LB/RB or the public
 * next and previous methods move it with wraparound while skipping gameToIgnore, and
 * UpdateGameInfo fills the labels, preview sprite and platform icons for that entry, then
 * repositions the grid. OnPlayGame dispatches on the same identifier to a method that logs an
 * analytics event and opens the store page through an Android view intent.
 */
using UnityEngine;

public class MoreGamesUIHandler : MonoBehaviour
{
	//Labels
	[Header("Labels")]
    public UILabel headerLabel;
    public UILabel subHeaderLabel;
    public UILabel sidePanelLabel;
	
	//Sprites 	
	[Header("Unity Sprites ")]
    private UI2DSprite ui2DSpriteThis;
	/// <summary>
	/// Preview images; UpdateGameInfo puts exactly one of them on the child UI2DSprite for the
	/// selected game.
	/// </summary>
	public Sprite spritePixelDriver;
    public Sprite spriteSuperJumpyBall;
    public Sprite spriteSnakevsSnake;
    public Sprite spriteSuperBounceBallMaze;
    public Sprite spriteTrafficRace3D2;

	//Sprites platforms
	[Header("Sprites platforms")]
    public UISprite uiSpriteAndroid;
    /// <summary>
    /// Platform icons switched on or off by ShowSupportedPlatforms before uiGrid.Reposition runs.
    /// </summary>
    public UISprite uiSpriteWindowsStore;
    public UISprite uiSpriteXboxOne;
    public UISprite uiSpriteApple;

    /// <summary>
    /// Awake replaces this with the first UIGrid found in the children, so an inspector assignment
    /// does not survive.
    /// </summary>
    public UIGrid uiGrid;

    /// <summary>
    /// Array order is the carousel order. Each string is matched literally in UpdateGameInfo and
    /// OnPlayGame, so an entry with no branch there leaves the previous game's content showing and
    /// does nothing on play.
    /// </summary>
    private string[] gameIdentifiers = { "SuperJumpyBall", "PixelDriver", "SnakeVsSnake", "SuperBounceBallMaze", "TrafficRace3D2" };
    /// <summary>
    /// Starts at 0, the first entry, so Start shows SuperJumpyBall.
    /// </summary>
    private int selectedGameIndex;

    /// <summary>
    /// Next and previous stepping pass over this entry, though UpdateGameInfo and OnPlayGame still
    /// have a branch for it.
    /// </summary>
    private string gameToIgnore = "SuperBounceBallMaze";
    private string selectedGameName = "SuperJumpyBall";
    

    void Awake()
    {
        // Both are found here, before Start calls UpdateGameInfo, which writes to them.
        ui2DSpriteThis = GetComponentInChildren<UI2DSprite>();
        uiGrid = GetComponentInChildren<UIGrid>();
    }

    // Use this for initialization
    void Start()
    {
        UpdateGameInfo();
    }

    // Update is called once per frame
    void Update()
    {
        // The shoulder buttons call the same handlers that the public next and previous methods
        // expose.
        if (Input.GetButtonDown("LB"))
            OnPreviousGame();

        if (Input.GetButtonDown("RB"))
            OnNextGame();
            
    }

    /// <summary>
    /// Each branch of UpdateGameInfo passes all four flags, so no icon keeps the previous game's
    /// state.
    /// </summary>
    private void ShowSupportedPlatforms(bool android, bool windowsStore, bool Xbox, bool apple)
    {
        if (!android)
            uiSpriteAndroid.gameObject.SetActive(false);
        else
            uiSpriteAndroid.gameObject.SetActive(true);

        if (!windowsStore)
            uiSpriteWindowsStore.gameObject.SetActive(false);
        else
            uiSpriteWindowsStore.gameObject.SetActive(true);

        if (!Xbox)
            uiSpriteXboxOne.gameObject.SetActive(false);
        else
            uiSpriteXboxOne.gameObject.SetActive(true);

        if (!apple)
            uiSpriteApple.gameObject.SetActive(false);
        else
            uiSpriteApple.gameObject.SetActive(true);
    }


    /// <summary>
    /// Picks content by string comparison on the selected identifier; with no match the labels,
    /// sprite and icons stay as they were, but the grid is still repositioned.
    /// </summary>
    void UpdateGameInfo()
    {   
        if (gameIdentifiers[selectedGameIndex] == "SuperJumpyBall")
        {
            headerLabel.text = "SUPER JUMPY BALL";
            subHeaderLabel.text = "A Platform Puzzler";
            sidePanelLabel.text = "Super Jumpy Ball is inspired by retro platformers with a dash of clever level design and puzzles. Wall jump and avoid spikes, spike balls and other challenging obstacles. \n\nThis game is quite hard and you will die… A LOT :o)";
            ui2DSpriteThis.sprite2D = spriteSuperJumpyBall;

            // Only SuperBounceBallMaze passes true for apple; the other games show Android,
            // Windows Store and Xbox One icons.
            ShowSupportedPlatforms(true, true, true, false);
        }
        else
            if (gameIdentifiers[selectedGameIndex] == "SnakeVsSnake")
            {
                headerLabel.text = "Snake vs Snake";
                subHeaderLabel.text = "Insane battle mode";
                sidePanelLabel.text = "Inspired by old classical Snake for Nokia phones but with much faster arcade pace. \n\nPlay up to 4 players in Mario Kart style battle mode with power-ups. \n\n Become #1 on the online high score list!";
                ui2DSpriteThis.sprite2D = spriteSnakevsSnake;

                ShowSupportedPlatforms(true, true, true, false);
            }
            else
                if (gameIdentifiers[selectedGameIndex] == "SuperBounceBallMaze")
                {
                    headerLabel.text = "Super Bounce Ball Maze";
                    subHeaderLabel.text = "There is no jump button";
                    sidePanelLabel.text = "Super Bounce Ball Maze is the prequel to Super Jumpy Ball. It's got the same clever level design but there is no jump button! \n\nThis game is even harder and yes you will die even more.";
                    ui2DSpriteThis.sprite2D = spriteSuperBounceBallMaze;

                    ShowSupportedPlatforms(true, true, true, true);
                }
                else
                    if (gameIdentifiers[selectedGameIndex] == "TrafficRace3D2")
                    {
                        headerLabel.text = "Traffic Race 3D 2";
                        subHeaderLabel.text = "Arcade racing";
                        sidePanelLabel.text = "Race with your friends in split screen mode or have a blast racing on your own against AI drivers.\n\n Are you the best driver in the world? \n\n Prove it! Can u reach the #1 spot on the online high score list?";
                        ui2DSpriteThis.sprite2D = spriteTrafficRace3D2;

                        ShowSupportedPlatforms(true, true, true, false);
                    }
                    else
                        if (gameIdentifiers[selectedGameIndex] == "PixelDriver")
                        {
                            headerLabel.text = "Pixel Driver";
                            subHeaderLabel.text = "Infinite driving";
                            sidePanelLabel.text = "Pixel Driver is a casual infinite driving game where you race in heavy traffic at high speeds.\nDodge cars, unlock new cars and cause havoc. \nIn our opinion this is a great way to learn how to drive :o)\n\nCan you reach #1 on the Online High Score?";
                            ui2DSpriteThis.sprite2D = spritePixelDriver;

                            ShowSupportedPlatforms(true, true, true, false);
                        }

        // Runs after the icons are toggled, so the layout reflects the current set.
        uiGrid.Reposition();

    }


    /// <summary>
    /// Steps forward with wraparound and one skip: from index 2, SnakeVsSnake, it moves to 3, the
    /// ignored entry, and then to 4; from 4 it wraps to 0.
    /// </summary>
    public void OnNextGame()
	{
		selectedGameIndex++;
		if (selectedGameIndex > gameIdentifiers.Length - 1)
			selectedGameIndex = 0;

        if (gameIdentifiers[selectedGameIndex] == gameToIgnore)
            selectedGameIndex++;

		// This second wrap handles the ignored entry sitting last, where the skip would push the
		// index past the end.
		if (selectedGameIndex > gameIdentifiers.Length - 1)
			selectedGameIndex = 0;

        UpdateGameInfo();
	}

    /// <summary>
    /// Mirrors OnNextGame: from 4 it steps to 3, the ignored entry, and then to 2; from 0 it wraps
    /// to 4.
    /// </summary>
    public void OnPreviousGame()
    {
        selectedGameIndex--;
        if (selectedGameIndex < 0)
            selectedGameIndex = gameIdentifiers.Length - 1;

        if (gameIdentifiers[selectedGameIndex] == gameToIgnore)
            selectedGameIndex--;


        // This second wrap handles the ignored entry sitting at index 0.
        if (selectedGameIndex < 0)
            selectedGameIndex = gameIdentifiers.Length - 1;

        UpdateGameInfo();
    }
    
	/// <summary>
	/// Uses the same identifiers as UpdateGameInfo; an identifier with no branch does nothing.
	/// </summary>
	public void OnPlayGame()
	{
		if (gameIdentifiers[selectedGameIndex] == "SuperJumpyBall")
		{
			OnSuperJumpyBall();
		}
        else
        	if (gameIdentifiers[selectedGameIndex]  == "SnakeVsSnake")
            {
                OnSnakeVsSnake();
            }
        else
        	if (gameIdentifiers[selectedGameIndex] == "SuperBounceBallMaze")
            {
                OnSuperBounceBallMaze();
            }
        else
            if (gameIdentifiers[selectedGameIndex] == "PixelDriver")
            {
            	OnPixelDriver();
            }
            else
                if (gameIdentifiers[selectedGameIndex] == "TrafficRace3D2")
                {
                	OnTrafficRace3D2();
                }
    }

    /// <summary>
    /// Logs the click, then parses a market link with android.net.Uri, wraps it in an ACTION_VIEW
    /// Intent and starts that intent from Unity's current activity, so the device's store app opens
    /// the game's page.
    /// </summary>
    void OnSuperJumpyBall()
    {
        // Every caller passes the fixed platform string Android.
        ReportToAnalytics("SuperJumpyBall", "Android");
        AndroidJavaClass urlClass = new AndroidJavaClass("android.net.Uri");

        // utm_source%3D is the percent-encoded form of utm_source=, which keeps the whole pair
        // inside the single referrer parameter, with GameGlobals.gameName as its value.
        AndroidJavaObject urlObject = urlClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.normeza.nu.SuperJumpyBall&referrer=utm_source%3D" + GameGlobals.gameName);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), urlObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // currentActivity is the activity hosting the game, and startActivity is called on it.
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intentObject);
    }

    void OnSnakeVsSnake()
    {
        
        // Same intent flow as OnSuperJumpyBall, with this game's package id.
        ReportToAnalytics("SnakeVsSnake", "Android");
        AndroidJavaClass urlClass = new AndroidJavaClass("android.net.Uri");

        AndroidJavaObject urlObject = urlClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.normeza.nu.SnakevsSnake&referrer=utm_source%3D" + GameGlobals.gameName);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), urlObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intentObject);
    }

    void OnSuperBounceBallMaze()
    {
        // Same intent flow as OnSuperJumpyBall, with this game's package id.
        ReportToAnalytics("SuperBounceBallMaze", "Android");
        AndroidJavaClass urlClass = new AndroidJavaClass("android.net.Uri");

        AndroidJavaObject urlObject = urlClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.normeza.nu.SuperBounceBallMaze&referrer=utm_source%3D" + GameGlobals.gameName);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), urlObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intentObject);
    }

    void OnTrafficRace3D2()
    {
        // Same intent flow as OnSuperJumpyBall, with this game's package id.
        ReportToAnalytics("TrafficRace3D2", "Android");
        AndroidJavaClass urlClass = new AndroidJavaClass("android.net.Uri");

        AndroidJavaObject urlObject = urlClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.normeza.nu.TrafficRace3D2&referrer=utm_source%3D" + GameGlobals.gameName);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), urlObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intentObject);
    }

    void OnPixelDriver()
    {
        // Same intent flow as OnSuperJumpyBall, with this game's package id.
        ReportToAnalytics("PixelDriver", "Android");
        AndroidJavaClass urlClass = new AndroidJavaClass("android.net.Uri");

        AndroidJavaObject urlObject = urlClass.CallStatic<AndroidJavaObject>("parse", "market://details?id=com.normeza.nu.PixelDriver&referrer=utm_source%3D" + GameGlobals.gameName);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"), urlObject);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("startActivity", intentObject);
    }
    
    void ReportToAnalytics(string gameName, string platformName)
    {
        var parameters = new System.Collections.Generic.Dictionary<string, object>();
        parameters.Add("name", gameName);
        parameters.Add("platform", platformName);

        // Sends one OtherGameClicked custom event carrying the name and platform parameters.
        UnityEngine.Analytics.Analytics.CustomEvent("OtherGameClicked", parameters);
    }



}

/*
 * Sets up one level button from saved progress and forwards its click to MainMenu. Start hides the
 * button when levelIndex has no entry in Levels.levelNames, labels it 1-based, locks or unlocks
 * it, and hides the star unless this level has a '_star' key. OnClicked passes levelIndex to
 * MainMenu and starts that level.
 */
using UnityEngine;

public class LevelPickerHandler : MonoBehaviour {

    public int levelIndex;

	public MainMenu mainMenu;

	public string debug_levelName;

    private UILabel uiLabelLevelNumber;
    public UISprite uiSpriteLevelLocked;
    public UI2DSprite uiSpriteStar;

    private UIButton uiButton;

	// Use this for initialization
	void Start () {

        if (levelIndex > Levels.levelNames.Length - 1)
        {
            gameObject.SetActive(false);
            return;
        }

        uiLabelLevelNumber = gameObject.GetComponentInChildren<UILabel>();
        uiLabelLevelNumber.text = (levelIndex + 1).ToString();

        uiButton = GetComponent<UIButton>();

        if (levelIndex == 0)
        {
            uiSpriteLevelLocked.gameObject.SetActive(false);
        }
        else
        {
            // Level 0 is always open. Level n opens only when 1 is stored under levelNames[n-1]
            // plus '_unlocked'; for example, index 3 checks levelNames[2].
            if (PlayerPrefs.GetInt(Levels.levelNames[levelIndex - 1] + "_unlocked") == 1)
            {
                uiLabelLevelNumber.gameObject.SetActive(true);
                uiSpriteLevelLocked.gameObject.SetActive(false);
                uiButton.isEnabled = true;
            }
            else
            {
                uiLabelLevelNumber.gameObject.SetActive(false);
                uiSpriteLevelLocked.gameObject.SetActive(true);
                uiButton.isEnabled = false;
            }
        }

        if (!PlayerPrefs.HasKey(Levels.levelNames[levelIndex] + "_star"))
        {
            uiSpriteStar.gameObject.SetActive(false);
        }

		debug_levelName = Levels.levelNames[levelIndex];


	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClicked(){
		mainMenu.levelIndex = levelIndex;
		mainMenu.OnStartLevelClicked();
	}
}

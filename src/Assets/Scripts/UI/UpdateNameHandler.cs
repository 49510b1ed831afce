/*
 * Edits the saved player name and country flag. Start loads both from PlayerPrefs and finds the
 * country in the flag atlas's sprite list, RB/LB or the public methods step through that list
 * without wrapping, UpdateFlag falls back to se for unknown codes, and OnSavePilotInfo, also
 * called on the back button, writes both back and returns to the parent panel.
 */
using UnityEngine;

public class UpdateNameHandler : MonoBehaviour
{
	public UIPanel uiPanelParent;

	public UIPanel uiPanelThis;
	
	public UILabel pilotName;

	public UISprite uiSpriteFlag;
	
	public UILabel uiContryLabel;

	private int currentSelectedFlagIndex;
	private BetterList<string> listFlags;

	private string country = string.Empty;
	
	//for Xbox live on consoles
	[Header("Xbox Live specifics")]
    public UILabel uiLabelChangeNameHeader;
    public UIKeyNavigation uiKeyNavigationName;
    public UISprite uiSpriteChangeNameBackground;
    public BoxCollider boxColliderInput;

	// Use this for initialization
	void Start ()
    {
		pilotName.text = PlayerPrefs.GetString("PlayerName");

		country = PlayerPrefs.GetString("CountryCode");

		// Lowercasing matches the code against the atlas's sprite names.
		country = country.ToLower();
		
		listFlags = uiSpriteFlag.atlas.GetListOfSprites();
		// A missing code gives -1; UpdateFlag then shows se but the index stays -1, so the next RB
		// selects entry 0.
		currentSelectedFlagIndex = listFlags.IndexOf(country);
		
		UpdateFlag();

        // Premium builds relabel the header and disable the name-editing controls, while flag
        // selection stays active.
        if (GameGlobals.isPremiumVersion)
        {
            uiLabelChangeNameHeader.text = "Change country";

            uiKeyNavigationName.enabled = false;
            uiSpriteChangeNameBackground.enabled = false;
            boxColliderInput.enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetButtonDown("RB"))
			OnNextFlag();
		
		if (Input.GetButtonDown("LB"))
			OnPrevFlag();
	
		if(CGUtils.isBackButtonPressed())
			OnSavePilotInfo();
	}
	
	public void OnNextFlag()
	{
		if (currentSelectedFlagIndex + 1 < listFlags.size)
		{
			currentSelectedFlagIndex++;
			country = listFlags[currentSelectedFlagIndex];
			UpdateFlag();
		}
	}
	
	public void OnPrevFlag()
	{
        // Stops at the first entry, so there is no wraparound backwards.
        if (currentSelectedFlagIndex <= 0)
            return;

        if (listFlags.size > currentSelectedFlagIndex - 1)
		{
			currentSelectedFlagIndex--;
			country = listFlags[currentSelectedFlagIndex];
			UpdateFlag();
		}
	}

	public void UpdateFlag()
	{
		uiContryLabel.text = country;

		// Empty codes and codes without an atlas sprite fall back to se, which is also stored in
		// country, so saving keeps it.
		if (uiSpriteFlag.atlas.GetSprite(country) != null && country.Length > 0)
			uiSpriteFlag.spriteName = country;
		else
		{
			country = "se";
			uiSpriteFlag.spriteName = "se";
			uiContryLabel.text = "SE"; 
		}
	}
	
	public void OnSavePilotInfo()
	{
		CGUtils.DebugLog("CountryCode: " + country);

		PlayerPrefs.SetString("PlayerName", pilotName.text);
		PlayerPrefs.SetString("CountryCode", country);
		// Save writes PlayerPrefs to storage now rather than waiting for the application to quit.
		PlayerPrefs.Save();

		// The parent panel is shown before this one is hidden.
		uiPanelParent.gameObject.SetActive(true);
		uiPanelThis.gameObject.SetActive(false);
	}
}

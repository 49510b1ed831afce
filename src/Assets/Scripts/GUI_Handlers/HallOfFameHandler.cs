/*
 * Downloads a leaderboard for the current game mode and shows it in an NGUI grid. The coroutine
 * fetches the server text, ParseHighScoreList turns it into HighScoreListItem objects, and
 * GenerateGUIHighScoreList builds the rows. The world and local buttons rebuild the rows from the
 * same parsed list, and the local view filters by the stored country code.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class HallOfFameHandler : MonoBehaviour
{
	public UILabel uiLabelStatus;

	public UIGrid uiHighScoreGrid;
	public UIScrollView uiScrollView;
	public GameObject highScoreItemGameObject;

	public UIButton uiButtonWorld;
	public UIButton uiButtonLocalCountry;

	public UISprite uiSpriteWorldHeader;
	public UISprite uiSpritelocalHeader;

	public UILabel uiLabelHallOfFame;

	public UICenterOnChild uiCenterOnChild;

	/// <summary>
	/// The player's own row and 1-based rank from the last rebuild, used to scroll to it.
	/// </summary>
	GameObject playersHigScoreItem;
	int playersPosition;
	bool isLocalList;

	List<HighScoreListItem> highScoreList = new List<HighScoreListItem>();

	float fadeAmount = 0.3f;

	// Use this for initialization
	void Start ()
	{
		uiLabelStatus.text = "LOADING";
		StartCoroutine("GetHighScoreListCo");

		if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
		{
			uiLabelHallOfFame.text = "Hall of fame Endless";
		}
		
		else if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
		{
			uiLabelHallOfFame.text = "Hall of fame Survivor";
		}
		else
		{
			uiLabelHallOfFame.text = "Hall of fame Time Attack";
		}


	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Parses records separated by '|' whose fields are separated by ';', such as
	/// "name=Ann;points=900;unique=abc;country=SE". Only the text between the first and second '='
	/// is kept as the value.
	/// </summary>
	bool ParseHighScoreList(string textFromWebserver)
	{
		highScoreList.Clear();
		int playerIndex = 0;
		Color playerColor = Color.white;

		// Split the text ...
		string[] resultList = textFromWebserver.Split('|');

		// Two or fewer pieces count as a failure; the list stays cleared and the status label
		// shows an error.
		if (resultList.Length > 2)
		{
			for (int i=0;i<resultList.Length;i++)
			{
				// Only pieces containing "name=" are treated as records. Missing fields stay empty
				// strings, and the country code is lower-cased.
				if (resultList[i].Contains("name="))
				{
					playerIndex = playerIndex + 1;
					
					// Split the highscore list item (name, points, player id).
					string[] tempResultList = resultList[i].Split(new char[]{';'});
					
					string name = string.Empty;
					string points = string.Empty;
					string countryCode = string.Empty;
					string playerUniqueID = string.Empty;
					
					for (int j=0;j<tempResultList.Length;j++)
					{
						if (tempResultList[j].Contains("name="))
						{
							name = tempResultList[j].Split(new char[]{'='})[1];
						}
						else if (tempResultList[j].Contains("points="))
						{
							points = tempResultList[j].Split(new char[]{'='})[1];
						}
						else if (tempResultList[j].Contains("unique="))
						{
							playerUniqueID = tempResultList[j].Split(new char[]{'='})[1];
							
							if (playerUniqueID == PlayerPrefs.GetString("playerUniqueID"))
							{
								playerColor = Color.red;
							}else
							{
								playerColor = Color.white;
							}
						}
						else if (tempResultList[j].Contains("country="))
						{
							countryCode = tempResultList[j].Split(new char[]{'='})[1];
						}
					}
					
					string countryCodeLower = countryCode.ToLower();
					HighScoreListItem newHighScoreListItem = new HighScoreListItem(name, points, playerUniqueID, countryCodeLower);
					highScoreList.Add(newHighScoreListItem);
				}
			}
		}else
		{
			uiLabelStatus.text = "GENERAL ERROR";
			return false;
		}
		
		uiLabelStatus.gameObject.SetActive(false);
		
		CGUtils.DebugLog("High score list parse ok!");
		
		return true;
	}

	/// <summary>
	/// Destroys the existing rows and rebuilds them from highScoreList, so switching views needs no
	/// new download.
	/// </summary>
	public void GenerateGUIHighScoreList()
	{
		// Remove old items
		NGUITools.DestroyChildren(uiHighScoreGrid.transform);
		uiHighScoreGrid.GetChildList().Clear();
		uiScrollView.ResetPosition();

		if (uiHighScoreGrid.GetChildList().Count == 0)
		{
			int counter = 0;
			foreach (HighScoreListItem highScoreItem in highScoreList)
			{
				bool isLocalListToBeSkipped = false;
				bool isPlayersHighScoreItem = false;

				// In the local view, entries whose country differs from the stored CountryCode are
				// skipped without a row.
				if (isLocalList && PlayerPrefs.GetString("CountryCode").ToLower() != highScoreItem.countryCode.ToLower())
				{
					isLocalListToBeSkipped = true;
				}

				if (!isLocalListToBeSkipped)
				{
					GameObject highScoreItemGo = NGUITools.AddChild(uiHighScoreGrid.gameObject, highScoreItemGameObject);
					UILabel[] uiLabelList = highScoreItemGo.GetComponentsInChildren<UILabel>();
					// Rank counts only rows actually shown, so the local list is numbered again
					// from 1.
					counter = counter + 1;

					foreach (UILabel uiLabel in uiLabelList)
					{
						if (uiLabel.gameObject.name == "rankLabel")
						{
							uiLabel.text = counter.ToString() + ".";
						}

						if (uiLabel.gameObject.name == "nameLabel")
						{
							uiLabel.text = highScoreItem.playerName;

							// The player's own row is found by matching the stored unique ID.
							if (highScoreItem.playerUniqueID == PlayerPrefs.GetString("playerUniqueID"))
							{		
								uiLabel.color = Color.red;
								isPlayersHighScoreItem = true;
							}

							CGUtils.DebugLog("player name: " + highScoreItem.playerName);
						}
						if (uiLabel.gameObject.name == "scoreLabel")
						{
							uiLabel.text = highScoreItem.playerScore;
						}
					}
					
					if (isPlayersHighScoreItem)
					{
						playersHigScoreItem = highScoreItemGo;
						playersPosition = counter;
					}

					
					UISprite uiSprite = highScoreItemGo.GetComponentInChildren<UISprite>();
					string countryCodeLower = highScoreItem.countryCode.ToLower();

					// Only two-letter codes get a flag; a code with no sprite in the atlas falls
					// back to "eu", and other lengths keep the prefab's sprite.
					if (countryCodeLower.Length == 2)
					{
						if (uiSprite.atlas.GetSprite(countryCodeLower) != null)
						{
							uiSprite.spriteName = countryCodeLower;
						}
						else
						{
							uiSprite.spriteName = "eu";
						}
					}
				}
			}
			
			uiHighScoreGrid.Reposition();
			uiScrollView.ResetPosition();

			// Centers on the player's row only when there are more than 10 entries and the player
			// is ranked below 10th place, since a top-10 row is already visible.
			if(highScoreList.Count > 10 && playersHigScoreItem != null && playersPosition > 10)
			{

			uiCenterOnChild.CenterOn(playersHigScoreItem.transform);
			}
		}
	}

	IEnumerator GetHighScoreListCo()
	{
		WWWForm form = new WWWForm();

		// Endless and survivor boards are keyed by game name plus scene name; all other modes
		// share one time-attack board.
		if (GameGlobals.gameMode == GameGlobals.GameModes.endless)
		{
			form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name);
		}
		
		else if (GameGlobals.gameMode == GameGlobals.GameModes.survivor)
		{
			form.AddField("gameName", GameGlobals.gameName + "_" + SceneManager.GetActiveScene().name);
		}
		else
		{
			form.AddField("gameName", GameGlobals.gameName + "_TimeAttack");
		}
		
		form.AddField("numberOfRecordsRequested", 200);
		
		WWW wwwRequest = new WWW("http://www.games.example/API_General.asmx/GetListFromRank?randValue=" + UnityEngine.Random.Range(0, 10000), form);
		
		yield return wwwRequest;
		
		if (string.IsNullOrEmpty(wwwRequest.error))
		{
			CGUtils.DebugLog("WWW GetHighScoreListCo Result:" + wwwRequest.text);
			
			// The grid is rebuilt even when parsing fails, in which case it ends up empty.
			ParseHighScoreList(wwwRequest.text);
			GenerateGUIHighScoreList();
		}
		else
		{
			uiLabelStatus.text = "DOWNLOAD ERROR";
			CGUtils.DebugLogError("WWW GetHighScoreListCo Error:" + wwwRequest.error);
		}
	}

	public void OnGenerateLocalList()
	{
		isLocalList = true;
		GenerateGUIHighScoreList();
	}

	public void OnGenerateWorldList()
	{
		isLocalList = false;
		GenerateGUIHighScoreList();
	}

}

// The game's scenes, built as Unity would load them: each scene's objects with their public fields set and
// their NGUI buttons and tweens wired as the scene would wire them. Holds nothing of the game's own logic.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
	/// <summary>
	/// FlagAtlas adds one sprite entry per code, in this order.
	/// </summary>
	public static readonly string[] countryCodes = { "at", "au", "be", "br", "ca", "ch", "de", "dk", "es", "eu", "fi", "fr", "gb", "it", "jp", "nl", "no", "pl", "se", "us" };

	// What a level's builder made, for the mechanics that a level's name introduces.
	public class Level
	{
		public string name;
		/// <summary>
		/// BuildLevel sets this to -1 for Tutorial_RollLeft and to 1 for every other level. Layout
		/// x positions are multiplied by it.
		/// </summary>
		public float direction;
		public GameObject ball;
		public GameObject flag;
		public GameObject camera;
		public GameObject gui;
	}

	// Build order: Intro, Menu, the levels, the endless and survivor levels, Completed, AdsOrBuy.
	public static void Register()
	{
		// Registration order is build order, so Intro is index 0, the scene Program.Start loads
		// first.
		SceneManager.RegisterScene("Intro", BuildIntro);
		SceneManager.RegisterScene("Menu", BuildMenu);
		foreach (string levelName in Levels.levelNames.Concat(new[] { "Endless_RollRight", "Survivor_Spikes" }))
			SceneManager.RegisterScene(levelName, () => BuildLevel(SceneManager.GetActiveScene().name));
		SceneManager.RegisterScene("Completed", BuildCompleted);
		SceneManager.RegisterScene("AdsOrBuy", BuildAdsOrBuy);
	}

	#region Helpers

	public static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		// The tag is set before parenting. SetActive comes last, so an inactive object can still
		// be placed under its parent first.
		var gameObject = new GameObject(name) { tag = tag };
		if (parent != null)
			gameObject.transform.parent = parent.transform;
		gameObject.SetActive(active);
		return gameObject;
	}

	public static GameObject At(this GameObject gameObject, float x, float y)
	{
		// Sets the world position with z fixed at 0 and returns the object so calls can chain.
		gameObject.transform.position = new Vector3(x, y, 0);
		return gameObject;
	}

	public static UIButton Button(GameObject parent, string name, Action onClick, bool active = true)
	{
		UIButton button = Obj(name, parent, active).AddComponent<UIButton>();
		// Commands.Click runs the actions in onClick in the order they were added.
		button.onClick.Add(onClick);
		return button;
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// For example, Sprites("skin", 11) gives sprites named skin0 to skin10.
	/// </summary>
	public static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

	static Component AddComponent(GameObject gameObject, Type type)
	{
		// The component type is only known at run time, so the generic AddComponent<T> is closed
		// over it through reflection and invoked.
		return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(gameObject, null);
	}

	// A new object named after the field under parent: the field's component (or the object itself, or a blank sprite).
	static object Make(Type type, string name, GameObject parent)
	{
		// A sprite is made without any object behind it.
		if (type == typeof(Sprite))
			return new Sprite { name = name };
		// Returns null and creates nothing for a type that is neither GameObject nor a concrete
		// component.
		if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract))
			return null;
		GameObject gameObject = Obj(name, parent);
		// Otherwise it returns the new object itself or the component added to it.
		return type == typeof(GameObject) ? gameObject : AddComponent(gameObject, type);
	}

	// Sets the named fields of owner to new child objects of parent and returns the first one's object.
	public static GameObject Part(MonoBehaviour owner, GameObject parent, bool active, params string[] fields)
	{
		GameObject first = null;
		foreach (string fieldName in fields)
		{
			// GetField with no binding flags finds only public instance or static fields.
			FieldInfo field = owner.GetType().GetField(fieldName);
			object value = Make(field.FieldType, fieldName, parent);
			field.SetValue(owner, value);
			// Finds the object behind the value, whether the field holds an object or a component.
			GameObject made = value as GameObject ?? ((Component)value).gameObject;
			made.SetActive(active);
			// Only the first made object is returned. Callers use it as the parent for the next
			// Part call, as BuildMenu does with the main panel.
			first = first ?? made;
		}
		return first;
	}

	/// <summary>
	/// Returns the object behind a field's current value, or null when the field is unset or holds
	/// neither an object nor a component.
	/// </summary>
	public static GameObject PartOf(MonoBehaviour owner, string field) => owner.GetType().GetField(field).GetValue(owner) switch
	{
		GameObject gameObject => gameObject,
		Component component => component.gameObject,
		_ => null,
	};

	// Every public field still unset gets a new child object of the owner, named after the field.
	public static T Fill<T>(T owner) where T : MonoBehaviour
	{
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object current = field.GetValue(owner);
			// A field counts as unset when it is null, is a Unity object that compares equal to
			// null, or is an empty array. Anything else is kept, so Fill must run after the
			// explicit Part calls whose objects it should not replace.
			if (current != null && !(current is UnityEngine.Object o && o == null) && !(current is Array a && a.Length == 0))
				continue;
			// For an array field, the element type is built.
			Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			object value = Make(type, field.Name, owner.gameObject);
			if (value == null)
				continue;
			if (field.FieldType.IsArray)
			{
				// An array field gets a one-element array holding the new object or component.
				Array array = Array.CreateInstance(type, 1);
				array.SetValue(value, 0);
				value = array;
			}
			field.SetValue(owner, value);
		}
		return owner;
	}

	static UIAtlas FlagAtlas(GameObject parent)
	{
		UIAtlas atlas = Obj("FlagAtlas", parent).AddComponent<UIAtlas>();
		// Each entry's name is a code from countryCodes, so the index of a code matches its sprite
		// entry.
		atlas.spriteList.AddRange(countryCodes.Select(c => new UISpriteData { name = c }));
		return atlas;
	}

	static GameObject MainCamera()
	{
		GameObject camera = Obj("Main Camera", null, true, "MainCamera");
		// Placed at z -10 and tagged MainCamera.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		return camera;
	}

	#endregion

	static void BuildIntro()
	{
		// Fill gives IntroHandler a child object for every public field it leaves unset.
		IntroHandler intro = Fill(Obj("Intro").AddComponent<IntroHandler>());
		GameObject logo = Obj("IntroLogo", intro.gameObject);
		logo.AddComponent<UIPanel>();
		Label(logo, "Title", "Super Bounce Ball Maze");
		// Fades in from 0 over 2 seconds, then calls OnIntroCompleted.
		TweenAlpha tween = logo.AddComponent<TweenAlpha>();
		tween.from = 0f;
		tween.duration = 2f;
		tween.onFinished.Add(intro.OnIntroCompleted);
	}

	static void BuildMenu()
	{
		MainCamera();
		Obj("SetupGame").AddComponent<SetupGame>();
		GameObject root = Obj("MainMenu");
		MainMenu menu = root.AddComponent<MainMenu>();
		// The store handler sits on the same root object as the menu.
		menu.storeHandler = root.AddComponent<StoreHandler>();

		GameObject main = Part(menu, root, true, "uiPanelMain");
		Button(main, "Start", menu.OnOpenLevelSelect);
		Button(main, "GameModes", menu.OnShowEndlessModePicker);
		GameObject audio = Button(main, "Audio", menu.OnAudioClicked).gameObject;
		// audioOn and audioOff become children of the Audio button.
		Part(menu, audio, true, "audioOn", "audioOff");
		Part(menu, main, true, "uiButtonMoreGames", "uiButtonStore");
		// Achievements and scoreboard are built but start inactive, so Commands.Find and Show skip
		// them.
		Part(menu, main, false, "uiButtonAchievements", "uiButtonScoreBoard");
		// These wirings only work after the Part calls above have set the fields.
		menu.uiButtonMoreGames.onClick.Add(menu.OnMoreGames);
		menu.uiButtonStore.onClick.Add(menu.OnShowRemoveAdsClicked);
		menu.uiButtonAchievements.onClick.Add(menu.OnOpenAchivements);
		menu.uiButtonScoreBoard.onClick.Add(menu.OnOpenScoreBoard);
		Button(main, "Review", menu.OnOpenReviewPanel);
		Button(main, "Twitter", menu.OnTwitter);
		Button(main, "Facebook", menu.OnFaceBook);
		Button(main, "Website", menu.OnVisitWebsite);
		Button(main, "Newsletter", menu.OnNewsletterSubscribe);
		Button(main, "NewLevels", menu.OnNewsletterNewLevelsClicked);
		Button(main, "PowerOff", menu.OnPowerOffButton).gameObject.AddComponent<HideShowUIItem>().hidenWhenGamePadIsUsed = true;
		Button(main, "NextSkin", menu.OnNextPlayerSkin);
		Button(main, "PreviousSkin", menu.OnPrevPlayerSkin);
		Label(main, "TouchHint", "Tap the sides of the screen to roll").gameObject.AddComponent<HideShowUIItem>().onlyShowWhenTouchIsUsed = true;
		Label(main, "GamepadHint", "RB / LB: change ball").gameObject.AddComponent<HideShowUIItem>().onlyShowWhenGamePadIsUsed = true;
		GameObject locked = Part(menu, main, true, "lockedContainer");
		Part(menu, locked, true, "uiLabelStarsRequried");
		MovePlayerballToLockContainer mover = Obj("LockBallMover", main).AddComponent<MovePlayerballToLockContainer>();
		mover.uiLockedSprite = Obj("LockedSprite", locked).At(-0.6f, -0.2f).AddComponent<UISprite>();
		mover.uiCamera = Obj("UICamera", root).AddComponent<Camera>();
		mover.uiCamera.orthographicSize = 1f;

		GameObject levels = Part(menu, root, false, "uiPanelSelectLevel");
		GameObject grid = Obj("LevelGrid", levels);
		grid.AddComponent<UIScrollView>();
		grid.AddComponent<ScrollScrollViewFromGamePad>();
		for (int i = 0; i < Levels.levelNames.Length; i++)
		{
			// Object names count from 1 and levelIndex from 0. For example, Level1 has levelIndex
			// 0, the first entry of Levels.levelNames.
			GameObject pickerObject = Obj("Level" + (i + 1), grid);
			LevelPickerHandler picker = pickerObject.AddComponent<LevelPickerHandler>();
			picker.levelIndex = i;
			picker.mainMenu = menu;
			Label(pickerObject, "Number", string.Empty);
			picker.uiSpriteLevelLocked = Obj("Locked", pickerObject).AddComponent<UISprite>();
			picker.uiSpriteStar = Obj("Star", pickerObject).AddComponent<UI2DSprite>();
			// The button is on the picker object itself, so clicking Level1 runs that picker's
			// OnClicked.
			pickerObject.AddComponent<UIButton>().onClick.Add(picker.OnClicked);
		}
		Button(levels, "Back", menu.OnBackToMainMenu);

		// Every panel except uiPanelMain is built inactive.
		GameObject modes = Part(menu, root, false, "uiPanelSelectEndlessGameMode");
		Button(modes, "Endless", menu.OnStartEndless);
		Button(modes, "Survivor", menu.OnStartSurvivor);
		Button(modes, "Back", menu.OnBackToMainMenu);

		GameObject update = Part(menu, root, false, "uiPanelUpdate");
		Label(update, "UpdateText", "A new version is available");
		Button(update, "Update", menu.OnUpdate);
		Button(update, "NotNow", menu.OnUpdateNotNow);

		GameObject review = Part(menu, root, false, "uiPanelReviewPanel");
		Label(review, "ReviewText", "Do you like the game?");
		Button(review, "Rate", menu.OnReview);
		Button(review, "Back", menu.OnBackToMainMenu);

		GameObject moreGames = Part(menu, root, false, "uiPanelMoreGames");
		MoreGamesUIHandler more = moreGames.AddComponent<MoreGamesUIHandler>();
		Part(more, moreGames, true, "headerLabel", "subHeaderLabel", "sidePanelLabel");
		Obj("GameImage", moreGames).AddComponent<UI2DSprite>();
		GameObject platforms = Part(more, moreGames, true, "uiGrid");
		Part(more, platforms, true, "uiSpriteAndroid", "uiSpriteWindowsStore", "uiSpriteXboxOne", "uiSpriteApple");
		// Runs after the explicit Part calls, so only the handler's remaining unset fields get new
		// children.
		Fill(more);
		Button(moreGames, "NextGame", more.OnNextGame);
		Button(moreGames, "PreviousGame", more.OnPreviousGame);
		Button(moreGames, "PlayGame", more.OnPlayGame);
		Button(moreGames, "Back", menu.OnBackToMainMenu);

		GameObject store = Part(menu, root, false, "uiPanelMainStorePanel");
		GameObject buy = Part(menu, store, true, "uiPanelStorePanelBuy");
		// The store handler's price, buy and restore parts are placed under the buy panel, which
		// is a child of the store panel.
		Part(menu.storeHandler, buy, true, "uiLabelPrice", "uiButtonBuy", "uiButtonRestore", "uiLabelRestore");
		menu.storeHandler.uiButtonBuy.onClick.Add(menu.storeHandler.OnBuy);
		menu.storeHandler.uiButtonRestore.onClick.Add(menu.storeHandler.OnRestore);
		GameObject success = Part(menu, store, false, "uiPanelStorePanelSuccessful");
		Label(success, "ThankYou", "Thank you! No more ads.");
		Button(store, "Back", menu.OnBackToMainMenu);

		GameObject fade = Part(menu, root, true, "tweenAlphaFadeOut");
		fade.AddComponent<UIPanel>();
		// The fade panel starts active, with its tween starting from alpha 0.
		menu.tweenAlphaFadeOut.from = 0f;
		Part(menu, root, true, "audioSourceMenuMusic");
		// Menu music starts as soon as the scene is built.
		menu.audioSourceMenuMusic.Play();

		// The menu ball gets no PlayerInput, unlike the level ball.
		GameObject ball = Obj("PlayerBall", null, true, "Player");
		menu.playerBall = ball;
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<CircleCollider2D>();
		PlayerAnimation skins = ball.AddComponent<PlayerAnimation>();
		skins.regularSprite = Sprites("skin", 11);
		skins.regularDanger = Sprites("skinDanger", 11);
		ball.AddComponent<PlayerSetSizeForMenu>();
	}

	// Every level: the ball rolls on the ground from the start past a star to the flag; a spike lies behind.
	static void BuildLevel(string sceneName)
	{
		// For example, in Tutorial_RollLeft d is -1, so the star is at -6, the flag at -12 and the
		// spike at 5.
		var level = new Level { name = sceneName, direction = sceneName == "Tutorial_RollLeft" ? -1f : 1f };
		float d = level.direction;
		Obj("SetupGame").AddComponent<SetupGame>();
		level.camera = MainCamera();
		level.camera.AddComponent<SetCameraOrthoSize>();
		// The ground is 120 wide and centred at 0, with its top at y -4.0.
		Obj("Ground").At(0, -4.5f).AddComponent<BoxCollider2D>().size = new Vector2(120, 1);

		GameObject ball = level.ball = Obj("PlayerBall", null, true, "Player").At(0, -3.5f);
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<CircleCollider2D>();
		ball.AddComponent<PlayerInput>();
		Fill(ball.AddComponent<PlayerCheckFlagHit>());
		// Fill makes gameObjectBallPop as a child of the ball. That object is then handed to
		// Engine.Prefab, and the returned value is not kept.
		Engine.Prefab(Fill(ball.AddComponent<PlayerCheckDeathHit>()).gameObjectBallPop);
		PlayerAnimation skins = ball.AddComponent<PlayerAnimation>();
		skins.regularSprite = Sprites("skin", 11);
		skins.regularDanger = Sprites("skinDanger", 11);
		Fill(ball.AddComponent<BallBounceSFXHandler>());
		ball.AddComponent<DirectionChecker>();
		ball.AddComponent<MeasureDistanceTravelled>();

		GameObject star = Obj("Star", null, true, "Star").At(6 * d, -3.5f);
		star.AddComponent<CircleCollider2D>().isTrigger = true;
		StarHandler starHandler = star.AddComponent<StarHandler>();
		starHandler.tweenScale = star.AddComponent<TweenScale>();
		// The star shrinks to zero over 0.5 seconds. The tween is disabled until something enables
		// it.
		starHandler.tweenScale.to = Vector3.zero;
		starHandler.tweenScale.duration = 0.5f;
		starHandler.tweenScale.enabled = false;
		Engine.Prefab(Fill(starHandler).sfxStarCollected);

		level.flag = Obj("Flag", null, true, "Flag").At(12 * d, -3f);
		BoxCollider2D flagCollider = level.flag.AddComponent<BoxCollider2D>();
		flagCollider.isTrigger = true;
		// A 1 by 2 trigger centred at y -3 spans -4 to -2, resting on the ground.
		flagCollider.size = new Vector2(1, 2);
		FlagAnimationHandler flagAnimation = Fill(level.flag.AddComponent<FlagAnimationHandler>());
		flagAnimation.endPosition = new Vector3(0, 1, 0);

		Obj("Spike", null, true, "Death").At(-5 * d, -3.5f).AddComponent<BoxCollider2D>();

		GameObject music = Obj("Music");
		MusicHandler musicHandler = music.AddComponent<MusicHandler>();
		musicHandler.audioSourceMainMusic = music.AddComponent<AudioSource>();
		// The main music source is set before Fill, so Fill only creates the looping intro source.
		// That source is played at once.
		Fill(musicHandler).audioSourceLoopingIntroMusic.Play();

		// The GUI is built before AddMechanics, so mechanics can use level.gui.
		BuildInGameGui(level);
		Obj("Analytics").AddComponent<AnalyticsReportApplicationQuite>();
		AddMechanics(level);
	}

	static partial void AddMechanics(Level level);

	static void BuildInGameGui(Level level)
	{
		GameObject root = level.gui = Obj("GUI");
		InGameGuiHandler gui = root.AddComponent<InGameGuiHandler>();
		InGameScreenTransitionHandler transition = root.AddComponent<InGameScreenTransitionHandler>();
		gui.colorTimeLeftOK = Color.white;
		gui.colorTimeLeftDanger = Color.red;

		GameObject inGame = Part(gui, root, true, "uiPanelInGame");
		// One Part call sets seven fields and parents all of them to the in-game panel. Only the
		// tap sprites in the next call start inactive.
		Part(gui, inGame, true, "uiLabelLevelTip", "uiLabelDistanceTime", "uiLabelEndlessTimer", "uiButtonCheat", "uiLabelCheat", "uiButtonPause", "uiButtonRestart");
		Part(gui, inGame, false, "uiSpriteTapLeft", "uiSpriteTapRight");
		gui.uiLabelCheat.text = "Stuck? Watch an ad to skip this level";
		gui.uiButtonCheat.onClick.Add(gui.OnCheatClicked);
		gui.uiButtonPause.onClick.Add(gui.OnPauseClicked);
		gui.uiButtonRestart.onClick.Add(gui.OnRestartClicked);

		GameObject pause = Part(gui, root, false, "uiPanelPause");
		Button(pause, "Resume", gui.OnResumeClicked);
		Button(pause, "Restart", gui.OnRestartClicked);
		Button(pause, "MainMenu", gui.OnMainMenuClicked);

		GameObject completed = Part(gui, root, false, "uiPanelLevelCompleted");
		Part(gui, completed, true, "uiLabelHeaderTextLevels", "uiLabelCurrentTimeLevelsGameOver", "uiLabelBestTimeLevelsGameOver", "uiButtonViewHallOfFameTimeAttack", "uiLabelRankTimeAttack");
		Part(gui, completed, false, "uiLabelNewRecordTimeAttack", "uiSpriteStarCollected");
		gui.uiLabelHeaderTextLevels.text = "LEVEL COMPLETED";
		gui.uiLabelNewRecordTimeAttack.text = "NEW RECORD";
		gui.uiButtonViewHallOfFameTimeAttack.onClick.Add(gui.OnViewHallOfFame);
		// The navigation field gets a child of the button's object, not of the panel.
		Part(gui, Button(completed, "NextLevel", gui.OnNextLevel).gameObject, true, "uiNavigationNextLevel");
		Part(gui, Button(completed, "Restart", gui.OnRestartClicked).gameObject, true, "uiNavigationRestartLevel");
		Button(completed, "MainMenu", gui.OnMainMenuClicked);

		GameObject gameOver = Part(gui, root, false, "uiPanelEndlessGameOver");
		Part(gui, gameOver, true, "uiLabelHeaderText", "uiLabelEndlessFirstItemHeader", "uiLabelDistanceGameover", "uiLabelBestDistanceGameover", "uiButtonViewHallOfFame", "uiLabelRank", "audioSourceNewRecord");
		Part(gui, gameOver, false, "uiLabelNewRecord");
		gui.uiLabelEndlessFirstItemHeader.text = "Distance";
		gui.uiLabelNewRecord.text = "NEW RECORD";
		gui.uiButtonViewHallOfFame.onClick.Add(gui.OnViewHallOfFame);
		Part(gui, Button(gameOver, "Restart", gui.OnRestartClicked).gameObject, true, "uiNavigationRestartLevelEndless");
		Part(gui, Button(gameOver, "MainMenu", gui.OnMainMenuClicked).gameObject, true, "uiNavigationMainMenuEndless");

		// The hall of fame opens from either result panel, as the scene wires it.
		GameObject hallOfFame = Part(gui, root, false, "uiPanelHallOfFame");
		// Hides both result panels before showing the hall of fame, whichever panel it was opened
		// from.
		Action openHallOfFame = () =>
		{
			completed.SetActive(false);
			gameOver.SetActive(false);
			hallOfFame.SetActive(true);
		};
		Part(gui, Button(completed, "HallOfFame", openHallOfFame).gameObject, true, "uiNavigationHallOfFame");
		Part(gui, Button(gameOver, "HallOfFame", openHallOfFame).gameObject, true, "uiNavigationHallOfFameEndless");
		HallOfFameHandler hall = hallOfFame.AddComponent<HallOfFameHandler>();
		UIAtlas atlas = FlagAtlas(hallOfFame);
		Part(hall, hallOfFame, true, "uiLabelHallOfFame", "uiLabelStatus", "uiButtonWorld", "uiButtonLocalCountry");
		GameObject list = Part(hall, hallOfFame, true, "uiScrollView");
		list.AddComponent<UICenterOnChild>();
		// Part returned the scroll view's object, so the center-on-child component added just
		// before is fetched back from it.
		hall.uiCenterOnChild = list.GetComponent<UICenterOnChild>();
		Part(hall, list, true, "uiHighScoreGrid");
		hall.uiButtonWorld.onClick.Add(hall.OnGenerateWorldList);
		hall.uiButtonLocalCountry.onClick.Add(hall.OnGenerateLocalList);
		// The item template has three empty labels and a flag sprite that shares the hall's flag
		// atlas.
		GameObject item = Engine.Prefab(Obj("HighScoreItem"));
		Label(item, "rankLabel", string.Empty);
		Label(item, "nameLabel", string.Empty);
		Label(item, "scoreLabel", string.Empty);
		Obj("flag", item).AddComponent<UISprite>().atlas = atlas;
		hall.highScoreItemGameObject = item;
		// Runs after the explicit parts, so only the handler's remaining unset fields are filled.
		Fill(hall);
		Button(hallOfFame, "Close", gui.OnCloseHallOfFame);
		Part(gui, Button(hallOfFame, "ChangeName", gui.OnChangeName).gameObject, true, "uiLabelChangeNameButton");
		gui.uiLabelChangeNameButton.text = "Change name";

		GameObject changeName = Part(gui, root, false, "uiPanelChangeName");
		UpdateNameHandler names = changeName.AddComponent<UpdateNameHandler>();
		// Both panels are read from gui fields that earlier Part calls have already set.
		names.uiPanelParent = gui.uiPanelHallOfFame;
		names.uiPanelThis = gui.uiPanelChangeName;
		Part(names, changeName, true, "uiLabelChangeNameHeader", "pilotName", "uiContryLabel", "uiSpriteFlag");
		names.uiLabelChangeNameHeader.text = "Change name";
		names.uiSpriteFlag.atlas = atlas;
		Fill(names);
		Button(changeName, "NextFlag", names.OnNextFlag);
		Button(changeName, "PreviousFlag", names.OnPrevFlag);
		Button(changeName, "Save", names.OnSavePilotInfo);
		// Runs last, so every GUI field not set by a Part call above gets a new child.
		Fill(gui);

		// The transition fades the level in as it starts, and out before the next one loads.
		transition.transitionObject = Obj("Transition", root, false);
		// The transition object starts inactive. Its tween starts from alpha 0 and calls
		// FadeCompleted when finished.
		transition.transitionObject.AddComponent<UIPanel>();
		TweenAlpha fade = transition.transitionObject.AddComponent<TweenAlpha>();
		fade.from = 0f;
		fade.onFinished.Add(transition.FadeCompleted);
	}

	static void BuildCompleted()
	{
		GameObject root = Obj("Completed");
		GameCompletedSurveyHandler survey = root.AddComponent<GameCompletedSurveyHandler>();
		GameObject question = Part(survey, root, true, "uiPanelSurvey");
		// The survey panel starts active and the rate panel inactive.
		Label(question, "Question", "You completed every level! Did you enjoy the game?");
		Button(question, "Yes", survey.OnYesClicked);
		Button(question, "No", survey.OnNoClicked);
		Button(question, "Newsletter", survey.OnNewsletterClicked);
		GameObject rate = Part(survey, root, false, "uiPanelRate");
		Label(rate, "RateText", "Would you rate the game?");
		Button(rate, "Rate", survey.OnYesRateClicked);
		Button(rate, "NoThanks", survey.OnNoRateClicked);
	}

	static void BuildAdsOrBuy()
	{
		GameObject root = Obj("AdsOrBuy");
		StoreHandler store = root.AddComponent<StoreHandler>();
		AdsOrBuyGuiHandler gui = root.AddComponent<AdsOrBuyGuiHandler>();
		GameObject question = Part(gui, root, true, "panelQuestion");
		Label(question, "Question", "Remove the ads, or go on with ads?");
		Part(store, question, true, "uiLabelPrice", "uiButtonBuy", "uiButtonRestore", "uiLabelRestore");
		// Buy goes through the ads-or-buy handler, while restore goes straight to the store
		// handler.
		store.uiButtonBuy.onClick.Add(gui.OnBuy);
		store.uiButtonRestore.onClick.Add(store.OnRestore);
		Button(question, "ContinueWithAds", gui.OnContiuneWithAds);
		GameObject done = Part(gui, root, false, "panelPurchaseDone");
		Label(done, "ThankYou", "Thank you! No more ads.");
		Button(done, "Continue", gui.OnPurchaseSuccessful);
	}
}

/*
 * Builds the objects of the two scenes in code and hands each builder to Host under its scene
 * name. Each builder starts with a camera. BuildScene then makes an inactive "Prefabs" holder and
 * keeps its transform in mPrefabs. Every prefab made after that (tile, blocks, effects, popups,
 * screens and screen managers) is parented under the holder, while live objects get a null parent.
 * The helpers build on one another: Make names and parents an object, Item adds a 140 by 50
 * GUITexture centred on a point, Button and SoundToggleButton add textures, MakeScreen lays
 * buttons out, and LevelScreen adds texts and the screen component.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the two scenes, "Splash" and "Scene", with the objects, prefabs and inspector values that
/// Unity would keep in scene and prefab files. Prefabs wait under an inactive holder. Art and sound
/// are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Indexed by ObjectType value, so this order must match the enum: index i gives both the
	/// block's name and (ObjectType)i.
	/// </summary>
	static readonly string[] marrBlockNames = { "Blue", "Green", "Red", "Yellow", "Purple", "PowerUp" };
	/// <summary>
	/// Static, so it outlives a scene; BuildScene resets it each time before any helper that
	/// parents under it runs.
	/// </summary>
	static Transform mPrefabs;

	public static void Register ()
	{
		Host.RegisterScene ("Splash", BuildSplash);
		Host.RegisterScene ("Scene", BuildScene);
	}

	static void BuildSplash ()
	{
		MakeCamera ();
		// The splash texture is a blank one named "Splash".
		Make ("StartingObject", null).AddComponent<StartingObject> ()._tSplash = Tex ("Splash");
	}

	public static void BuildScene ()
	{
		MakeCamera ();
		GameObject oPrefabs = Make ("Prefabs", null);
		// Deactivated before anything is added under it, so every prefab below it is inactive in
		// the hierarchy from the start.
		oPrefabs.SetActive (false);
		// Set before any prefab helper runs; earlier calls would parent under the previous scene's
		// holder.
		mPrefabs = oPrefabs.transform;

		GameObject oGameManager = Make ("GameManager", null);
		// One second of mono sound: 44100 samples at 44100 Hz.
		oGameManager.AddComponent<AudioSource> ().clip = AudioClip.Create ("Music", 44100, 1, 44100, false);
		PlayAudio scrPlayAudio = oGameManager.AddComponent<PlayAudio> ();
		// Every public AudioClip field of PlayAudio gets a half-second clip (22050 samples at
		// 44100 Hz), named after the field without its first two characters.
		foreach (FieldInfo field in typeof (PlayAudio).GetFields ()) {
			if (field.FieldType == typeof (AudioClip)) {
				field.SetValue (scrPlayAudio, AudioClip.Create (field.Name.Substring (2), 22050, 1, 44100, false));
			}
		}

		// TileManager and LevelManager start before GameManager, whose Start uses what theirs make.
		TileManager scrTileManager = Make ("TileManager", null).AddComponent<TileManager> ();
		// A 10 by 10 board; Program.Show reads these sizes back to print the grid.
		scrTileManager._iNumberOfRow = 10;
		scrTileManager._iNumberOfColoumn = 10;
		// The tile is a prefab under the holder, but GamePlayBG below is a live object with no
		// parent.
		scrTileManager._oTileObject = Make ("Tile", mPrefabs);
		scrTileManager._oGamePlayBG = Make ("GamePlayBG", null);
		scrTileManager._iObjectVerticalSpeed = 12;
		scrTileManager._iObjectHorizontalSpeed = 12;
		scrTileManager._scrPlayAudio = scrPlayAudio;

		LevelManager scrLevelManager = Make ("LevelManager", null).AddComponent<LevelManager> ();
		scrLevelManager._bAssetPath = true;
		// The default level; the host's --editor mode overwrites it after this builder runs.
		scrLevelManager.Levelno = "1";

		GameManager scrGameManager = oGameManager.AddComponent<GameManager> ();
		scrGameManager._scrPlayAudio = scrPlayAudio;
		scrGameManager._oBackGround = Make ("BackGround", null);
		scrGameManager._iNumberOfLevels = 100;
		scrGameManager._fObjectDestroyDelayOnLevelCOmplete = 0.1f;
		// Both arrays are sized from marrBlockNames, so there is one slot per block kind.
		scrGameManager._oObjects = new GameObject[marrBlockNames.Length];
		scrGameManager._oTempObjects = new GameObject[marrBlockNames.Length];
		for (int i = 0; i < marrBlockNames.Length; i++) {
			// Prefab blocks sit at the origin and are tagged "Object". For example, i = 2 gives
			// "Red" with ObjectType.Red.
			scrGameManager._oObjects [i] = Block (i, "Object", mPrefabs, Vector3.zero);
			scrGameManager._oObjects [i].AddComponent<GamePlayObject> ()._eType = (ObjectType)i;
			// Palette blocks are live and laid in a row below the board at y = -1.5, with x = 0.5
			// + 1.8 i, that is 0.5, 2.3, 4.1, 5.9, 7.7 and 9.5.
			scrGameManager._oTempObjects [i] = Block (i, "TempObject", null, new Vector3 (0.5f + 1.8f * i, -1.5f, 0));
		}
		// Every effect (_oEffect..., _oDestroy...) is a blank object that removes itself.
		foreach (FieldInfo field in typeof (GameManager).GetFields ()) {
			if (field.Name.StartsWith ("_oEffect") || field.Name.StartsWith ("_oDestroy")) {
				// The object is named after the field without "_o"; for example, a field _oEffectA
				// gives "EffectA".
				field.SetValue (scrGameManager, Effect (field.Name.Substring (2)));
			}
		}
		// The floating score is an Effect, so it removes itself after 0.5 s; Program prints every
		// TextMesh as a floating score.
		GameObject oScore = Effect ("FloatingScore");
		oScore.AddComponent<TextMesh> ();
		scrGameManager._oScore = oScore;
		scrGameManager._oLevelCompleteUp = ScalingPopUp ("LevelCleared");
		scrGameManager._oGameOverPopUp = ScalingPopUp ("GameOver");
		scrGameManager._oarrPopup = new GameObject[16];
		for (int i = 0; i < scrGameManager._oarrPopup.Length; i++) {
			// Sixteen praise popups, named Praise4 to Praise19 (i + 4).
			PraisePopupAnimation scrAnimation = PopUp ("Praise" + (i + 4)).AddComponent<PraisePopupAnimation> ();
			scrAnimation._fDy = 1.5f;
			scrAnimation._fMoveSpeed = 1.5f;
			scrAnimation._fFadeOutSpeed = 1f;
			scrGameManager._oarrPopup [i] = scrAnimation.gameObject;
		}

		// The main menu comes first, so it is what ScreenManager.Start shows when defaultScreen is
		// empty.
		scrGameManager._oScreenManager = ScreenManagerPrefab ("ScreenManager", MainMenuScreen (),
			LevelScreen<GamePausedScreen> ("GamePausedScreen", "HomeButton", "PlayButton", "RetryButton"),
			LevelScreen<GameOverScreen> ("GameOverScreen", "HomeButton", "RetryButton"),
			LevelScreen<GameCompleteScreen> ("GameCompleteScreen", "HomeButton", "RetryButton", "Next"));
		GameObject oGamePlayScreen = LevelScreen<GamePlayScreen> ("GamePlayScreen", "PauseButton");
		// BlocksText is added to the gameplay screen but starts inactive.
		Make ("BlocksText", oGamePlayScreen.transform).AddComponent<GUIText> ().gameObject.SetActive (false);
		scrGameManager._oGamePlayScreenManager = ScreenManagerPrefab ("GamePlayScreenManager", oGamePlayScreen);

		Make ("FPS", null).AddComponent<FPS> ();
	}

	static GameObject MainMenuScreen ()
	{
		// Five buttons from y 720: Continue, NewGame and LeaderBoard at x 80, 240 and 400, then
		// RemoveAds and Settings at y 660.
		GameObject oScreen = MakeScreen ("MainMenuScreen", 720, "ContinueButton", "NewGameButton", "LeaderBoardButton", "RemoveAdsButton", "SettingsBtn");
		MenuItemExitAnim scrExit = Make ("BackGroundImage", oScreen.transform).AddComponent<MenuItemExitAnim> ();
		// The exit ends at 0.2 + 0.5 = 0.7 s, so BeginExit makes the main menu wait 0.7 s before
		// it goes.
		scrExit._InitialStartDelay = 0.2f;
		scrExit._Duration = 0.5f;
		// Fills the free third slot of the second row, at (400, 660).
		SoundToggleButton (oScreen, 400, 660);
		Make ("HighScoreText", oScreen.transform).AddComponent<GUIText> ();
		MainMenuScreen scrMainMenu = oScreen.AddComponent<MainMenuScreen> ();
		// These lookups by name rely on MakeScreen having made the children with exactly these
		// names.
		scrMainMenu._RemoveAds = oScreen.transform.Find ("RemoveAdsButton").GetComponent<GUIItemButton> ();
		scrMainMenu._Leaderboard = oScreen.transform.Find ("LeaderBoardButton").GetComponent<GUIItemButton> ();
		scrMainMenu.SettingsBtn = oScreen.transform.Find ("SettingsBtn").gameObject;
		scrMainMenu._tContinueDisableButton = Tex ("ContinueButton disabled");

		// OptOutOn, Cancel and PrivacyPolicy sit at y 90, and the sound toggle goes in the second
		// row at (80, 30). Settings is kept in _settings, not in a ScreenManager's list.
		GameObject oSettings = MakeScreen ("Settings", 90, "OptOutOn", "Cancel", "PrivacyPolicy");
		SoundToggleButton (oSettings, 80, 30);
		OptOutManager scrOptOut = oSettings.AddComponent<OptOutManager> ();
		scrOptOut._OptOutOn = oSettings.transform.Find ("OptOutOn").gameObject;
		// Only one of the two shows at a time, in the same place.
		scrOptOut._OptOutoff = Button (oSettings, "OptOutOff", 80, 90);
		scrMainMenu._settings = oSettings;
		return oScreen;
	}

	/// <summary>A screen with the level's four figures and a row of buttons below the board.</summary>
	static GameObject LevelScreen<T> (string pstrName, params string[] parrButtons) where T : GUIItemsManager, new()
	{
		// Buttons at y 60, below the board.
		GameObject oScreen = MakeScreen (pstrName, 60, parrButtons);
		foreach (string strText in new[] { "LevelText", "BestText", "ScoreText", "TargetText" }) {
			Make (strText, oScreen.transform).AddComponent<GUIText> ();
		}
		// The screen component is added last, once its buttons and texts exist as children.
		oScreen.AddComponent<T> ();
		return oScreen;
	}

	/// <summary>Buttons three to a row from the given height down, clear of the board.</summary>
	static GameObject MakeScreen (string pstrName, float pfY, params string[] parrButtons)
	{
		GameObject oScreen = Make (pstrName, mPrefabs);
		for (int i = 0; i < parrButtons.Length; i++) {
			// i % 3 picks the column (x 80, 240 or 400) and i / 3 the row, each 60 lower; for
			// example, i = 4 lands at (240, pfY - 60).
			Button (oScreen, parrButtons [i], 80 + 160 * (i % 3), pfY - 60 * (i / 3));
		}
		return oScreen;
	}

	static GameObject Button (GameObject pScreen, string pstrName, float pfX, float pfY)
	{
		GUIItemButton scrButton = Item<GUIItemButton> (pScreen, pstrName, pfX, pfY);
		// Normal and hover share one texture.
		scrButton._texNormalState = scrButton._texHoverState = Tex (pstrName);
		scrButton._texSelectedState = Tex (pstrName + " pressed");
		scrButton._texDisabledState = Tex (pstrName + " disabled");
		return scrButton.gameObject;
	}

	static void SoundToggleButton (GameObject pScreen, float pfX, float pfY)
	{
		GUIToggleButton scrToggle = Item<GUIToggleButton> (pScreen, "SoundToggleButton", pfX, pfY);
		// Item gave the toggle a texture that is in neither state, so IndexOf yields -1 and the
		// first click moves it to state 0, SoundOn.
		scrToggle._TextureForState = new[] { Tex ("SoundOn"), Tex ("SoundOff") };
		scrToggle._NameForState = new[] { "SoundOn", "SoundOff" };
	}

	static T Item<T> (GameObject pScreen, string pstrName, float pfX, float pfY) where T : GUIItem, new()
	{
		GameObject oItem = Make (pstrName, pScreen.transform);
		GUITexture gtItem = oItem.AddComponent<GUITexture> ();
		gtItem.texture = Tex (pstrName);
		// Centred on the point: (80, 720) gives x 10 to 150 and y 695 to 745.
		gtItem.pixelInset = new Rect (pfX - 70, pfY - 25, 140, 50);
		return oItem.AddComponent<T> ();
	}

	static GameObject ScreenManagerPrefab (string pstrName, params GameObject[] parrScreens)
	{
		GameObject oManager = Make (pstrName, mPrefabs);
		oManager.AddComponent<ScreenManager> ()._Screens = parrScreens;
		return oManager;
	}

	static GameObject Block (int piType, string pstrTag, Transform pParent, Vector3 pv3Position)
	{
		GameObject oBlock = Make (marrBlockNames [piType], pParent);
		// The tag is what FindGameObjectsWithTag in Program.Show looks for.
		oBlock.tag = pstrTag;
		oBlock.transform.position = pv3Position;
		oBlock.AddComponent<BoxCollider2D> ();
		// Program.Letter finds this child by name and prints the block in lower case while it is
		// active.
		Make ("Highlight", oBlock.transform).SetActive (false);
		return oBlock;
	}

	static GameObject Effect (string pstrName)
	{
		GameObject oEffect = Make (pstrName, mPrefabs);
		// Each effect removes itself 0.5 s after it appears.
		oEffect.AddComponent<Destroy> ()._fDestroyDelay = 0.5f;
		return oEffect;
	}

	static GameObject PopUp (string pstrName)
	{
		GameObject oPopUp = Make (pstrName, mPrefabs);
		// Program.Show lists every object with this tag as a popup.
		oPopUp.tag = "Popup";
		oPopUp.AddComponent<SpriteRenderer> ();
		return oPopUp;
	}

	static GameObject ScalingPopUp (string pstrName)
	{
		PopAnimation scrAnimation = PopUp (pstrName).AddComponent<PopAnimation> ();
		scrAnimation._fStartScale = 0.5f;
		scrAnimation._fEndScale = 1f;
		scrAnimation._fScaleSpeed = 1f;
		scrAnimation._fFadeOutSpeed = 1f;
		return scrAnimation.gameObject;
	}

	static void MakeCamera ()
	{
		GameObject oCamera = Make ("Main Camera", null);
		oCamera.tag = "MainCamera";
		oCamera.AddComponent<Camera> ();
		// At z -10, in front of the z 0 plane on which blocks are placed.
		oCamera.transform.position = new Vector3 (0, 0, -10);
	}

	static GameObject Make (string pstrName, Transform pParent)
	{
		GameObject oMade = new GameObject (pstrName);
		// A null parent leaves the object at the root of the scene.
		oMade.transform.parent = pParent;
		return oMade;
	}

	static Texture2D Tex (string pstrName)
	{
		// A blank 1 by 1 texture, named for what it stands for.
		return new Texture2D (1, 1) { name = pstrName };
	}
}

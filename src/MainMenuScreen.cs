using UnityEngine;

/// <summary>
/// Main menu: Continue, New Game, sound toggle, leaderboard, ad removal and settings. The visible
/// buttons depend on the build type.
/// </summary>
public class MainMenuScreen : GUIItemsManager {
	
	public GUIItemButton _RemoveAds;
	public GUIItemButton _Leaderboard;
	
	
	GameManager mGameManager;
	GUIToggleButton mscrSoundToggleButton;	

	public Texture2D 	_tContinueDisableButton;							// continue disable texture in asset
	
	GUIText		mgtHighScore;
	GameObject	mObjContinueButton;
	GameObject	mObjAdsRemoveButton;
	GameObject	moSoundButton;
	bool		mbIsContinueButtonDisable;
	/// <summary>
	/// Seconds to wait before building the game screen, taken from the background's exit animation.
	/// </summary>
	float 		mfExitTime;
	//Settings///
	
	public 	GameObject	_settings;
	public GameObject SettingsBtn;
	
	
	
	bool		mbIsButtonClicked;		 
	
	
	//added
	void Awake()
	{
		ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Activate;
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_Banner_Top_Ads, string.Empty);
	}
	
	void Start () 
	{
		Init();
		
		//added
		if(PlayerPrefs.GetInt("GameFirstTimeMainMenu")==0)
		{
		// Sent only once per install. The PlayerPrefs flag stops it from repeating on later
		// visits.
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.GoogleAnalyticsEvent,"Session_FirstMainMenu_Success");
		PlayerPrefs.SetInt("GameFirstTimeMainMenu",1);
		}
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.GoogleAnalyticsEvent,"Session_MainMenu_Success");
		
		mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();								//  RETRIVE REFERENCE TO SCRIPT FOR EASIER AND QUICK ACCESS

		MenuItemExitAnim miItemExitTemp = transform.Find("BackGroundImage").gameObject.GetComponent<MenuItemExitAnim>();

		// The game screen loads 0.27s before the exit animation ends. For example, a delay of 0.5
		// and a duration of 1.0 give 1.23s.
		mfExitTime =  miItemExitTemp._InitialStartDelay + miItemExitTemp._Duration - 0.27f;

		mObjAdsRemoveButton = transform.Find("RemoveAdsButton").gameObject;
		
		mObjContinueButton = transform.Find("ContinueButton").gameObject;
		
		mgtHighScore = transform.Find("HighScoreText").guiText;
		
		moSoundButton = transform.Find("SoundToggleButton").gameObject;
		mscrSoundToggleButton = moSoundButton.GetComponent<GUIToggleButton>();
		
		// Applied 0.2s later rather than immediately in Start.
		Invoke("CustomBuild",0.2f);
		UpdateHighScoreText(); 		// Updates Highest Score To Text Asset
		SetSoundButtonStatus();
		
		// Without a saved state, Continue is greyed out, and clicks on it only clear the
		// complete-popup flag.
		if(!DataHandler.GetStateSavedStatus())   // NO SAVED GAME STATE: DISABLE CONTINUE BUTTON IN MENU
		{
			DisableContinueButton();
		}
		
		
		mGameManager.HideBannerAds();
		mGameManager.ShowTopBannerAds();
	}

	//Customizing the behaviour of script based on Branding

	void CustomBuild()
	{
		switch(ExternalInterfaceHandler.Instance.BuildType)
		{
		case eEXTERNAL_Build_Type.Free:
			mObjAdsRemoveButton.SetActive(false);
			_Leaderboard.gameObject.SetActive(true);
			SettingsBtn.SetActive(false);
			break;
		case eEXTERNAL_Build_Type.Premium:
			_RemoveAds.gameObject.SetActive(false);
			SettingsBtn.SetActive(false);
			break;
		case eEXTERNAL_Build_Type.Custom:
			_RemoveAds.gameObject.SetActive(false);
			_Leaderboard.gameObject.SetActive(false);
			SettingsBtn.SetActive(false);
			break;
		case eEXTERNAL_Build_Type.FreeWithAlphonso:
			moSoundButton.SetActive(false);
			_RemoveAds.gameObject.SetActive(false);
			_Leaderboard.gameObject.SetActive(true);
			break;
		}
	}
	
	void Update()
	{
		// Escape quits the app unless the settings popup is open; in that case the popup handles
		// Escape itself.
		if (Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("Settings(Clone)")==null)
		{	 
			ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.ApplicationQuit, string.Empty);
		}
	}
	//added
	public override void OnEntryAnimationCompleted()
	{
	
		// OnLaunch is cleared only on the second and later entries, because FirstTimeAd is set to
		// 1 only after this check.
		if(PlayerPrefs.GetInt ("FirstTimeAd")==1 && PlayerPrefs.GetInt("OnLaunch")==1)
		{
			PlayerPrefs.SetInt("OnLaunch",0);
		}
		PlayerPrefs.SetInt ("FirstTimeAd", 1);
	}

	
	//=================================================================================================================================
	//                                      ON SELECTED EVENT
	//	similar to Windows UI implementation
	//=================================================================================================================================
	public override void OnSelectedEvent(GUIItem item)
	{
		if(meState == eGUI_ITEMS_MANAGER_STATE.Settled)
		{
			if(item.name == "ContinueButton")	
			{
				if(!mbIsContinueButtonDisable)
				{
					OnContinueButtonClicked();
				}
				// Cleared even when Continue is disabled.
				mGameManager._GameCompletePopup = false;
			}
			else if(item.name == "LeaderBoardButton")
			{
				OnLeaderBoardButtonClicked();
			}
			else if(item.name == "NewGameButton")
			{
				// For New Game Making Bottom Ad Visible
				ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_Banner_Bottom_Ads, string.Empty);
				OnNewGameButtonClicked();
				mGameManager._GameCompletePopup = false;
			}
			else if(item.name == "RemoveAdsButton")
			{
				OnRemoveAdsButtonClicked();
			}
			else if(item.name == "SoundOn")
			{
				// The sound button's object name is set to the sound state, so the item name
				// arrives as SoundOn or SoundOff.
				SoundButtonClicked(item.name);
			}
			else if(item.name == "SoundOff")
			{
				SoundButtonClicked(item.name);
			}
			
			else if(item.name == "SettingsBtn")
			{
				if(DataHandler.GetSoundStatus())
				{
					mGameManager.PlayClickSound();
				}
				
				// Menu input stays disabled while the settings popup is open.
				Instantiate(_settings);
				_screenManager.DisableInput();
			}
			
			
		}
		
	}

	//=================================================================================================================================
	//                                          On Continue Button Clicked
	// called from GUIItemManager OnClicked() method for Continue Button...
	// called only if Game State is Saved State.......
	//=================================================================================================================================
	//	Set the Level Status for when to load the Saved State or Explicit Level state....

	private void OnContinueButtonClicked()
	{
	
		// Scheduled before the menu closes, so the game screen is built as the exit animation
		// finishes.
		Invoke("OnContinueButton",mfExitTime);
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		_screenManager.closeScreenManager();
		   
	}
	
	private void OnContinueButton()
	{
		mGameManager.InstantiateGamePlayScreenManager();									// Instantaies Game Screen
		// Status 0 means a saved mid-level state exists. Any other value means continuing from the
		// stored next level.
		if(PlayerPrefs.GetInt("LevelStatus") == 0)			
		{
			mGameManager.LoadSavedLevelState();										// loads the Saved State...
			Debug.Log("OnContinueButton clicked...");
		}
		else
		{
			// The cast keeps only the low byte, so a stored 256 would load level 0.
			mGameManager.LoadLevel ((byte) PlayerPrefs.GetInt("NextLevel"));										// loads the next level...
			Debug.Log("OnContinueButton clicked...");
		}
	}
	
	//=================================================================================================================================
	//                                  On Leader Board Button Clicked
	//=================================================================================================================================
	private void OnLeaderBoardButtonClicked()
	{
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_Score, string.Empty);
		Debug.Log("LeaderBoardButtonClicked");
	}
	//=================================================================================================================================
	//                                  New Game Button Clicked
	// called from GUIItemManager OnClicked() method for New Game Button...
	//=================================================================================================================================
	private void OnNewGameButtonClicked()
	{
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}

		Invoke("OnNewGameButton",mfExitTime);
		_screenManager.closeScreenManager();
	}
	
	private void OnNewGameButton()
	{
		mGameManager.InstantiateGamePlayScreenManager();						// Instantaies Game Screen
		mGameManager.LoadLevel(1);
		
	}
	private void OnRemoveAdsButtonClicked()
	{
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}

		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.InAppNonConsumable, "1", Receiver);
		
	}	
	
	
	private void SoundButtonClicked(string pstrName)
	{
		
		if(pstrName == "SoundOn")
		{
			DataHandler.SetSoundStatus(true);
			mGameManager.ResumeMenuSound();
		}
		else
		{
			DataHandler.SetSoundStatus(false);
			mGameManager.PauseMenuSound();
		}

		// The click sound plays only when the new setting leaves sound on.
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}

	}
	
	//=================================================================================================================================
	//                                      Receiver
	//	received the acknowledgement from ExternalInterfaceHandler as response of our any request(s)
	//=================================================================================================================================
	void Receiver(eEXTERNAL_REQ_TYPE reqType, string requestedId, string receivedStatus)
	{
		if(receivedStatus == "false")
		{
			// whether request is failed (or)
			// response is failed (or)
			// quit or any reason....
		}
		
		// send request id to receiver...
		else if(receivedStatus == "true")
		{
			switch(reqType)
			{
			
			case eEXTERNAL_REQ_TYPE.InAppConsumable:
				switch(requestedId)
				{
					default:
					break;
				}
			break;
			
			case eEXTERNAL_REQ_TYPE.InAppNonConsumable:
				switch(requestedId)
				{
				
				case "1":
					// The purchase is saved before the button is hidden, so a restart also keeps
					// ads removed.
					DataHandler.SetIsAdsRemoved(true);
					DisableAdsButton();
					break;
				
				}
			break;
			}
		}
	
	}
	//=================================================================================================================================
	//                                          Disable Continue Button
	//  currently changes the continue texture alone say, done in future updation.....
	//=================================================================================================================================
	private void DisableContinueButton()
	{
		mbIsContinueButtonDisable = true;
		// Every state texture is replaced so that the button looks disabled on hover and press
		// too.
		mObjContinueButton.guiTexture.texture = _tContinueDisableButton;
		mObjContinueButton.GetComponent<GUIItemButton>()._texDisabledState = _tContinueDisableButton;
		mObjContinueButton.GetComponent<GUIItemButton>()._texHoverState = _tContinueDisableButton;
		mObjContinueButton.GetComponent<GUIItemButton>()._texNormalState = _tContinueDisableButton;
		mObjContinueButton.GetComponent<GUIItemButton>()._texSelectedState = _tContinueDisableButton;
	}
	
	//=================================================================================================================================
	//                                      Disable Ads Button
	// called from the mGameManager Script return from Inapp Remove Ads receiver function........
	//=================================================================================================================================
	//called when application buy is success and Remove Ads Button is activated
	//to change the camera size as ads removed
	private void DisableAdsButton()
	{
		// The camera is resized first because the ad space is no longer reserved.
		mGameManager.AdjustCameraSizeAndPosition();		
		mObjAdsRemoveButton.SetActive(false);
	}
	
	//=================================================================================================================================
	//                                      Update High Score
	// updates the Highest achieved Score in the MainMenuScreen
	//=================================================================================================================================
	private void UpdateHighScoreText()
	{
		mgtHighScore.text = string.Empty + DataHandler.GetLevelBestScore();
	}
	
	//=================================================================================================================================
	//                                      Set Sound Button Status
	//	initially sets the Sound Texture whether sound is enabled or disabled.....
	//=================================================================================================================================
	private void SetSoundButtonStatus()
	{
		if(DataHandler.GetSoundStatus())
		{
			// FreeWithAlphonso keeps its texture because it hides this button. The name is still
			// set so that clicks map correctly.
			if(ExternalInterfaceHandler.Instance.BuildType!=eEXTERNAL_Build_Type.FreeWithAlphonso)
			moSoundButton.GetComponent<GUITexture>().texture = mscrSoundToggleButton._TextureForState[0];
			moSoundButton.name = "SoundOn";
		}
		else
		{
			if(ExternalInterfaceHandler.Instance.BuildType!=eEXTERNAL_Build_Type.FreeWithAlphonso)
			moSoundButton.GetComponent<GUITexture>().texture = mscrSoundToggleButton._TextureForState[1];
			moSoundButton.name = "SoundOff";
		}
	}
}

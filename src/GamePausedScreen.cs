using UnityEngine;

/// <summary>
/// Pause popup: shows the current level stats and offers Resume, Retry or Home. Going Home saves
/// the level state for Continue.
/// </summary>
public class GamePausedScreen : GUIItemsManager 
{
	
	GameManager mGameManager;
	TileManager mTileManager;
	GUIText mgtLevelNumber;
	GUIText mgtBestScore;
	GUIText mgtScore;
 	GUIText mgtTargetScore; 
	/// <summary>
	/// Holds the name of the last button handled. Escape records "PlayButton" here.
	/// </summary>
	string ButtonEventName=string.Empty;
	/// <summary>
	/// Set once a button has acted, so a later click or Escape during the exit animation cannot act
	/// a second time.
	/// </summary>
	bool mbIsButtonClicked;
	


	
	//added
	void Awake()
	{
		ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Activate;
	}
	
	void Start () 
	{
		Init();
		mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();								//  RETRIVE REFERENCE TO SCRIPT FOR EASIER AND QUICK ACCESS
		mTileManager = GameObject.Find("TileManager").GetComponent<TileManager>();	
		mgtLevelNumber = transform.Find("LevelText").GetComponent<GUIText>();
		mgtBestScore = transform.Find("BestText").GetComponent<GUIText>();
		mgtScore = transform.Find("ScoreText").GetComponent<GUIText>();
		mgtTargetScore = transform.Find("TargetText").GetComponent<GUIText>();
		
		UpdateText();
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && meState == eGUI_ITEMS_MANAGER_STATE.Settled&&!mbIsButtonClicked)
		{	
			ButtonEventName="PlayButton";
			OnPlayButtonClicked();
		}
		
	}
	
	//=================================================================================================================================
	//                                      ON SELECTED EVENT
	//	similar to Windows UI implementation
	//=================================================================================================================================
	public override void OnSelectedEvent(GUIItem item)
	{			
		
		// Unlike Escape, clicks are handled without checking the Settled state.
		if(mbIsButtonClicked)
		{
			return;
		}
		ButtonEventName= item.name;
		if(item.name == "HomeButton")	
		{
			OnHomeButtonClicked();
		}
		else if(item.name == "PlayButton")	
		{
			OnPlayButtonClicked();
		}
		else if(item.name == "RetryButton")
		{
			OnRetryButtonClicked();
			
		}
		
	}

	//=================================================================================================================================
	//                                      OnHomeButtonClicked
	//	purpose of refresh is to load from saved State NOT from Other Explicit Level number...
	//=================================================================================================================================
	private void OnHomeButtonClicked()
	{
		// Status 0 tells the main menu's Continue to load the saved state rather than the
		// "NextLevel" entry.
		PlayerPrefs.SetInt("LevelStatus",0);
		// Saving must run before the level objects are destroyed, or there is nothing left to
		// capture.
		mGameManager.SaveCurrentLevelState(); 										// Also sets the LevelStatus as Saved State......
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		mGameManager.DestroyAllLevelObjects();										// Destroying Every Clones created in Game Level So It Becomes Empty
		mTileManager.DisableTiles();													// Passes Data As False To The TileManager.....
		mbIsButtonClicked = true;
		mGameManager.CloseGamePlayScreenManager();									// Destroys Current Game Screen Manager......
		 _screenManager.LoadScreen("MainMenuScreen");					
	
	}




	private void OnPlayButtonClicked()
	{
		print("PlayButtonClicked");
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		mGameManager.EnableGamePlayScreenInput();
		mbIsButtonClicked = true;
		_screenManager.closeScreenManager(); 										// Inherited Method
	}
	
	//=================================================================================================================================
	//                                          On Retry Button Clicked
	// called from GUIItemManager OnClicked() method for Retry Button...
	//=================================================================================================================================
	private void OnRetryButtonClicked()
	{
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		// Unlike the game-over Retry, this reloads the current level.
		mGameManager.LoadLevel(mGameManager.miCurrentLevel);
		mGameManager.UpdateScore();
		mGameManager.EnableGamePlayScreenInput();
		mbIsButtonClicked = true;
		_screenManager.closeScreenManager(); 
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
				case "1":
					break;
				
				default:
					break;
				}
			break;
			
			case eEXTERNAL_REQ_TYPE.InAppNonConsumable:
				switch(requestedId)
				{
				
				case "1":
					break;
				
				}
			break;
			}
		}
	
	}
	
	//=================================================================================================================================
	//                                      Update Text
	//=================================================================================================================================
	private void UpdateText()
	{
		mgtLevelNumber.text = string.Empty + mGameManager.CurrentLevel;
		mgtBestScore.text = string.Empty + DataHandler.GetLevelBestScore();
		mgtScore.text = string.Empty + mGameManager.LevelScore;
		mgtTargetScore.text = string.Empty + mGameManager.TargetScore;
	}
	
	/// <summary>
	/// Saves the level when the app goes to the background, so Continue can resume it if the
	/// process is killed.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
	    if(pauseStatus)
		{
        	mGameManager.SaveCurrentLevelState();
			Debug.Log("Game is paused in background");
		}
	}
	
	public override void OnExitAnimationCompleted(){
			if(ButtonEventName != "PlayButton"){
			}
		
	}
	public override void OnEntryAnimationCompleted(){
		// The ad request is sent only after the popup has finished animating in.
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_FullScreen_Ads, "2");
	}
	
	
	
}

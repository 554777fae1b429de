/*
 * Shows the game-over popup over the play screen. Start caches the GameManager and the four
 * labels, marks the game as over, and fills the labels once through UpdateText. UpdateText also
 * stores a new best score and sends the level score out. The Home and Retry buttons, and Escape,
 * act only once the inherited state is Settled. Home closes the gameplay screen manager and loads
 * the main menu. Retry restarts at level 1, closes this popup and re-enables the play screen's
 * input.
 */
using UnityEngine;

public class GameOverScreen : GUIItemsManager 
{

	private GameManager mGameManager;
	private TileManager mTileManager;
	private GUIText mgtLevelNumber;
	private GUIText mgtBestScore;
	private GUIText mgtScore;
	private GUIText mgtTargetScore; 
	private bool mbEscp;
	public static bool _GameOverPopup;
	
	
 	//added
	void Awake()
	{
		// Background full-screen ads are switched on while this popup exists. The Retry path
		// switches them off again before play resumes.
		ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Activate;
	}

	//	START MUST FOR ANY GAMEOBJECT - CALLED ONCE BEFORE UPDATE
	void Start () 
	{
		Init();
		_GameOverPopup = true;
		mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();								//  RETRIVE REFERENCE TO SCRIPT FOR EASIER AND QUICK ACCESS
		// This is set before the entry animation runs. While it is true, GamePlayScreen's pause
		// handler does nothing. OnEntryAnimationCompleted clears it again.
		mGameManager._IsGameOver = true;
		mTileManager = GameObject.Find("TileManager").GetComponent<TileManager>();	
		// The children must be named exactly LevelText, BestText, ScoreText and TargetText.
		// Otherwise transform.Find returns null and the GetComponent call throws.
		mgtLevelNumber = transform.Find("LevelText").GetComponent<GUIText>();
		mgtBestScore = transform.Find("BestText").GetComponent<GUIText>();
		mgtScore = transform.Find("ScoreText").GetComponent<GUIText>();
		mgtTargetScore = transform.Find("TargetText").GetComponent<GUIText>();
		// update level completion texts with required values
		UpdateText();
	}
	
	void Update()
	{
		// Escape behaves like the Home button, but only when the state is Settled, so presses
		// during the entry or exit animations are ignored.
		if (Input.GetKeyDown(KeyCode.Escape) && meState == eGUI_ITEMS_MANAGER_STATE.Settled)
		{	
			OnHomeButtonClicked();	
			Debug.Log("home jordan");
		}
	}
	
	//=================================================================================================================================
	//                                      ON SELECTED EVENT
	//	similar to Windows UI implementation
	//=================================================================================================================================
	public override void OnSelectedEvent(GUIItem item)
	{
		if(meState == eGUI_ITEMS_MANAGER_STATE.Settled)
		{
			if(item.name == "HomeButton")	
			{
				OnHomeButtonClicked();
			}
			else if(item.name == "RetryButton")
			{
				OnRetryButtonClicked();
					ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Deactivate;
				
			}
		}
	}
	
	public override void OnEntryAnimationCompleted()
	{
		mGameManager._IsGameOver = false;
		// This requests a full-screen ad with id "3"; the pause popup uses "2" for the same
		// request.
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_FullScreen_Ads, "3");
		// While _IsGameRunning is false, GamePlayScreen's quit and pause handlers skip recording
		// the level's score and completion.
		GameManager._IsGameRunning = false;
	}

	public override void OnExitAnimationCompleted()
	{
	   

	}

	//=================================================================================================================================
	//								OnHomeButtonClicked
	// Invoked when Home Button is clicked...
	//=================================================================================================================================
	private void OnHomeButtonClicked()
	{
		print("HomeButtonClicked");
	  	if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		// The gameplay screen manager is closed first, then the main menu is loaded through this
		// popup's own screen manager.
		mGameManager.CloseGamePlayScreenManager();									// Destroys Current Game Screen Manager
		_screenManager.LoadScreen("MainMenuScreen");
	}
	//=================================================================================================================================
	//                                          On Retry Button Clicked
	// called from GUIItemManager OnClicked() method for Retry Button...
	//=================================================================================================================================
	private void OnRetryButtonClicked()
	{
		print("RetryButtonClicked");
		if(DataHandler.GetSoundStatus())
		{
			mGameManager.PlayClickSound();
		}
		// Retry always restarts from level 1, whatever level was reached. UpdateScore then
		// refreshes the displayed score.
		mGameManager.LoadLevel(1);
		mGameManager.UpdateScore();
		_screenManager.closeScreenManager();
        // This needs an active object named GamePlayScreen. Its input is re-enabled here because
        // it disabled its own input when the pause popup was opened.
        GameObject.Find("GamePlayScreen").GetComponent<GamePlayScreen>()._screenManager.EnableInput();
	}
	
	//=================================================================================================================================
	//                                      Receiver
	//	received the acknowledgement from ExternalInterfaceHandler as response of our any request(s)
	//=================================================================================================================================
	void Receiver(eEXTERNAL_REQ_TYPE reqType, string requestedId, string receivedStatus)
	{
		// This callback receives the Send_Score result. The status is compared as the strings
		// "true" and "false", so any other value falls through. Every branch shown here takes no
		// action.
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
	// sets the score, blocks text in the game over screen
	//=================================================================================================================================
	private void UpdateText()
	{
		mgtLevelNumber.text = string.Empty + mGameManager.CurrentLevel;
		// Example: with a stored best of 120 and a score of 150, the label shows 150 and 150 is
		// saved as the new best. With a best of 200, the label shows 200 and nothing is saved.
		if( DataHandler.GetLevelBestScore() >= mGameManager.LevelScore)
		{
			mgtBestScore.text = string.Empty + DataHandler.GetLevelBestScore();
		}
		else if( DataHandler.GetLevelBestScore() < mGameManager.LevelScore)
		{
			mgtBestScore.text = string.Empty + mGameManager.LevelScore;
			DataHandler.SetLevelBestScore((int)mGameManager.LevelScore);
		}
		// Send Score to Ext Handler
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Send_Score, string.Empty + (int)mGameManager.LevelScore, Receiver);
		
		mgtScore.text = string.Empty + mGameManager.LevelScore;
		mgtTargetScore.text = string.Empty + mGameManager.TargetScore;
	}
}

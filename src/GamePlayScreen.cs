/*
 * Runs the in-play HUD. Start caches the GameManager, the label references and the block-text
 * object, and sets the LevelStatus preference to 0. Escape or the PauseButton opens the pause
 * popup through GameManager and then disables this screen's input. The same step sets
 * mbIsButtonClicked, so further presses are ignored until the IsButtonClicked setter clears it.
 * Other scripts call UpdateText, UpdateScore and the block-text methods to refresh the HUD. When
 * the app is quit or sent to the background, the level state is saved, and the result is recorded
 * if the level is complete.
 */
using UnityEngine;

public class GamePlayScreen : GUIItemsManager {
	
	
	GameManager mGameManager;
	GameObject moBlockText;
	GUIText mgtLevelNumber;
	GUIText mgtBestScore;
	GUIText mgtScore;
	GUIText mgtTargetScore;
	GUIText mgtBlockText;
	
	
	/// <summary>
	/// This latch blocks repeated pause requests. Only this screen sets it to true, and only the
	/// setter below can clear it.
	/// </summary>
	bool mbIsButtonClicked = false;
	
	
	/// <summary>
	/// The property is write-only, so other scripts can reset the latch but cannot read it.
	/// </summary>
	public bool IsButtonClicked{
		set{
			mbIsButtonClicked = value;	
		}
		
	}
	
	
	//added
	void Awake()
	{
		// Background full-screen ads are switched off during play.
		ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Deactivate;
	}
	
	void Start () 
	{
		Init();
		mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		moBlockText = transform.Find("BlocksText").gameObject;
		mgtLevelNumber = transform.Find("LevelText").GetComponent<GUIText>();
		mgtBestScore = transform.Find("BestText").GetComponent<GUIText>();
		mgtScore = transform.Find("ScoreText").GetComponent<GUIText>();
		mgtTargetScore = transform.Find("TargetText").GetComponent<GUIText>();
		mgtBlockText = transform.Find("BlocksText").GetComponent<GUIText>();
		// MainMenuScreen's Continue button reads LevelStatus. A value of 0 makes it load the saved
		// state instead of the NextLevel preference.
		PlayerPrefs.SetInt("LevelStatus",0); 
	}
	
	void OnEnable()
	{
	}
	
	void Update()
	{
		
		// Escape is ignored while the game-complete popup is showing. Otherwise it opens the pause
		// popup only if the latch is clear and no active object named GameOverScreen exists.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			/// added
			if(mGameManager._GameCompletePopup){
				return ;
			}
			if(!mbIsButtonClicked && GameObject.Find("GameOverScreen") == null)
			{
				Debug.Log("Pause Esc");
				OnPauseButtonClicked();	
			}
			
		}
		
	}
	
	//=================================================================================================================================
	//                                      ON SELECTED EVENT
	//	similar to Windows UI implementation
	//=================================================================================================================================
	public override void OnSelectedEvent(GUIItem item)
	{			
		// The click path also requires the Settled state; the Escape path does not check it.
		if(meState == eGUI_ITEMS_MANAGER_STATE.Settled && item.name == "PauseButton" && !mbIsButtonClicked )		
		{
			OnPauseButtonClicked();
		}
		
	}

	//=================================================================================================================================
    // called at the end of GUIItems Manager Exit Animation...
	//=================================================================================================================================
	public override void OnExitAnimationCompleted()
	{
	}

	//=================================================================================================================================
	//                                      OnPauseButtonClicked
	//invokes the pause screen onClicked().....
	//=================================================================================================================================
	private void OnPauseButtonClicked()
	{
		// While _IsGameOver is true, nothing happens: no sound plays, no popup opens and the latch
		// stays clear. GameOverScreen sets this flag in Start and clears it after its entry
		// animation.
		if(!mGameManager._IsGameOver)
		{
			if(DataHandler.GetSoundStatus())
			{
				mGameManager.PlayClickSound();
			}
			mGameManager.InstantiatePausePopUp();
			mbIsButtonClicked = true;
			// Input stays disabled until another screen re-enables it, either the pause popup
			// through GameManager or GameOverScreen's Retry.
			_screenManager.DisableInput();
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
				case "1":
					break;
				
				default:
					break;
				}
			break;
			
			case eEXTERNAL_REQ_TYPE.InAppNonConsumable:
				switch(requestedId)
				{
				
				case 
					"1":
					break;
				
				}
			break;
			}
		}
	
	}
	
	//	UPDATE TEXT AT TOP
	public void UpdateText()
	{
		// Each reference is looked up if it is missing, so this method works even if it runs
		// before Start. Unity's bool conversion also treats a destroyed object as missing.
		if(!mgtLevelNumber)
		{
			mgtLevelNumber = transform.Find("LevelText").GetComponent<GUIText>();			
		}
		if(!mgtBestScore)
		{
			mgtBestScore = transform.Find("BestText").GetComponent<GUIText>();			
		}
		if(!mgtScore)
		{
			mgtScore = transform.Find("ScoreText").GetComponent<GUIText>();			
		}
		if(!mgtTargetScore)
		{
			mgtTargetScore = transform.Find("TargetText").GetComponent<GUIText>();			
		}
		if(!mGameManager)
		{
			mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();			
		}
		mgtLevelNumber.text = string.Empty + mGameManager.CurrentLevel;
		mgtBestScore.text = string.Empty + DataHandler.GetLevelBestScore();
		mgtScore.text = string.Empty + mGameManager.LevelScore;
		mgtTargetScore.text = string.Empty + mGameManager.TargetScore;
	}
	
	public void UpdateScore()
	{
		// If the score label has not been cached yet, nothing is updated.
		if(mgtScore)
		{
			mgtScore.text = string.Empty + mGameManager.LevelScore;	
		}
	}
	
	public void ShowBlockTextScore(int piBlocks)
	{
		
		moBlockText.SetActive(true);
		// Example: 4 blocks gives 4 × 4 × 5 = 80, so the text reads "4 blocks 80 points". The
		// points grow with the square of the block count.
		mgtBlockText.text = piBlocks + " blocks " + piBlocks * piBlocks * 5 + " points"; 
	}
	
	public void HideBlockTextScore()
	{
		moBlockText.SetActive(false);
	}
	
	private void OnApplicationQuit()
	{
	
	    // The state is saved first. Score and completion are recorded only for a level that has
	    // been won and whose result is still being shown; the best only when the score beats it.
	    mGameManager.SaveCurrentLevelState();     
		if(GameManager._IsGameRunning && mGameManager.IsLevelComplete)
		{
	        DataHandler.SetLevelAchievedScore(mGameManager.miCurrentLevel,(int)mGameManager.LevelScore);
	        DataHandler.SetLevelCompleted(mGameManager.miCurrentLevel);
	       
	        // The comparison is strict, so a score equal to the stored best is not written again.
	        if(mGameManager.LevelScore > DataHandler.GetLevelBestScore())
	        {
	        	DataHandler.SetLevelBestScore((int)mGameManager.LevelScore);
	        }
		}
        Debug.Log("On Quit Data Save");
        
		
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
	    // This mirrors the quit handler when the app goes to the background. Resuming (a false
	    // argument) does nothing.
	    if(pauseStatus)
		{
	        mGameManager.SaveCurrentLevelState();
			
			if(GameManager._IsGameRunning && mGameManager.IsLevelComplete)
			{
		        DataHandler.SetLevelAchievedScore(mGameManager.miCurrentLevel,(int)mGameManager.LevelScore);
		        DataHandler.SetLevelCompleted(mGameManager.miCurrentLevel);
		       
		        if(mGameManager.LevelScore > DataHandler.GetLevelBestScore())
		        {
		        	DataHandler.SetLevelBestScore((int)mGameManager.LevelScore);
		        }
			}
	        
		
			
			Debug.Log("Game is paused in background");
		}
	}
}

/*
 * Shows the end-of-level screen: Start fills the level, score, best and target texts from
 * GameManager, stores a new best score, reports the score externally and saves the level state.
 * Input counts only once the inherited manager state is Settled, so Escape and button taps do
 * nothing during the entry animation. Retry and Next each load a level through GameManager, close
 * this screen manager, turn background ads off, re-enable input on the GamePlayScreen and clear
 * GameManager's game-complete popup flag. Home returns to the main menu instead.
 */
using UnityEngine;

public class GameCompleteScreen : GUIItemsManager {

	GameManager mGameManager;
	TileManager mTileManager;
	GUIText mgtLevelNumber, mgtBestScore, mgtScore, mgtTargetScore;

	void Awake ()
	{
		// Background full-screen ads are switched on as soon as the screen wakes; the Retry and
		// Next paths switch them off again.
		ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Activate;
	}
	
	void Start ()
	{
		Init ();
		mGameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		mTileManager = GameObject.Find ("TileManager").GetComponent<TileManager> ();
		mgtLevelNumber = transform.Find ("LevelText").GetComponent<GUIText> ();
		mgtBestScore = transform.Find ("BestText").GetComponent<GUIText> ();
		mgtScore = transform.Find ("ScoreText").GetComponent<GUIText> ();
		mgtTargetScore = transform.Find ("TargetText").GetComponent<GUIText> ();
		// UpdateText reads mGameManager and every GUIText found above, so it must stay after these
		// lookups.
		UpdateText ();
		
		mGameManager.SaveCurrentLevelState ();
		
	}

	void Update ()
	{
		if (meState == eGUI_ITEMS_MANAGER_STATE.Settled) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				OnHomeButtonClicked ();
			}
		}
	}

	public override void OnSelectedEvent (GUIItem item)
	{
		if (meState == eGUI_ITEMS_MANAGER_STATE.Settled) {
			if (DataHandler.GetSoundStatus ()) {
				mGameManager.PlayClickSound ();
			}
			// Buttons are told apart only by GameObject name, so renaming HomeButton, RetryButton
			// or Next in the scene disables that branch.
			if (item.name == "HomeButton") {
				OnHomeButtonClicked ();
			} else if (item.name == "RetryButton") {
				OnRetryButtonClicked ();
				GameObject.Find ("GamePlayScreen").GetComponent<GamePlayScreen> ()._screenManager.EnableInput ();
				ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Deactivate;
				mGameManager._GameCompletePopup = false;
			} else if (item.name == "Next") {
				mGameManager.LoadNextLevel ();
				mGameManager.UpdateScore ();
				PlayerPrefs.SetInt("LevelStatus",1);
				_screenManager.closeScreenManager ();
				ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Deactivate;
				GameObject.Find ("GamePlayScreen").GetComponent<GamePlayScreen> ()._screenManager.EnableInput ();
				mGameManager._GameCompletePopup = false;
			}
		}
	}

	void OnApplicationQuit(){
		Debug.Log("On Quit Data Save at game completed");
		PlayerPrefs.SetInt("LevelStatus",1);
	}

	void OnHomeButtonClicked ()
	{
		print ("HomeButtonClicked");
		mGameManager.CloseGamePlayScreenManager ();
		_screenManager.LoadScreen ("MainMenuScreen");
		mGameManager._GameCompletePopup = false;
	}

	void Delay ()
	{
		mGameManager._GameCompletePopup = false;
	}
	void OnRetryButtonClicked ()
	{
		print ("RetryButtonClicked");
		mGameManager.LoadLevel (mGameManager.CurrentLevel);
		mGameManager.UpdateScore ();
		_screenManager.closeScreenManager ();
		ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Deactivate;
	}

	//RuntimeEvents
	void Receiver (eEXTERNAL_REQ_TYPE reqType, string requestedId, string receivedStatus)
	{
		// Callback for the Send_Score request made in UpdateText; a "false" status returns at
		// once, and only "true" reaches the switch.
		if (receivedStatus == "false"){
			return;
		}
		if (receivedStatus == "true") {
			
			switch (reqType) {
			case eEXTERNAL_REQ_TYPE.InAppConsumable:
				
				switch (requestedId) {
				case "1": //Nothing
					break;
					
				default:
					break;
				}
				break;
			case eEXTERNAL_REQ_TYPE.InAppNonConsumable:
				
				switch (requestedId) {
				case "1": //Nothing
					
					break;
				}
				break;
				
			}
		}
	}
	
	void UpdateText ()
	{
		mgtLevelNumber.text = string.Empty + mGameManager.CurrentLevel;
		
		// The best score is always shown; it is stored only when the level score beats it.
		if (DataHandler.GetLevelBestScore () >= mGameManager.LevelScore) {
			mgtBestScore.text = string.Empty + DataHandler.GetLevelBestScore ();
		} else if (DataHandler.GetLevelBestScore () < mGameManager.LevelScore) {
			mgtBestScore.text = string.Empty + mGameManager.LevelScore;
			// Example: with a stored best of 120 and a level score of 150, both the text and the
			// stored best become 150; with a best of 200, the branch above runs and 200 is shown
			// unchanged.
			DataHandler.SetLevelBestScore ((int)mGameManager.LevelScore);
		}
		
		// The score is sent as an integer string, so a LevelScore of 150 goes out as "150".
		ExternalInterfaceHandler.Instance.SendRequest (eEXTERNAL_REQ_TYPE.Send_Score, string.Empty + (int)mGameManager.LevelScore, Receiver);
		mgtScore.text = string.Empty + mGameManager.LevelScore;
		mgtTargetScore.text = string.Empty + mGameManager.TargetScore;
	}

	public override void OnEntryAnimationCompleted ()
	{
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_FullScreen_Ads,"3",null);
		
		ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.RateApplication,"",null);

		// The game is marked as not running only after the entry animation ends and the ad and
		// rating requests have gone out.
		GameManager._IsGameRunning = false;
	}

	
	
}

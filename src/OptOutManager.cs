/*
 * Drives a settings popup that switches microphone use on or off and toggles sound. Start wires up
 * the game manager and the sound button, and starts a repeating poll of the external mic state.
 * Clicks arrive in OnSelectedEvent and are routed by the clicked item's name. Mic changes go out
 * as requests whose callback repaints the mic buttons. Cancel or Escape destroys the popup and
 * re-enables the main menu's input.
 */
using UnityEngine;

public class OptOutManager : GUIItemsManager {
	private bool mbIsPopupSet = false;

	public GameObject _OptOutOn = null;
	public GameObject _OptOutoff = null;

	private GameManager mGameManager = null;

	private GameObject moSoundButton = null;

	private GUIToggleButton mscrSoundToggleButton = null;


	// Use this for initialization
	void Start () {
		Init ();
		
		mGameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();

		//Check Mic status
		InvokeRepeating("SetMicButtonStatus", 0f, 0.5f);
		
		moSoundButton = transform.Find ("SoundToggleButton").gameObject;
		mscrSoundToggleButton = moSoundButton.GetComponent<GUIToggleButton> ();
		
		SetSoundButtonStatus ();
	}
	
	public override void OnSelectedEvent (GUIItem item)
	{
		if (DataHandler.GetSoundStatus ()) {
			mGameManager.PlayClickSound();
		}

		if (item.name == "OptOutOn") {
			ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.MicStatus, "1",MicCallback);
		}
		else if (item.name == "OptOutOff") {
			ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.MicStatus, "0",MicCallback);
		}
		else if(item.name == "Cancel"){
			Destroy (this.gameObject);
			GameObject.Find("MainMenuScreen").GetComponent<MainMenuScreen>()._screenManager.EnableInput();
		}
		else if(item.name == "PrivacyPolicy"){
			Application.OpenURL("https://privacy.example/policy");
		}
		else if(item.name == "SoundOn"){
			SoundButtonClicked(item.name);
		}
		else if(item.name == "SoundOff"){
			SoundButtonClicked(item.name);
		}
	}

	/// <summary>
	/// The button is renamed to match the stored status, and that name sends its next click to the
	/// SoundOn or SoundOff branch of OnSelectedEvent.
	/// </summary>
	void SetSoundButtonStatus()
	{
		if (DataHandler.GetSoundStatus ()) {
			moSoundButton.GetComponent<GUITexture>().texture = mscrSoundToggleButton._TextureForState [0];
			moSoundButton.name = "SoundOn";
		} 
		else {
			moSoundButton.GetComponent<GUITexture>().texture = mscrSoundToggleButton._TextureForState [1];
			moSoundButton.name = "SoundOff";
		}	
	}
	
	void SoundButtonClicked (string pstrName)
	{
		if (pstrName == "SoundOn") {
			DataHandler.SetSoundStatus (true);
			mGameManager.ResumeMenuSound();
		}else {
			DataHandler.SetSoundStatus (false);
			mGameManager.PauseMenuSound();
		}

		// This check runs after the write, so the click is heard only when the new status is on.
		if (DataHandler.GetSoundStatus ()) {
			mGameManager.PlayClickSound();
		}
	}


	void Update()
	{
		if(Input.GetKey(KeyCode.Escape)){
			Destroy(this.gameObject);
			GameObject.Find("MainMenuScreen").GetComponent<MainMenuScreen>()._screenManager.EnableInput();
		}
	}
	
	void MicCallback(eEXTERNAL_REQ_TYPE requestType, string requestedID, string result)
	{
		SetMicButtonStatus ();
	}

	void SetMicButtonStatus()
	{
		bool micStatus= ExternalInterfaceHandler.Instance.IsMicOn;
		
		Debug.Log(micStatus);
		
		// _OptOutoff is shown while the mic is on and _OptOutOn while it is off, so only the
		// opposite choice is offered.
		if(micStatus)
		{
			_OptOutoff.gameObject.SetActive(true);
			_OptOutOn.gameObject.SetActive(false);
		}
		else
		{
			_OptOutoff.gameObject.SetActive(false);
			_OptOutOn.gameObject.SetActive(true);
		}
	}
}

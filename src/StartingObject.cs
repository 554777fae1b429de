using UnityEngine;

/// <summary>
/// Splash screen. It shows _tSplash for 3 seconds, then sets up the external services and opens
/// "Scene".
/// </summary>
public class StartingObject : MonoBehaviour
{
    public Texture2D _tSplash;

    void Awake()
    {

        // Banner and background full-screen ads stay off while the splash shows. LoadGameScene
        // turns background ads back on.
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Hide_Banner_Ads, string.Empty, null);

        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.InitExternalSDK, string.Empty, null);

        ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Deactivate;
    }

    // Use this for initialization
    void Start()
    {
        Invoke("LoadGameScene", 3);
    }
    void LoadGameScene()
    {
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Initialize, string.Empty, null);
        // GetInt returns 0 for a missing key, so the first-launch event is sent once per install.
        if (PlayerPrefs.GetInt("GameFirstTimeLoading") == 0)
        {
            ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.GoogleAnalyticsEvent, "Session_FirstGameLaunch_Success", null);
            PlayerPrefs.SetInt("GameFirstTimeLoading", 1);
        }
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.GoogleAnalyticsEvent, "Session_GameLaunch_Success", null);
        PlayerPrefs.SetInt("OnLaunch", 1);

        ExternalInterfaceHandler.Instance.ExternalBackGroundAds = eEXTERNAL_BackGround_FullAds.Activate;


        // The scene loads right after this request without waiting for sign-in. The callback loads
        // "Scene" only while the splash is still there, so a late answer leaves the game as it is.
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.SignIn, string.Empty, GoogleSignIn);
        Application.LoadLevel("Scene");
    }
    void GoogleSignIn(eEXTERNAL_REQ_TYPE reqType, string requestedId, string receivedStatus)
    {
        if (this)
        {
            Application.LoadLevel("Scene");
        }
        
    }
    void OnGUI()
    {
        // OnGUI runs every GUI event, so the splash is redrawn across the whole screen until the
        // scene changes.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _tSplash);

    }
}

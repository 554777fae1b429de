/*
 * Runs a colour-block puzzle game from one scene-wide component. On Start it resets stored
 * progress on first launch, fits the camera and background to the screen's aspect, finds
 * TileManager and LevelManager by name, then either opens the level editor or shows the main menu.
 * During play, Update passes taps to TileManager while IsGamePlayActive is true; other components
 * report points through AddScore, and DeclareResult decides the level by comparing LevelScore with
 * TargetScore. A win removes the remaining pieces one by one with effects, then records progress
 * in DataHandler; a loss wipes stored progress and shows the game-over popup and screen. Each
 * screen flow is a spawned ScreenManager prefab whose defaultScreen is set straight after
 * Instantiate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake so other scripts can reach this component without searching the scene.
    /// </summary>
    public static GameManager Instance = null;

    public PlayAudio _scrPlayAudio;

    /// <summary>
    /// Found by name in Start; ResetValues, LoadLevel and DestroyAllLevelObjects all use it, so
    /// none of them can run before Start.
    /// </summary>
    private TileManager mTileManager;
    private LevelManager mLevelManager;
    /// <summary>
    /// Null until FindGamePlayScreenReference runs, which is why UpdateScore, HideBlockScoreText
    /// and LoadLevel test it before use.
    /// </summary>
    private GamePlayScreen mscrGamePlayScreen;

    public GameObject _oBackGround;
    /// <summary>
    /// Indexed 0 to 5 as Blue, Green, Red, Yellow, Purple and PowerUp, matching the editor's
    /// switch; spawned copies take the prefab's name, and the edit-mode switches match on that
    /// name.
    /// </summary>
    public GameObject[] _oObjects;
    /// <summary>
    /// Editor palette items; each needs a child named "Highlight", and their order must match
    /// _oObjects because miSelectedIndex indexes both arrays.
    /// </summary>
    public GameObject[] _oTempObjects;
    public GameObject _oScreenManager;
    public GameObject _oGamePlayScreenManager;
    private GameObject moGamePlayScreenManager;
    /// <summary>
    /// Colour effects spawned during play by InstantiateObjectDestroyEffect; the _oDestroy set
    /// below is used only in the level-complete sweep and also covers PowerUp.
    /// </summary>
    public GameObject _oEffectBlue;
    public GameObject _oEffectGreen;
    public GameObject _oEffectRed;
    public GameObject _oEffectYellow;
    public GameObject _oEffectPurple;

    public GameObject _oDestroyBlue;
    public GameObject _oDestroyGreen;
    public GameObject _oDestroyRed;
    public GameObject _oDestroyYellow;
    public GameObject _oDestroyPurple;
    public GameObject _oDestroyPowerUp;
    public GameObject _oEffectCracker;
    public GameObject _oGameOverPopUp;
    public GameObject _oLevelCompleteUp;
    public GameObject _oScore;
    /// <summary>
    /// Indexed directly by InstantiatePraisePopup's argument, so callers must pass an index inside
    /// the array.
    /// </summary>
    public GameObject[] _oarrPopup;

    public bool _IsGameOver = false;
    /// <summary>
    /// Set on a win in DeclareResult; nothing in this class sets it back to false.
    /// </summary>
    public bool _GameCompletePopup = false;

    /// <summary>
    /// Piece being dragged by the touch editor; null when nothing is held.
    /// </summary>
    private GameObject moSelectedObject;

    /// <summary>
    /// When true, Update sends input to the editor and OnGUI draws the file buttons; only Start
    /// sets it, from _bIsLevelEditor.
    /// </summary>
    private bool mbEditMode;

    public bool _bIsLevelEditor;

    private bool mbIsGamePlayActive;
    private bool mbIsLevelComplete;
    private bool mbIsGameOver;

    /// <summary>
    /// Keeps the level-cleared popup to one showing per level while the score keeps rising;
    /// ResetValues clears it.
    /// </summary>
    private bool mbLevelClearedPopUpDisplayed;

    public byte _iNumberOfLevels;
    /// <summary>
    /// One-based level number as requested; above 25, the layout actually loaded is picked at
    /// random (see LoadLevel).
    /// </summary>
    public byte miCurrentLevel;

    /// <summary>
    /// -1 means no palette item is chosen, so mouse clicks on empty space place nothing until a
    /// palette click sets 0 to 5.
    /// </summary>
    private int miSelectedIndex;
    /// <summary>
    /// Counter that gives each spawned piece a distinct ObjectID; ResetValues zeroes it, so IDs
    /// start at 1 in every level.
    /// </summary>
    private int miObjectID;

    /// <summary>
    /// ResetValues zeroes it, and within this class only LoadLevel sets it, and only for levels
    /// above 25.
    /// </summary>
    private uint miTargetScore;
    public uint miLevelScore;
    public float _fFullScreenAdsDelay;

    /// <summary>
    /// Offset between the touch point and the held piece's centre, kept so a dragged piece stays
    /// under the same part of the finger.
    /// </summary>
    private float mfShiftX;
    private float mfShiftY;
    /// <summary>
    /// Pause after each piece is removed in the win sweep; with N pieces the sweep lasts about N
    /// times this value.
    /// </summary>
    public float _fObjectDestroyDelayOnLevelCOmplete;
    public static int _iRateCount;
    private string mstrPlayEditButtonText;
    /// <summary>
    /// Text forms of the scores; only the property setters and UpdateString refresh them, so they
    /// follow the numbers only when those are written through the properties.
    /// </summary>
    private string mstrTargetScore;
    private string mstrLevelScore;

    /// <summary>
    /// Bottom-centre of the visible area, computed in AdjustCameraSizeAndPosition; the
    /// level-complete crackers spawn here.
    /// </summary>
    private Vector3 mv3posCrackerEffect;

    /// <summary>
    /// Camera centre; popups spawn here at z -1 so they sit in front of the board.
    /// </summary>
    private Vector2 mv2posCamera;

    public static bool _IsGameRunning;


    public bool IsGamePlayActive { get { return mbIsGamePlayActive; } set { mbIsGamePlayActive = value; } }
    public bool IsLevelComplete { get { return mbIsLevelComplete; } set { mbIsLevelComplete = value; } }
    public bool IsGameOver { get { return mbIsGameOver; } set { mbIsGameOver = value; } }
    public byte CurrentLevel { get { return miCurrentLevel; } set { miCurrentLevel = value; } }
    /// <summary>
    /// Setters also rebuild the cached string, for example TargetScore = 80000 stores "80000".
    /// </summary>
    public uint TargetScore { get { return miTargetScore; } set { miTargetScore = value; mstrTargetScore = string.Empty + miTargetScore; } }
    public uint LevelScore { get { return miLevelScore; } set { miLevelScore = value; mstrLevelScore = string.Empty + miLevelScore; } }

    /// <summary>
    /// Unity runs every Awake in the scene before any Start, so Instance is set before other
    /// components' Start methods read it.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // First launch only: ResetAllPlayerPrefs also stores the played-once flag, so this branch
        // does not run again.
        if (!DataHandler.GetGamePlayedOnceStatus())
        {
            ResetAllPlayerPrefs();
        }

        AdjustCameraSizeAndPosition();

        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = true;

        // GameObject.Find matches by exact name; if either object is missing or renamed,
        // GetComponent is called on null and Start stops here.
        mTileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
        mLevelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();

        miCurrentLevel = 1;
        miLevelScore = 0;
        miSelectedIndex = -1;
        // ResetValues uses mTileManager, so it has to run after the managers are found above.
        ResetValues();

        mstrPlayEditButtonText = "PlayMode";

        if (DataHandler.GetSoundStatus())
        {
            // audio is the AudioSource on this GameObject; background music starts only when sound
            // is enabled.
            audio.Play();
        }

        // The editor loads level 1 at once with the palette visible; play mode hides the palette
        // and opens the main menu, which also disables the tiles.
        if (_bIsLevelEditor)
        {
            mbEditMode = true;
            LoadLevel(1);
        }
        else
        {
            mbEditMode = false;
            DisableTempObject();
            InstantiateMainMenuScreenManager();
        }
    }

    /// <summary>
    /// The orthographic size is divided by the aspect so the visible width stays fixed: width = 2 ×
    /// size × aspect = 2 × 5.175 = 10.35 world units on any screen, while visible height grows on
    /// taller screens; x = 5 centres the view on world x 5.
    /// </summary>
    public void AdjustCameraSizeAndPosition()
    {
        float fAspect = Camera.main.aspect;
        float fOrthoSize = 5.175f;

        Camera.main.orthographicSize = fOrthoSize / fAspect;

        float fShift;

        // The bottom edge of the view ends up at y = size − shift − size = −shift: screens at
        // least as wide as 3:4 leave 0.9 units below the board for a banner only while ads are
        // shown, and narrower screens leave 2.8; for example 9:16 gives aspect 0.5625, size 9.2,
        // camera y 6.4 and bottom edge −2.8.
        if (fAspect >= 0.75f)
        {
            Debug.Log("IPAD RATIO");
            if (!DataHandler.GetIsAdsRemoved())
            {
                fShift = 0.9f;
            }
            else
            {
                fShift = 0f;
            }
        }
        else
        {
            fShift = 2.8f;
        }

        Camera.main.transform.position = new Vector3(5, Camera.main.orthographicSize - fShift, -10);

        Vector2 posOfCamera = Camera.main.transform.position;
        _oBackGround.transform.position = new Vector3(posOfCamera.x, posOfCamera.y, _oBackGround.transform.position.z);
        // Background height scales by size / 6.91, so at size 6.91 it keeps its authored scale and
        // at size 9.2 it grows by about 1.33.
        _oBackGround.transform.localScale = new Vector2(_oBackGround.transform.localScale.x, (Camera.main.orthographicSize * _oBackGround.transform.localScale.y) / 6.91f);
        mv2posCamera = Camera.main.transform.position;
        // Lies at the bottom edge of the view, that is y = −shift.
        mv3posCrackerEffect = new Vector3(posOfCamera.x, posOfCamera.y - Camera.main.orthographicSize, 0);
    }

    // Update is called once per frame
    void Update () 
    {
        // The editor takes priority; in play mode taps are ignored whenever IsGamePlayActive is
        // false, such as while paused or after DeclareResult.
        if (mbEditMode)
        {
            MouseHandleInEditMode();
        }
        else if (mbIsGamePlayActive)
        {
            MouseAndTouchHandleInPlayMode();
        }
	}

    void OnGUI()
    {
        // The editor's file buttons act on the level file numbered by LevelManager.Levelno.
        if (mbEditMode)
        {
            // byte.Parse throws if Levelno is not a whole number from 0 to 255, which ends this
            // OnGUI pass before any button is drawn.
            byte iLevel = byte.Parse(mLevelManager.Levelno);
            if (GUI.Button(new Rect(10, 10, 100, 40), "Save"))
            {
                // Saves every piece tagged "Object" in the scene, not only those the tile grid
                // holds.
                mLevelManager.SaveElement(iLevel, GameObject.FindGameObjectsWithTag("Object"));
            }
            if (GUI.Button(new Rect(120, 10, 100, 40), "Load"))
            {
                LoadLevel(iLevel);
            }
            if (GUI.Button(new Rect(230, 10, 100, 40), "Clean"))
            {
                mLevelManager.CleanLevel(iLevel);
            }
        }
    }

    /// <summary>
    /// Play input is re-enabled and IsObjectSettled is set so the first tap is accepted; the level
    /// number and miLevelScore are left for callers to set.
    /// </summary>
    private void ResetValues()
    {
        mbIsLevelComplete = false;
        mbIsGameOver = false;
        mTileManager.IsObjectSettled = true;
        mbLevelClearedPopUpDisplayed = false;
        mbIsGamePlayActive = true;
        miTargetScore = 0;
        miObjectID = 0;
        mfShiftX = mfShiftY = 0.0f;
    }

    private void UpdateString()
    {
        mstrTargetScore = string.Empty + miTargetScore;
    }

    /// <summary>
    /// Stores defaults for every setting and clears the score for levels 1 to _iNumberOfLevels;
    /// with zero levels the loop does nothing.
    /// </summary>
    private void ResetAllPlayerPrefs()
    {
        DataHandler.SetGamePlayedOnceStatus(true);
        DataHandler.SetSoundStatus(true);
        DataHandler.SetLevelCompleted(0);
        DataHandler.SetIsAdsRemoved(false);
        DataHandler.SetLevelBestScore(0);
        DataHandler.SetIsGameOver(false);
        DataHandler.SetStateSavedStatus(false);
        for (byte i = 0; i < _iNumberOfLevels; i++)
        {
            DataHandler.SetLevelAchievedScore((byte)(i + 1), 0);
        }
    }

    /// <summary>
    /// Touch editor: Began picks up a placed piece (freeing its tile) or clones a palette prefab,
    /// Moved or Stationary drags it at z −0.1, and Ended snaps it into a free cell or destroys it.
    /// </summary>
    private void MouseAndTouchHandleInEditMode()
    {
        if (Input.touchCount >= 1)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    Vector2 temp = Camera.main.ScreenToWorldPoint(touch.position);
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    // Both the world point and the ray come from the same screen position; 100 is
                    // the ray's length.
                    Collider2D col2d = Physics2D.GetRayIntersection(ray, 100).collider;

                    if (col2d)
                    {
                        switch (col2d.gameObject.tag)
                        {
                            case "Object":
                                switch (col2d.gameObject.name)
                                {
                                    case "Blue":
                                        moSelectedObject = col2d.gameObject;
                                        // The tile is freed when the piece is picked up, so it can
                                        // be dropped back into its own cell.
                                        mTileManager.SetTileStatus(moSelectedObject.transform.position.x,
                                                    moSelectedObject.transform.position.y, false, null);
                                        break;
                                    case "Green":
                                        moSelectedObject = col2d.gameObject;
                                        mTileManager.SetTileStatus(moSelectedObject.transform.position.x,
                                                    moSelectedObject.transform.position.y, false, null);
                                        break;
                                    case "Red":
                                        moSelectedObject = col2d.gameObject;
                                        mTileManager.SetTileStatus(moSelectedObject.transform.position.x,
                                                    moSelectedObject.transform.position.y, false, null);
                                        break;
                                    case "Yellow":
                                        moSelectedObject = col2d.gameObject;
                                        mTileManager.SetTileStatus(moSelectedObject.transform.position.x,
                                                    moSelectedObject.transform.position.y, false, null);
                                        break;
                                    case "Purple":
                                        moSelectedObject = col2d.gameObject;
                                        mTileManager.SetTileStatus(moSelectedObject.transform.position.x,
                                                    moSelectedObject.transform.position.y, false, null);
                                        break;
                                    case "PowerUp":
                                        moSelectedObject = col2d.gameObject;
                                        mTileManager.SetTileStatus(moSelectedObject.transform.position.x,
                                                    moSelectedObject.transform.position.y,
                                                    false, null);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "TempObject":
                                switch (col2d.gameObject.name)
                                {
                                    case "Blue":
                                        // A palette touch spawns a new piece at the prefab's own
                                        // position, then drags it; the name is set because Unity
                                        // appends "(Clone)" to copies, and later switches match
                                        // exact names.
                                        moSelectedObject = (GameObject)Instantiate(_oObjects[0], _oObjects[0].transform.position,
                                            Quaternion.identity);
                                        moSelectedObject.name = "Blue";
                                        break;
                                    case "Green":
                                        moSelectedObject = (GameObject)Instantiate(_oObjects[1], _oObjects[1].transform.position,
                                            Quaternion.identity);
                                        moSelectedObject.name = "Green";
                                        break;
                                    case "Red":
                                        moSelectedObject = (GameObject)Instantiate(_oObjects[2], _oObjects[2].transform.position,
                                            Quaternion.identity);
                                        moSelectedObject.name = "Red";
                                        break;
                                    case "Yellow":
                                        moSelectedObject = (GameObject)Instantiate(_oObjects[3], _oObjects[3].transform.position,
                                            Quaternion.identity);
                                        moSelectedObject.name = "Yellow";
                                        break;
                                    case "Purple":
                                        moSelectedObject = (GameObject)Instantiate(_oObjects[4], _oObjects[4].transform.position,
                                            Quaternion.identity);
                                        moSelectedObject.name = "Purple";
                                        break;
                                    case "PowerUp":
                                        moSelectedObject = (GameObject)Instantiate(_oObjects[5], _oObjects[5].transform.position,
                                            Quaternion.identity);
                                        moSelectedObject.name = "PowerUp";
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        // Keeps the grab point under the finger: touching (3.7, 2.2) on a piece at
                        // (3.5, 2.5) stores a shift of (0.2, −0.3).
                        if (moSelectedObject)
                        {
                            mfShiftX = temp.x - moSelectedObject.transform.position.x;
                            mfShiftY = temp.y - moSelectedObject.transform.position.y;
                        }
                    }
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    if (moSelectedObject)
                    {
                        Vector3 temp = Camera.main.ScreenToWorldPoint(touch.position);
                        moSelectedObject.transform.position = new Vector3(temp.x - mfShiftX, temp.y - mfShiftY, -0.1f);
                    }
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (moSelectedObject)
                    {
                        Vector2 temp = moSelectedObject.transform.position;
                        if (temp.x >= 0 && temp.y >= 0 && temp.x <= mTileManager.NumberOfColoumn && temp.y <= mTileManager.NumberOfRows)
                        {
                            if (mTileManager.GetTileStatus(temp.x, temp.y) == false)
                            {
                                // The byte cast truncates to the cell index, so a drop at (3.8,
                                // 1.2) snaps to the centre (3.5, 1.5); a drop on an occupied cell
                                // or off the board destroys the piece instead.
                                moSelectedObject.transform.position = new Vector3((byte)temp.x + 0.5f, (byte)temp.y + 0.5f, 0);
                                mTileManager.SetTileStatus(temp.x, temp.y, true, moSelectedObject);
                                moSelectedObject = null;
                            }
                            else
                            {
                                Destroy(moSelectedObject);
                                moSelectedObject = null;
                            }
                        }
                        else
                        {
                            Destroy(moSelectedObject);
                            moSelectedObject = null;
                        }
                    }
                }
            }
        }
    }

    private void MouseHandleInEditMode()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 temp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Collider2D col2d = Physics2D.GetRayIntersection(ray, 100).collider;
            if (col2d)
            {
                if (col2d.tag == "Object")
                {
                    GameObject clickedObject = col2d.gameObject;
                    print(clickedObject.name);
                    // Clicking a placed piece erases it: the tile under the click point is freed
                    // and the piece destroyed.
                    mTileManager.SetTileStatus(temp.x, temp.y, false, null);
                    Destroy(clickedObject);
                }
                else if (col2d.tag == "TempObject")
                {
                    // Every highlight is cleared before one is set, so only one palette item is
                    // ever lit; a name not listed leaves the previous selection unchanged.
                    foreach (GameObject tempObj in _oTempObjects)
                    {
                        tempObj.transform.Find("Highlight").gameObject.SetActive(false);
                    }
                    switch (col2d.gameObject.name)
                    {
                        case "Blue":
                            miSelectedIndex = 0;
                            break;
                        case "Green":
                            miSelectedIndex = 1;
                            break;
                        case "Red":
                            miSelectedIndex = 2;
                            break;
                        case "Yellow":
                            miSelectedIndex = 3;
                            break;
                        case "Purple":
                            miSelectedIndex = 4;
                            break;
                        case "PowerUp":
                            miSelectedIndex = 5;
                            break;
                        default:
                            break;
                    }
                    _oTempObjects[miSelectedIndex].transform.Find("Highlight").gameObject.SetActive(true);
                }
            }
            else if (miSelectedIndex != -1)
            {
                // Only a click inside the board's grid places a block; its cell index is the floor of
                // the coordinate.
                if (temp.x >= 0 && temp.x < mTileManager.NumberOfColoumn && temp.y >= 0 && temp.y < mTileManager.NumberOfRows)
                {
                    GameObject tempObj = (GameObject)Instantiate(_oObjects[miSelectedIndex],
                                    new Vector3((int)temp.x + 0.5f, (int)temp.y + 0.5f, 0),
                                    Quaternion.identity);
                    // The prefab's name is copied so placed pieces carry plain colour names, which
                    // the editor's switches and saved levels rely on.
                    tempObj.name = _oObjects[miSelectedIndex].name;
                    mTileManager.SetTileStatus(temp.x, temp.y, true, tempObj);
                }
            }
        }
    }
    /// <summary>
    /// Handles only Began touches, and only while TileManager reports pieces settled; several new
    /// touches in one frame are each passed on, and each must hit a collider.
    /// </summary>
    private void MouseAndTouchHandleInPlayMode()
    {
        if (Input.touchCount >= 1)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    if (mTileManager.IsObjectSettled)
                    {
                        Vector2 temp = Camera.main.ScreenToWorldPoint(touch.position);
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);
                        Collider2D col2d = Physics2D.GetRayIntersection(ray, 100).collider;
                        if (col2d)
                        {
                            mTileManager.OnObjectTouchedAtPosition(temp);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Old pieces and tiles are cleared before the values reset and the new layout loads, so loaded
    /// pieces register in a clean grid.
    /// </summary>
    public void LoadLevel(byte piLevel)
    {

        HideBannerAds();
        ShowBottomBannerAds();
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.GoogleAnalyticsEvent, "Session_GamePlay_Success", null);

        DestroyAllLevelObjects();

        mTileManager.EnableTiles();
        mTileManager.SetDefaultParameters();
        ResetValues();
        miLevelScore = 0;
        // Scores carry across levels: level n starts with the score stored for level n − 1, so if
        // level 3 ended on 12000, level 4 starts at 12000.
        if (piLevel > 1)
        {
            miLevelScore = DataHandler.GetLevelAchievedScore((byte)(piLevel - 1));
        }

        miCurrentLevel = piLevel;
        if (piLevel > 25)
        {
            // Random.Range with int bounds excludes the maximum, giving a layout from 1 to 25,
            // while miCurrentLevel keeps the requested number.
            piLevel = (byte)UnityEngine.Random.Range(1, 26);
        }

        bool status = mLevelManager.LoadLevel(piLevel);
        // A missing level is only logged, so the board stays empty.
        if (status == false)
        {
            print("Level doesn't exist : " + piLevel);
        }

        if (miCurrentLevel > 25)
        {
            // Past level 25 the target grows 3500 per level: level 30 gives 80000 + 3500 × 5 =
            // 97500; the property also refreshes the target string.
            TargetScore = 80000 + (uint)(3500 * (miCurrentLevel - 25));
        }

        if (mscrGamePlayScreen)
        {
            mscrGamePlayScreen.UpdateScore();
        }
        UpdateString();
    }

    /// <summary>
    /// The three banner methods send their request only while ads have not been removed.
    /// </summary>
    public void ShowBottomBannerAds()
    {
        if (!DataHandler.GetIsAdsRemoved())
        {
            ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_Banner_Bottom_Ads, string.Empty, null);
        }
    }

    public void ShowTopBannerAds()
    {
        if (!DataHandler.GetIsAdsRemoved())
        {
            ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Show_Banner_Top_Ads, string.Empty, null);
        }
    }

    public void HideBannerAds()
    {
        if (!DataHandler.GetIsAdsRemoved())
        {
            ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.Hide_Banner_Ads, string.Empty, null);
        }
    }

    public void HideFullScreenAds()
    {
    }

    /// <summary>
    /// Removes pieces and popups and resets the tile grid; Unity destroys objects at the end of the
    /// frame, so a tag search later in the same frame can still find them.
    /// </summary>
    public void DestroyAllLevelObjects()
    {
        GameObject[] objectsInLevel = GameObject.FindGameObjectsWithTag("Object");
        foreach (GameObject obj in objectsInLevel)
        {
            Destroy(obj);
        }
        objectsInLevel = GameObject.FindGameObjectsWithTag("Popup");
        foreach (GameObject obj in objectsInLevel)
        {
            Destroy(obj);
        }
        HideBlockScoreText();
        mTileManager.ResetTilesStatus();
    }

    private void EnableTempObject()
    {
        foreach (GameObject obj in _oTempObjects)
        {
            obj.SetActive(true);
        }
    }

    private void DisableTempObject()
    {
        foreach (GameObject obj in _oTempObjects)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// The ID is increased first, so the first piece gets 1; the prefab must carry a
    /// GamePlayObject, and the piece is registered in the tile grid at its spawn position.
    /// </summary>
    public void InstantiateObject(byte piType, Vector3 pv3Pos)
    {
        miObjectID++;
        GameObject tempObj = (GameObject)Instantiate(_oObjects[piType], pv3Pos, Quaternion.identity);
        tempObj.name = _oObjects[piType].name;
        tempObj.GetComponent<GamePlayObject>().ObjectID = miObjectID;
        mTileManager.SetTileStatus(pv3Pos.x, pv3Pos.y, true, tempObj);
    }

    /// <summary>
    /// Goes through the property so the text updates; the popup shows on the first crossing only,
    /// for example target 5000 with score 4800 plus 300 shows it at 5100, and later additions do
    /// not; the actual result waits for DeclareResult.
    /// </summary>
    public void AddScore(uint piScore)
    {
        LevelScore = LevelScore + piScore;

        if (!mbLevelClearedPopUpDisplayed)
        {
            if (LevelScore >= TargetScore)
            {
                InstantiateLevelCompletePopup();
                mbLevelClearedPopUpDisplayed = true;
            }
        }
        UpdateScore();
    }

    public void UpdateScore()
    {
        if (mscrGamePlayScreen)
        {
            mscrGamePlayScreen.UpdateText();
        }
    }

    public void ShowBlockScoreText(int piCount)
    {
        // Unlike its neighbours this does not test mscrGamePlayScreen, so the gameplay screen must
        // already be found.
        mscrGamePlayScreen.ShowBlockTextScore(piCount);
    }

    public void HideBlockScoreText()
    {
        if (mscrGamePlayScreen)
        {
            mscrGamePlayScreen.HideBlockTextScore();
        }
    }

    /// <summary>
    /// Records the cumulative score for this level, raises the best score and highest completed
    /// level only when beaten, and opens the completion screen except after the last level.
    /// </summary>
    public void OnLevelComplete()
    {
        GameObject.Find("GamePlayScreen").GetComponent<GamePlayScreen>()._screenManager.DisableInput();

        DataHandler.SetLevelAchievedScore(miCurrentLevel, (int)LevelScore);
        if (LevelScore > DataHandler.GetLevelBestScore())
        {
            DataHandler.SetLevelBestScore((int)LevelScore);
        }

        if (DataHandler.GetLevelCompleted() < miCurrentLevel)
        {
            DataHandler.SetLevelCompleted(miCurrentLevel);
        }

        if (miCurrentLevel == 1)
        {
            DataHandler.SetIsGameOver(false);
        }
        if (miCurrentLevel < _iNumberOfLevels)
        {
            GameObject tempObj = (GameObject)Instantiate(_oScreenManager, Vector3.zero, Quaternion.identity);
            tempObj.GetComponent<ScreenManager>().defaultScreen = "GameCompleteScreen";
        }
    }

    void Receiver(eEXTERNAL_REQ_TYPE reqType, string requestedId, string receivedStatus)
    {
        if (receivedStatus == "false")
        {
        }
        else if (receivedStatus == "true")
        {
            switch (reqType)
            {
                case eEXTERNAL_REQ_TYPE.InAppConsumable:
                    switch (requestedId)
                    {
                    }
                    break;
                case eEXTERNAL_REQ_TYPE.InAppNonConsumable:
                    switch (requestedId)
                    {
                        case "1": //Remove Ads
                            break;
                    }
                    break;
            }

        }
    }

    public void LoadNextLevel()
    {
        LoadLevel((byte)(miCurrentLevel + 1));
        UpdateScore();
    }

    /// <summary>
    /// A loss restarts progression: completed level, saved state and every level score are cleared,
    /// while the best score is kept; the popup appears at once and the full screen after one second
    /// of scaled time.
    /// </summary>
    private IEnumerator OnLevelFailed()
    {
        DataHandler.SetIsGameOver(true);
        DataHandler.SetLevelCompleted(0);
        DataHandler.SetStateSavedStatus(false);
        for (byte i = 0; i < _iNumberOfLevels; i++)
        {
            DataHandler.SetLevelAchievedScore((byte)(i + 1), 0);
        }

        InstantiateGameOverPopup();

        yield return new WaitForSeconds(1f);
        InstantiateGameOverScreen();
    }

    /// <summary>
    /// StartCoroutine runs each coroutine up to its first yield before returning, so the first
    /// piece or the popup appears before IsGamePlayActive is cleared below.
    /// </summary>
    public void DeclareResult()
    {
        _IsGameRunning = true;

        if (LevelScore >= TargetScore)
        {
            mbIsLevelComplete = true;
            _GameCompletePopup = true;
            GameObject.Find("GamePlayScreen").GetComponent<GamePlayScreen>()._screenManager.DisableInput();
            StartCoroutine(DestroyObjectsOneByOneOnLevelComplete());

        }
        else
        {
            mbIsGameOver = true;
            GameObject.Find("GamePlayScreen").GetComponent<GamePlayScreen>()._screenManager.DisableInput();
            StartCoroutine(OnLevelFailed());
        }

        mbIsGamePlayActive = false;
    }

    /// <summary>
    /// Works on a snapshot of the pieces; the null check skips any already destroyed, which Unity
    /// reports as equal to null, and the ObjectType value is cast straight to the enum.
    /// </summary>
    private IEnumerator DestroyObjectsOneByOneOnLevelComplete()
    {
        GameObject[] arrObj = GameObject.FindGameObjectsWithTag("Object");
        foreach (GameObject obj in arrObj)
        {
            if (obj)
            {
                Vector2 pos = obj.transform.position;
                InstantiateObjectDestroyEffectOnLevelComplete
                   ((ObjectType)obj.GetComponent<GamePlayObject>().ObjectType, pos);
                _scrPlayAudio.PlayFinalBreakingSound();
                Destroy(obj);
                yield return new WaitForSeconds(_fObjectDestroyDelayOnLevelCOmplete);
            }
        }
        // Runs after the last pause, so with N pieces and delay d, the crackers and
        // OnLevelComplete start about N × d seconds after the win.
        StartCoroutine(InstantiateLevelCompleteCracker());
        OnLevelComplete();
    }

    /// <summary>
    /// The menu replaces any level on screen: pieces and popups go, the tiles are disabled, and a
    /// ScreenManager opens MainMenuScreen.
    /// </summary>
    public void InstantiateMainMenuScreenManager()
    {
        DestroyAllLevelObjects();
        mTileManager.DisableTiles();

        GameObject tempObj = (GameObject)Instantiate(_oScreenManager, Vector3.zero, Quaternion.identity);
        tempObj.GetComponent<ScreenManager>().defaultScreen = "MainMenuScreen";
    }

    public void InstantiateGamePlayScreenManager()
    {
        moGamePlayScreenManager = (GameObject)Instantiate(_oGamePlayScreenManager, Vector3.zero, Quaternion.identity);
        // The screen reference is looked up after a short Invoke delay rather than at once; until
        // then mscrGamePlayScreen keeps its previous value.
        Invoke("FindGamePlayScreenReference", 0.00175f);
    }

    private void FindGamePlayScreenReference()
    {
        mscrGamePlayScreen = GameObject.Find("GamePlayScreen").GetComponent<GamePlayScreen>();
        UpdateScore();
    }

    /// <summary>
    /// Needs both the gameplay screen manager and the gameplay screen reference to be set already.
    /// </summary>
    public void EnableGamePlayScreenInput()
    {
        IsGamePlayActive = true;
        moGamePlayScreenManager.GetComponent<ScreenManager>().EnableInput();
        mscrGamePlayScreen.IsButtonClicked = false;
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.GoogleAnalyticsEvent, "Session_GamePlay_Success", null);
    }

    public void CloseGamePlayScreenManager()
    {
        moGamePlayScreenManager.GetComponent<ScreenManager>().closeScreenManager();
    }

    public void InstantiatePausePopUp()
    {
        // Clearing IsGamePlayActive stops play input while paused; EnableGamePlayScreenInput turns
        // it back on.
        IsGamePlayActive = false;
        GameObject tempObj = (GameObject)Instantiate(_oScreenManager, Vector3.zero, Quaternion.identity);
        tempObj.GetComponent<ScreenManager>().defaultScreen = "GamePausedScreen";
    }

    public void InstantiateGameOverScreen()
    {
        if (DataHandler.GetSoundStatus())
        {
            _scrPlayAudio.PlayGameOverSound();
        }
        IsGamePlayActive = false;
        GameObject tempObj = (GameObject)Instantiate(_oScreenManager, Vector3.zero, Quaternion.identity);
        tempObj.GetComponent<ScreenManager>().defaultScreen = "GameOverScreen";

        _iRateCount += 1;
        ExternalInterfaceHandler.Instance.SendRequest(eEXTERNAL_REQ_TYPE.RateApplication, string.Empty, null);
        _iRateCount = 0;
    }

    public void PlayClickSound()
    {
        _scrPlayAudio.PlayClickSound();
    }

    public void PauseMenuSound()
    {
        audio.Pause();
    }

    public void ResumeMenuSound()
    {
        audio.Play();
    }

    public void InstantiateObjectDestroyEffect(ObjectType pObjectType, Vector2 pPos)
    {
        GameObject tempObj = null;
        switch (pObjectType)
        {
            case ObjectType.Blue:
                tempObj = _oEffectBlue;
                break;
            case ObjectType.Green:
                tempObj = _oEffectGreen;
                break;
            case ObjectType.Yellow:
                tempObj = _oEffectYellow;
                break;
            case ObjectType.Red:
                tempObj = _oEffectRed;
                break;
            case ObjectType.Purple:
                tempObj = _oEffectPurple;
                break;
            default:
                break;
        }
        // Play-time effects sit at z −2, in front of the board, turned 270 degrees about the X
        // axis.
        Instantiate(tempObj, new Vector3(pPos.x, pPos.y, -2), Quaternion.AngleAxis(270, Vector3.right));
    }

    public void InstantiateObjectDestroyEffectOnLevelComplete(ObjectType pObjectType, Vector2 pPos)
    {
        GameObject tempObj = null;
        switch (pObjectType)
        {
            case ObjectType.Blue:
                tempObj = _oDestroyBlue;
                break;
            case ObjectType.Green:
                tempObj = _oDestroyGreen;
                break;
            case ObjectType.Yellow:
                tempObj = _oDestroyYellow;
                break;
            case ObjectType.Red:
                tempObj = _oDestroyRed;
                break;
            case ObjectType.Purple:
                tempObj = _oDestroyPurple;
                break;
            case ObjectType.PowerUp:
                tempObj = _oDestroyPowerUp;
                break;
            default:
                break;
        }
        // Level-complete effects spawn at the piece's position at z 0 with no rotation.
        Instantiate(tempObj, new Vector3(pPos.x, pPos.y, 0), Quaternion.identity);
    }

    /// <summary>
    /// Three cracker bursts 0.4 seconds apart at the bottom edge, then the cleared sound, about 1.2
    /// seconds in all; sounds play only when sound is enabled.
    /// </summary>
    private IEnumerator InstantiateLevelCompleteCracker()
    {
        for (int i = 0; i < 3; i++)
        {
            if (DataHandler.GetSoundStatus())
            {
                _scrPlayAudio.PlayLevelClearedCrackerSound();
            }
            Instantiate(_oEffectCracker, mv3posCrackerEffect, Quaternion.AngleAxis(270, Vector3.right));
            yield return new WaitForSeconds(0.4f);
        }
        if (DataHandler.GetSoundStatus())
        {
            _scrPlayAudio.PlayLevelClearedSound();
        }
    }

    private void InstantiateLevelCompletePopup()
    {
        Instantiate(_oLevelCompleteUp,
                new Vector3(mv2posCamera.x, mv2posCamera.y, -1), Quaternion.identity);
    }

    private void InstantiateGameOverPopup()
    {
        Instantiate(_oGameOverPopUp,
                new Vector3(mv2posCamera.x, mv2posCamera.y, -1), Quaternion.identity);
    }

    public void InstantiateScore(int piScore, Vector2 pPos)
    {
        GameObject tempObj = (GameObject)Instantiate(_oScore, new Vector3(pPos.x, pPos.y, -1), Quaternion.identity);
        // The score prefab must carry a TextMesh, which shows the number at the given point.
        tempObj.GetComponent<TextMesh>().text = string.Empty + piScore;
    }

    public void InstantiatePraisePopup(int piIndex)
    {
        Instantiate(_oarrPopup[piIndex], new Vector3(mv2posCamera.x, mv2posCamera.y, -1), Quaternion.identity);
    }

    /// <summary>
    /// Marks a saved state, then passes the level, target, score (both as int) and every piece in
    /// the scene to LevelManager.
    /// </summary>
    public void SaveCurrentLevelState()
    {
        DataHandler.SetStateSavedStatus(true);
        GameObject[] arrObj = GameObject.FindGameObjectsWithTag("Object");
        mLevelManager.SaveCurrentLevelState(CurrentLevel, (int)TargetScore, (int)LevelScore, arrObj);
    }

    /// <summary>
    /// Repeats LoadLevel's tile and value reset but does not clear existing pieces or popups or
    /// change the level or score, leaving them as they were unless LevelManager changes them.
    /// </summary>
    public void LoadSavedLevelState()
    {
        HideBannerAds();
        ShowBottomBannerAds();

        mTileManager.EnableTiles();
        mTileManager.SetDefaultParameters();
        ResetValues();

        mLevelManager.LoadSavedLevelState();
    }
}

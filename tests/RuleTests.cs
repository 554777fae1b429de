/*
 * Checks game rules end to end through the GameTest helpers: each test sets its inputs (a level
 * written with WriteLevel, PlayerPrefs values, ExternalInterfaceHandler.Instance, Screen.width),
 * opens the menu or starts a game, taps cells or clicks buttons, waits with Host.Wait, then
 * asserts on what is shown, on texts, on stored prefs or on the camera. Settings that the menu
 * reads are set before OpenMenu is called.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Theory]
    [InlineData(eEXTERNAL_Build_Type.Free, true, false, true)]
    [InlineData(eEXTERNAL_Build_Type.Premium, true, false, true)]
    [InlineData(eEXTERNAL_Build_Type.Custom, false, false, true)]
    [InlineData(eEXTERNAL_Build_Type.FreeWithAlphonso, true, true, false)]
    public void MainMenuButtonsFollowTheBuildType(eEXTERNAL_Build_Type peBuildType, bool pbLeaderboard, bool pbSettings, bool pbSound)
    {
        ExternalInterfaceHandler.Instance.BuildType = peBuildType;
        OpenMenu();
        Host.Wait(0.2f);
        // The expected flags pair by position with the names, so RemoveAdsButton is expected
        // hidden for every build type listed.
        Assert.Equal(new[] { false, pbLeaderboard, pbSettings, pbSound }, new[] { "RemoveAdsButton", "LeaderBoardButton", "SettingsBtn", "SoundOn" }.Select(Shown));
    }

    [Fact]
    public void ScoreIsFiveTimesTheSquareAndPraiseStopsAtNineteen()
    {
        // The two R rows give 20 blocks, and 5 × 20² = 2000, which both the score label and the
        // single floating TextMesh must show.
        WriteLevel(1, 100000, "RRRRRRRRRR", "RRRRRRRRRR", "GBGBGBGBG*");
        NewGame();
        TapCell(0, 0);
        TapCell(0, 0);
        Assert.Equal("2000", Text("GamePlayScreen", "ScoreText"));
        Assert.Equal("2000", Object.FindObjectsOfType<TextMesh>().Single().text);
        Assert.True(Shown("Praise19(Clone)"));
        Assert.Contains("Sound: play once ObjectDestroyHigh", TakeOutput());
    }

    [Fact]
    public void GroupsAndPowerUpsReachTheBoardsEdges()
    {
        // Row 0 holds ten B cells and column 0 nine more, so the group has 19 blocks: 5 × 19² =
        // 1805.
        WriteLevel(1, 100000, "BBBBBBBBBB", "B", "B", "B", "B", "B", "B", "B", "B.......YR", "B.......G*");
        NewGame();
        TapCell(9, 0);
        Assert.Equal("19 blocks 1805 points", Text("GamePlayScreen", "BlocksText"));
        // Cell (9, 9) holds the power-up; the asserts only compare cells with each other, so they
        // don't depend on which colours fill them.
        TapCell(9, 9);
        string[] arrBoard = Board();
        Assert.Equal(arrBoard[8].Substring(8), arrBoard[9].Substring(8));
        Assert.Equal(arrBoard[8][8], arrBoard[8][9]);
        Assert.NotEqual('*', arrBoard[9][9]);
        TakeOutput();
    }

    /// <summary>
    /// In the first two rows, clearing the R pair leaves only single cells; in the third, the '*'
    /// left behind keeps the level from ending.
    /// </summary>
    [Theory]
    [InlineData("......RRGB", true)]
    [InlineData(".......RRG", true)]
    [InlineData(".....RRGB*", false)]
    public void LevelEndsWhenNoMoveIsLeft(string pstrRow, bool pbEnds)
    {
        WriteLevel(1, 1000, pstrRow);
        NewGame();
        // Tapping the first R twice clears the pair, as in the score test.
        TapCell(pstrRow.IndexOf('R'), 0);
        TapCell(pstrRow.IndexOf('R'), 0);
        Host.Wait(0.5f);
        Assert.Equal(pbEnds, Shown("GameOver(Clone)"));
    }

    [Fact]
    public void WinningTheLastCountedLevelOpensNoScreenButStoresTheBest()
    {
        // RRGB scores 5 × 2² = 20 for the R pair, exactly the target, and setting _iNumberOfLevels
        // to 1 makes level 1 the last counted level.
        WriteLevel(1, 20, "RRGB");
        NewGame();
        Game._iNumberOfLevels = 1;
        TapCell(0, 0);
        TapCell(0, 0);
        Host.Wait(3);
        Assert.False(Shown("GameCompleteScreen"));
        Assert.Equal(20, DataHandler.GetLevelBestScore());
    }

    [Fact]
    public void DataHandlerDefaultsAndTheNextLevelWrap()
    {
        Assert.True(DataHandler.GetSoundStatus());
        Assert.False(DataHandler.GetGamePlayedOnceStatus());
        Assert.False(DataHandler.GetIsAdsRemoved());
        Assert.False(DataHandler.GetIsGameOver());
        // From 25 the next level is 26, but completing 26 wraps NextLevel to 2 while the completed
        // level still reads 26.
        DataHandler.SetLevelCompleted(25);
        Assert.Equal(26, PlayerPrefs.GetInt("NextLevel"));
        DataHandler.SetLevelCompleted(26);
        Assert.Equal(2, PlayerPrefs.GetInt("NextLevel"));
        Assert.Equal(26, DataHandler.GetLevelCompleted());
    }

    [Fact]
    public void LoadingAMissingLevelFileFails()
    {
        File.Delete(LevelFile(5));
        NewGame();
        // Both the LevelManager call and the Game call must handle the deleted file: one returns
        // false, the other logs the message.
        Assert.False(GameObject.Find("LevelManager").GetComponent<LevelManager>().LoadLevel(5));
        Game.LoadLevel(5);
        Assert.Contains("Level doesn't exist : 5", TakeOutput());
    }

    [Theory]
    [InlineData(0, "<Level levelNumber=\"3\" targetScore=\"100\" currentScore=\"50\"><Objects></Objects></Level>", "4")]
    [InlineData(1, "", "5")]
    public void ContinueLoadsTheSavedStateOrTheNextLevel(int piLevelStatus, string pstrSavedLevel, string pstrLevel)
    {
        // The menu is opened again after the prefs are set, so the second opening reads the saved
        // state.
        OpenMenu();
        PlayerPrefs.SetString("IsStateSaved", "True");
        PlayerPrefs.SetString("SavedLevel", pstrSavedLevel);
        PlayerPrefs.SetInt("LevelStatus", piLevelStatus);
        PlayerPrefs.SetInt("NextLevel", 5);
        OpenMenu();
        Click("ContinueButton");
        Host.Wait(1);
        Assert.Equal(pstrLevel, Text("GamePlayScreen", "LevelText"));
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Object").Length);
    }

    /// <summary>
    /// Size times width stays at 4140 (8.625 × 480, 6.9 × 600); with ads removed the camera y
    /// equals the size.
    /// </summary>
    [Theory]
    [InlineData(480, false, 8.625f, 5.825f)]
    [InlineData(600, false, 6.9f, 6f)]
    [InlineData(600, true, 6.9f, 6.9f)]
    public void CameraFitsTheBoardToTheScreen(int piWidth, bool pbAdsRemoved, float pfSize, float pfY)
    {
        Screen.width = piWidth;
        DataHandler.SetGamePlayedOnceStatus(true);
        DataHandler.SetIsAdsRemoved(pbAdsRemoved);
        OpenMenu();
        Assert.Equal(pfSize, Camera.main.orthographicSize, 3);
        Assert.Equal(pfY, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void APaidPurchaseRemovesTheAdsAndRefitsTheCamera()
    {
        Screen.width = 600;
        // With the purchase paid, the click should end in the same camera y as the ads-removed
        // case at width 600.
        ExternalInterfaceHandler.Instance.IsPurchasePaid = true;
        OpenMenu();
        Click("RemoveAdsButton");
        Assert.Equal("True", PlayerPrefs.GetString("IsAdsRemoved"));
        Assert.False(Shown("RemoveAdsButton"));
        Assert.Equal(6.9f, Camera.main.transform.position.y, 3);
    }
}

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, started as a user starts it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void LaunchShowsTheSplashThenLoadsTheSceneOnce()
    {
        // The splash must still be drawn at 2.9 s and the menu shown by 3.1 s. A second launch
        // must not log the first-launch event again.
        Host.LoadScene("Splash");
        Host.Wait(2.9f);
        Assert.Contains("texture Splash at (0, 0, 480 x 800)", GUI.Drawn);
        Assert.False(Shown("GameManager"));
        Host.Wait(0.2f);
        Assert.True(Shown("MainMenuScreen"));
        string strOutput = TakeOutput();
        Assert.Contains("Bridge: SignIn", strOutput);
        Assert.Contains("Session_FirstGameLaunch_Success", strOutput);
        Assert.Single(Regex.Matches(strOutput, "Saved level no"));
        Host.LoadScene("Splash");
        Host.Wait(3.1f);
        Assert.DoesNotContain("Session_FirstGameLaunch_Success", TakeOutput());
    }

    [Fact]
    public void MainMenuResetsTheFirstRunFitsTheCameraAndQuitsOnEscape()
    {
        // A first run resets LevelBestScore, so 990 reads back as 0; after Restart the value set
        // again survives. The 8.625 size matches the 480-wide row of
        // CameraFitsTheBoardToTheScreen.
        PlayerPrefs.SetInt("LevelBestScore", 990);
        OpenMenu();
        Assert.Equal("0", Text("MainMenuScreen", "HighScoreText"));
        Assert.Equal("ContinueButton disabled", GameObject.Find("ContinueButton").guiTexture.texture.name);
        Assert.Equal(8.625f, Camera.main.orthographicSize, 3);
        Assert.Contains("Sound: play Music", TakeOutput());
        PlayerPrefs.SetInt("LevelBestScore", 990);
        Restart();
        Assert.Equal("990", Text("MainMenuScreen", "HighScoreText"));
        // Escape on the main menu quits; in the settings popup test it only closes the popup.
        Host.Key(KeyCode.Escape);
        Assert.True(Host.HasQuit);
        Assert.Contains("Bridge: ApplicationQuit", TakeOutput());
    }

    [Fact]
    public void NewGameOpensLevelOne()
    {
        NewGame();
        Assert.False(Shown("MainMenuScreen"));
        Assert.Equal("1", Text("GamePlayScreen", "LevelText"));
        Assert.Equal("1050", Text("GamePlayScreen", "TargetText"));
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Object").Length);
        TakeOutput();
    }

    [Fact]
    public void TappingAGroupTwiceClearsItThenBlocksFallAndSlide()
    {
        // Row 0 is the bottom row. The first tap only highlights the four reds and previews 5 × 4²
        // = 80 points, and the second tap clears them. The greens then fall into row 0 and the
        // blocks close up to the right, keeping their order, which gives .......GGB.
        WriteLevel(1, 1000, "RRRRB.....", "G.G.......");
        NewGame();
        TapCell(1, 0);
        Assert.Equal("4 blocks 80 points", Text("GamePlayScreen", "BlocksText"));
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Object").Count(o => o.transform.Find("Highlight").gameObject.activeSelf));
        TapCell(1, 0);
        Assert.Equal("80", Text("GamePlayScreen", "ScoreText"));
        Assert.Equal("80", Object.FindObjectsOfType<TextMesh>().Single().text);
        // The praise popup is numbered by group size; RuleTests shows that it stops at 19.
        Assert.True(Shown("Praise4(Clone)"));
        Assert.Contains("Sound: play once ObjectDestroyLow", TakeOutput());
        Host.Wait(1);
        Assert.Equal(new[] { ".......GGB" }, Board());
    }

    [Fact]
    public void PowerUpRecoloursItselfAndItsNeighbours()
    {
        // The star recolours the 3 × 3 square around it, its own cell included, to one colour that
        // is not *. Column 3 keeps its colours, and rows shorter than ten are padded with dots.
        WriteLevel(1, 1000, "RGBY", "P*RG", "BYPR");
        NewGame();
        TapCell(1, 1);
        string strColour = Board()[0].Substring(0, 1);
        Assert.Equal(new[] { strColour + strColour + strColour + "Y......", strColour + strColour + strColour + "G......", strColour + strColour + strColour + "R......" }, Board());
        Assert.DoesNotContain("*", strColour);
        Assert.Contains("Sound: play once PowerUp", TakeOutput());
    }

    [Fact]
    public void ReachingTheTargetShowsLevelClearedOnce()
    {
        // The first pair gives 20, which meets the target. The rest of the row then slides right,
        // so column 5 holds a green. That second pair brings the score to 40 but must not open a
        // second LevelCleared.
        WriteLevel(1, 20, "RRGGYY*");
        NewGame();
        TapCell(0, 0);
        TapCell(0, 0);
        Assert.True(Shown("LevelCleared(Clone)"));
        Host.Wait(0.5f);
        TapCell(5, 0);
        TapCell(5, 0);
        Assert.Equal("40", Text("GamePlayScreen", "ScoreText"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Popup"), o => o.name == "LevelCleared(Clone)");
    }

    [Theory]
    [InlineData(0, "20")]
    [InlineData(20, "20")]
    [InlineData(990, "990")]
    public void WinningBreaksTheBlocksSavesProgressAndShowsLevelComplete(int piStoredBest, string pstrShownBest)
    {
        // Clearing RR gives 20, the target, and leaves G and B with no pair, so the level ends as
        // a win. The pause and resume in mid-sequence must not stop the breaking. The best shown
        // is the larger of the stored best and 20.
        WriteLevel(1, 20, "......RRGB");
        NewGame();
        PlayerPrefs.SetInt("LevelBestScore", piStoredBest);
        TapCell(6, 0);
        TapCell(6, 0);
        Host.Wait(0.1f);
        Host.Pause(true);
        Host.Pause(false);
        Host.Wait(1.9f);
        Assert.Empty(Board());
        string strOutput = TakeOutput();
        Assert.Equal(2, Regex.Matches(strOutput, "play once FinalBreaking").Count);
        Assert.Equal(3, Regex.Matches(strOutput, "play once LevelClearedCracker").Count);
        Assert.Equal(new[] { "1", "20", pstrShownBest, "20" }, new[] { "LevelText", "ScoreText", "BestText", "TargetText" }.Select(t => Text("GameCompleteScreen", t)));
        Assert.Equal(2, PlayerPrefs.GetInt("NextLevel"));
        Assert.Equal(20, PlayerPrefs.GetInt("Level1Score"));
    }

    [Fact]
    public void LosingShowsGameOverAndResetsAllProgress()
    {
        // With a target of 1000, the lone G and B leave no move at 20 points, so the level is
        // lost. The popup comes by 0.5 s and the screen only later, by 1.5 s.
        WriteLevel(1, 1000, "......RRGB");
        PlayerPrefs.SetInt("Level3Score", 500);
        NewGame();
        TapCell(6, 0);
        TapCell(6, 0);
        Host.Wait(0.5f);
        Assert.True(Shown("GameOver(Clone)"));
        Assert.False(Shown("GameOverScreen"));
        Host.Wait(1);
        Assert.Equal(new[] { "1", "20", "1000" }, new[] { "LevelText", "ScoreText", "TargetText" }.Select(t => Text("GameOverScreen", t)));
        Assert.Equal("True", PlayerPrefs.GetString("IsGameOver"));
        Assert.Equal("False", PlayerPrefs.GetString("IsStateSaved"));
        // Progress of other levels is cleared as well, not just level 1.
        Assert.Equal(0, PlayerPrefs.GetInt("Level3Score"));
    }

    [Theory]
    [InlineData("Next", "2", "20")]
    [InlineData("RetryButton", "1", "0")]
    [InlineData("HomeButton", null, null)]
    public void LevelCompleteButtons(string pstrButton, string pstrLevel, string pstrScore)
    {
        // Next carries the score of 20 into level 2, Retry restarts level 1 at 0, and Home leaves
        // no level to check.
        WriteLevel(1, 20, "RRGB");
        NewGame();
        TapCell(0, 0);
        TapCell(0, 0);
        Host.Wait(3);
        Click(pstrButton);
        Host.Wait(1);
        Assert.False(Shown("GameCompleteScreen"));
        Assert.Equal(pstrLevel == null, Shown("MainMenuScreen"));
        if (pstrLevel != null)
        {
            Assert.Equal(pstrLevel, Text("GamePlayScreen", "LevelText"));
            Assert.Equal(pstrScore, Text("GamePlayScreen", "ScoreText"));
            Assert.True(Game.IsGamePlayActive);
        }
    }

    [Theory]
    [InlineData("RetryButton", 0, "20")]
    [InlineData("HomeButton", 990, "990")]
    public void GameOverStoresANewBestAndSendsTheScore(string pstrButton, int piBest, string pstrShownBest)
    {
        WriteLevel(1, 1000, "RRGB");
        NewGame();
        PlayerPrefs.SetInt("LevelBestScore", piBest);
        TapCell(0, 0);
        TapCell(0, 0);
        Host.Wait(2);
        // The best shown and stored is the larger of the old best and 20.
        Assert.Equal(pstrShownBest, Text("GameOverScreen", "BestText"));
        Assert.Equal(pstrShownBest, PlayerPrefs.GetInt("LevelBestScore").ToString());
        Assert.Equal("20", ExternalInterfaceHandler.Instance.LastScore);
        Click(pstrButton);
        Host.Wait(1);
        Assert.False(Shown("GameOverScreen"));
        Assert.Equal(pstrButton == "HomeButton", Shown("MainMenuScreen"));
        // Retry must rebuild the written layout, not the cleared board.
        Assert.Equal(pstrButton == "RetryButton", Board().SequenceEqual(new[] { "RRGB......" }) && Game.IsGamePlayActive);
    }

    [Fact]
    public void PauseResumesRetriesAndGoesHome()
    {
        NewGame();
        Click("PauseButton");
        Assert.Equal("1050", Text("GamePausedScreen", "TargetText"));
        // While paused a tap must not select a group, so BlocksText stays hidden.
        TapCell(0, 0);
        Assert.False(GameObject.Find("GamePlayScreen").transform.Find("BlocksText").gameObject.activeSelf);
        Click("PlayButton");
        Host.Wait(0.1f);
        Assert.False(Shown("GamePausedScreen"));
        Assert.True(Game.IsGamePlayActive);
        // Escape during play opens the pause screen, whose RetryButton is clicked next.
        Host.Key(KeyCode.Escape);
        Host.Wait(0.1f);
        Click("RetryButton");
        Host.Wait(0.1f);
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Object").Length);
        Click("PauseButton");
        Click("HomeButton");
        Host.Wait(0.1f);
        Assert.True(Shown("MainMenuScreen"));
        // Leaving by Home keeps the game saved, so Continue shows as enabled, while the board is
        // emptied.
        Assert.Equal("ContinueButton", GameObject.Find("ContinueButton").guiTexture.texture.name);
        Assert.Empty(Board());
    }

    [Fact]
    public void ContinueRestoresTheSavedLevelAfterARestart()
    {
        WriteLevel(1, 1000, "RRGGB", "BYYPG");
        NewGame();
        TapCell(0, 0);
        TapCell(0, 0);
        Host.Wait(0.5f);
        string[] arrBoard = Board();
        Click("PauseButton");
        Click("HomeButton");
        Host.Wait(0.1f);
        // After Restart the board, score and target can come only from stored prefs.
        Restart();
        Click("ContinueButton");
        Host.Wait(1);
        Assert.Equal(arrBoard, Board());
        Assert.Equal("20", Text("GamePlayScreen", "ScoreText"));
        Assert.Equal("1000", Text("GamePlayScreen", "TargetText"));
    }

    [Fact]
    public void GoingToTheBackgroundSavesTheLevel()
    {
        WriteLevel(1, 1000, "RRGB");
        NewGame();
        TapCell(0, 0);
        TapCell(0, 0);
        Host.Pause(true);
        // Reloading the prefs file checks that the save reached the file.
        PlayerPrefs.Load(PrefsFile);
        Assert.Equal("True", PlayerPrefs.GetString("IsStateSaved"));
        Assert.Contains("currentScore=\"20\"", PlayerPrefs.GetString("SavedLevel"));
        Host.Pause(false);
        Host.Wait(1);
        // A second trip to the background must not mark the level completed, so NextLevel stays 1.
        Host.Pause(true);
        Assert.Equal(1, PlayerPrefs.GetInt("NextLevel"));
    }

    [Fact]
    public void SoundToggleMutesAndTheChoiceLasts()
    {
        OpenMenu();
        // Turning sound off must pause the music and silence effects, and the choice must outlast
        // Restart until SoundOff is clicked.
        Click("SoundOn");
        Assert.Equal("SoundOff", GameObject.Find("SoundOff").guiTexture.texture.name);
        Assert.Equal("False", PlayerPrefs.GetString("SoundStatus"));
        Click("NewGameButton");
        Host.Wait(1);
        TapCell(0, 0);
        string strOutput = TakeOutput();
        Assert.Contains("Sound: pause Music", strOutput);
        Assert.DoesNotContain("play once", strOutput);
        Restart();
        Assert.DoesNotContain("Sound: play", TakeOutput());
        Click("SoundOff");
        strOutput = TakeOutput();
        Assert.Contains("Sound: play Music", strOutput);
        Assert.Contains("Sound: play once Click", strOutput);
    }

    [Fact]
    public void LeaderboardAsksTheBridgeToShowScores()
    {
        OpenMenu();
        Click("LeaderBoardButton");
        Assert.Contains("Bridge: Show_Score", TakeOutput());
    }

    [Fact]
    public void RemoveAdsAsksForThePurchaseWhichStaysUnpaid()
    {
        OpenMenu();
        Click("RemoveAdsButton");
        Assert.Contains("Bridge: InAppNonConsumable 1", TakeOutput());
        Assert.Equal("False", PlayerPrefs.GetString("IsAdsRemoved"));
    }

    [Fact]
    public void SettingsPopupSwitchesTheMicrophoneAndCloses()
    {
        ExternalInterfaceHandler.Instance.BuildType = eEXTERNAL_Build_Type.FreeWithAlphonso;
        OpenMenu();
        Host.Wait(0.2f);
        Click("SettingsBtn");
        Assert.Equal("NewGameButton disabled", GameObject.Find("NewGameButton").guiTexture.texture.name);
        Assert.False(Shown("OptOutOff"));
        Click("OptOutOn");
        Assert.True(ExternalInterfaceHandler.Instance.IsMicOn);
        Assert.True(Shown("OptOutOff"));
        Assert.False(Shown("OptOutOn"));
        Click("PrivacyPolicy");
        Assert.Contains("Open URL: ", TakeOutput());
        Click("Cancel");
        Assert.False(Shown("Settings(Clone)"));
        Assert.Equal("NewGameButton", GameObject.Find("NewGameButton").guiTexture.texture.name);
        Click("SettingsBtn");
        // Escape here closes the popup after one frame and must not quit.
        Host.Key(KeyCode.Escape);
        Host.Frame();
        Assert.False(Shown("Settings(Clone)"));
        Assert.False(Host.HasQuit);
    }

    [Fact]
    public void LevelsPastTwentyFivePlayARandomLayoutWithAGrowingTarget()
    {
        NewGame();
        // Starting from 25 makes LoadNextLevel build level 26.
        Game.CurrentLevel = 25;
        Game.LoadNextLevel();
        Host.Frame();
        Assert.Equal("83500", Text("GamePlayScreen", "TargetText"));
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Object").Length);
    }

    [Fact]
    public void LevelEditorPlacesDeletesSavesLoadsAndCleans()
    {
        Host.RegisterScene("Scene", () =>
        {
            // The hook replaces the scene setup, so the editor opens on level 7, whose file is
            // written and later removed.
            Scenes.BuildScene();
            Game._bIsLevelEditor = true;
            GameObject.Find("LevelManager").GetComponent<LevelManager>().Levelno = "7";
        });
        OpenMenu();
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Object").Length);
        Host.Tap(280, 770);
        Assert.Empty(Board());
        Vector3 v3Red = Camera.main.WorldToScreenPoint(GameObject.Find("Red").transform.position);
        Host.Tap(v3Red.x, v3Red.y);
        // Tapping cell 3 a second time empties it, which leaves ..R.R......
        foreach (int x in new[] { 2, 3, 4, 3 }) TapCell(x, 0);
        Assert.Equal(new[] { "..R.R....." }, Board());
        Host.Tap(60, 770);
        TapCell(2, 0);
        Host.Tap(170, 770);
        Assert.Equal(new[] { "..R.R....." }, Board());
        Assert.Contains("targetScore=\"1050\"", File.ReadAllText(LevelFile(7)));
        // The tap at 280, 770 empties the board and removes the level file, which existed just
        // before.
        Host.Tap(280, 770);
        Assert.Empty(Board());
        Assert.False(File.Exists(LevelFile(7)));
    }

    [Fact]
    public void FpsCounterDrawsTheFrameRate()
    {
        OpenMenu();
        Host.Wait(1.5f);
        Assert.Contains("label \"60.000\" at (10, 80, 200 x 100)", GUI.Drawn);
    }
}

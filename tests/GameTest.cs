using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the real scenes through the engine stand-in's host side, with its own prefs
/// file and its own copy of the level files, and reads what the game printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter mConsole = Console.Out;
    readonly StringWriter mOutput = new StringWriter();
    protected readonly string mstrDir = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        string strRepo = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(strRepo, "Assets"))) strRepo = Path.GetDirectoryName(strRepo.TrimEnd('/'));
        Directory.CreateDirectory(LevelFolder);
        foreach (string strFile in Directory.GetFiles(Path.Combine(strRepo, "Assets/Resources/XML")))
        {
            File.Copy(strFile, Path.Combine(LevelFolder, Path.GetFileName(strFile)));
        }
        Application.dataPath = Path.Combine(mstrDir, "Assets");
        PlayerPrefs.Load(PrefsFile);
        Screen.width = 480;
        Screen.height = 800;
        ExternalInterfaceHandler.Instance.BuildType = eEXTERNAL_Build_Type.Free;
        ExternalInterfaceHandler.Instance.IsMicOn = ExternalInterfaceHandler.Instance.IsPurchasePaid = false;
        GameManager._IsGameRunning = false;
        Console.SetOut(mOutput);
        Scenes.Register();
    }

    public void Dispose()
    {
        Console.SetOut(mConsole);
        Directory.Delete(mstrDir, true);
    }

    protected string PrefsFile { get { return Path.Combine(mstrDir, "prefs.txt"); } }
    string LevelFolder { get { return Path.Combine(mstrDir, "Assets/Resources/XML"); } }
    protected string LevelFile(int piLevel) { return Path.Combine(LevelFolder, "Level" + piLevel + "Data.xml"); }
    protected static GameManager Game { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }

    /// <summary>What the game printed so far, and from now on only what comes next.</summary>
    protected string TakeOutput()
    {
        string strOutput = mOutput.ToString();
        mOutput.GetStringBuilder().Clear();
        Assert.DoesNotContain("Exception", strOutput);
        return strOutput;
    }

    protected static void OpenMenu()
    {
        Host.LoadScene("Scene");
        Host.Wait(0.1f);
    }

    protected static void NewGame()
    {
        OpenMenu();
        Click("NewGameButton");
        Host.Wait(1);
    }

    /// <summary>The app stops and starts again with the prefs it wrote.</summary>
    protected void Restart()
    {
        Host.Quit();
        PlayerPrefs.Load(PrefsFile);
        OpenMenu();
    }

    /// <summary>Clicks a button of the screens, then lets what it opens settle.</summary>
    protected static void Click(string pstrButton)
    {
        Vector2 v2Centre = UnityEngine.Object.FindObjectsOfType<GUITexture>().Single(t => t.name == pstrButton).GetScreenRect().center;
        Host.Tap(v2Centre.x, v2Centre.y);
        Host.Wait(0.1f);
    }

    protected static void TapCell(int piX, int piY)
    {
        Vector3 v3Screen = Camera.main.WorldToScreenPoint(new Vector3(piX + 0.5f, piY + 0.5f, 0));
        Host.Tap(v3Screen.x, v3Screen.y);
    }

    protected static string Text(string pstrScreen, string pstrText)
    {
        return GameObject.Find(pstrScreen).transform.Find(pstrText).guiText.text;
    }

    protected static bool Shown(string pstrName) { return GameObject.Find(pstrName); }

    /// <summary>Writes level N of the copy: rows of letters B G R Y P * (power-up), bottom row first.</summary>
    protected void WriteLevel(int piLevel, int piTarget, params string[] parrRows)
    {
        string strObjects = "";
        for (int y = 0; y < parrRows.Length; y++)
        {
            for (int x = 0; x < parrRows[y].Length; x++)
            {
                if (parrRows[y][x] != '.')
                {
                    strObjects += "<Object type=\"" + "BGRYP*".IndexOf(parrRows[y][x]) + "\" xPosition=\"" + (x + 0.5f) + "\" yPosition=\"" + (y + 0.5f) + "\" zPosition=\"0\" />";
                }
            }
        }
        File.WriteAllText(LevelFile(piLevel), "<Level levelNumber=\"" + piLevel + "\" targetScore=\"" + piTarget + "\"><Objects>" + strObjects + "</Objects></Level>");
    }

    /// <summary>The board's rows as letters, bottom row first, up to the highest row in use.</summary>
    protected static string[] Board()
    {
        GameObject[] arrBlocks = GameObject.FindGameObjectsWithTag("Object");
        return Enumerable.Range(0, 10).Select(y => string.Concat(Enumerable.Range(0, 10).Select(x =>
        {
            GameObject oBlock = arrBlocks.FirstOrDefault(o => o.transform.position.x == x + 0.5f && o.transform.position.y == y + 0.5f);
            return oBlock ? (oBlock.name == "PowerUp" ? "*" : oBlock.name.Substring(0, 1)) : ".";
        }))).Reverse().SkipWhile(r => r == "..........").Reverse().ToArray();
    }
}

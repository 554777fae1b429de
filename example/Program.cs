// The start: a console host that does the Unity player's part. It loads the splash, then runs
// frames as typed commands ask, and prints the screen as text on "show".
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Printed once at start and again for any line that matches no command.
    /// </summary>
    const string mstrUsage = "commands: tap X Y | key Escape | wait SECONDS | show | background | foreground | quit";

    static void Main(string[] args)
    {
        string strRepo = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(strRepo, "Assets"))) strRepo = Path.GetDirectoryName(strRepo.TrimEnd('/'));
        // GUI.Button flips y with Screen.height, so these sizes set where taps land.
        Screen.width = 480;
        Screen.height = 800;
        Application.dataPath = Path.Combine(strRepo, "Assets");
        // Prefs are read from example/PlayerPrefs.txt, and PlayerPrefs.Save writes back to the
        // same file.
        PlayerPrefs.Load(Path.Combine(strRepo, "example", "PlayerPrefs.txt"));
        Scenes.Register();
        // "--editor N" registers a second "Scene" builder after Scenes.Register; it calls the same
        // BuildScene and then changes two values.
        if (args.Length == 2 && args[0] == "--editor")
        {
            // As the inspector would: the scene's GameManager becomes a level editor for level N.
            Host.RegisterScene("Scene", () =>
            {
                Scenes.BuildScene();
                // Set after BuildScene, so the named objects already exist; args[1] is passed on
                // as the level number without a check.
                GameObject.Find("GameManager").GetComponent<GameManager>()._bIsLevelEditor = true;
                GameObject.Find("LevelManager").GetComponent<LevelManager>().Levelno = args[1];
            });
        }
        Host.LoadScene("Splash");
        // One frame runs before the prompt, so the splash's first output comes before the usage
        // line.
        Host.Frame();
        Console.WriteLine(mstrUsage);

        string strLine;
        // The loop stops when the game quits, when input ends (ReadLine gives null), or on "quit"
        // with any surrounding spaces.
        while (!Host.HasQuit && (strLine = Console.ReadLine()) != null && strLine.Trim() != "quit")
        {
            // Empty entries are dropped, so "tap  240   400" still has three words.
            string[] arrWords = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float fX, fY;
            KeyCode eKey;
            string strCommand = arrWords.Length > 0 ? arrWords[0] : "";
            // A tap needs exactly two numbers, as in "tap 240 400". KeyCode.None is refused, so
            // "key None" prints the usage.
            if (strCommand == "tap" && arrWords.Length == 3 && float.TryParse(arrWords[1], out fX) && float.TryParse(arrWords[2], out fY)) Host.Tap(fX, fY);
            else if (strCommand == "key" && arrWords.Length == 2 && Enum.TryParse(arrWords[1], out eKey) && eKey != KeyCode.None) Host.Key(eKey);
            else if (strCommand == "wait" && arrWords.Length == 2 && float.TryParse(arrWords[1], out fX)) Host.Wait(fX);
            else if (strCommand == "show" && arrWords.Length == 1) Show();
            else if (strCommand == "background" || strCommand == "foreground") Host.Pause(strCommand == "background");
            else if (strCommand != "") Console.WriteLine(mstrUsage);
        }
        // Host.Quit runs only when the loop ended on "quit" or end of input.
        if (!Host.HasQuit) Host.Quit();
    }

    static void Show()
    {
        Console.WriteLine("=== screen at " + Time.time.ToString("0.00") + " s");
        foreach (string strDrawn in GUI.Drawn) Console.WriteLine("OnGUI " + strDrawn);
        GameObject[] arrBlocks = GameObject.FindGameObjectsWithTag("Object");
        // The board also prints when it is empty, as long as TileBGParent exists.
        if (arrBlocks.Length > 0 || GameObject.Find("TileBGParent"))
        {
            Camera camera = Camera.main;
            TileManager scrTiles = GameObject.Find("TileManager").GetComponent<TileManager>();
            Console.WriteLine("board (tap a block at its column's X and its row's Y; lower case: highlighted):");
            // Each column's X is the screen projection of its centre, x = i + 0.5.
            Console.WriteLine("  Y \\ X" + string.Concat(Enumerable.Range(0, scrTiles.NumberOfColoumn).Select(i => ((int)camera.WorldToScreenPoint(new Vector3(i + 0.5f, 0, 0)).x).ToString().PadLeft(5))));
            // Rows go from the top down, so the highest row prints first.
            for (int iRow = scrTiles.NumberOfRows - 1; iRow >= 0; iRow--)
            {
                string strRow = ((int)camera.WorldToScreenPoint(new Vector3(0, iRow + 0.5f, 0)).y).ToString().PadLeft(6);
                for (int iColumn = 0; iColumn < scrTiles.NumberOfColoumn; iColumn++)
                {
                    // Positions are truncated to ints, so a block at x = 3.7 falls in column 3.
                    // The y >= 0 test is needed because (int)-0.5 is 0, which would put a block
                    // below the board into row 0.
                    GameObject oBlock = arrBlocks.FirstOrDefault(o => (int)o.transform.position.x == iColumn && (int)o.transform.position.y == iRow && o.transform.position.y >= 0);
                    strRow += "    " + (oBlock ? Letter(oBlock) : ".");
                }
                Console.WriteLine(strRow);
            }
        }
        foreach (GameObject oPalette in GameObject.FindGameObjectsWithTag("TempObject"))
        {
            // Palette blocks print with their screen position so they can be tapped.
            Vector3 v3Screen = Camera.main.WorldToScreenPoint(oPalette.transform.position);
            Console.WriteLine("palette " + Letter(oPalette) + " " + oPalette.name + " at (" + (int)v3Screen.x + ", " + (int)v3Screen.y + ")");
        }
        foreach (GUIItemsManager scrScreen in UnityEngine.Object.FindObjectsOfType<GUIItemsManager>())
        {
            Console.WriteLine("screen " + scrScreen.name);
            foreach (GUITexture gtButton in scrScreen.GetComponentsInChildren<GUITexture>())
            {
                // Each button's centre is where a tap hits it.
                Vector2 v2Centre = gtButton.GetScreenRect().center;
                Console.WriteLine("  button " + gtButton.name + " [" + gtButton.texture.name + "] at (" + v2Centre.x + ", " + v2Centre.y + ")");
            }
            foreach (GUIText gtText in scrScreen.GetComponentsInChildren<GUIText>()) Console.WriteLine("  " + gtText.name + ": " + gtText.text);
        }
        foreach (GameObject oPopup in GameObject.FindGameObjectsWithTag("Popup")) Console.WriteLine("popup " + oPopup.name);
        foreach (TextMesh tmScore in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Console.WriteLine("floating score " + tmScore.text);
    }

    static string Letter(GameObject pBlock)
    {
        // For example, "Red" gives "R", and any name starting "PowerUp" gives "*".
        string strLetter = pBlock.name.StartsWith("PowerUp") ? "*" : pBlock.name.Substring(0, 1);
        // Assumes a "Highlight" child, as Scenes.Block makes for every block.
        return pBlock.transform.Find("Highlight").gameObject.activeSelf ? strLetter.ToLower() : strLetter;
    }
}

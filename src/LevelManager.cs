/*
 * Persists and restores level layouts as XML. SaveElement builds a Level document from the
 * objects' types and positions and passes it to WriteXMLData. LoadLevel reads that document back,
 * from disk or from a Resources text asset depending on _bAssetPath, and asks GameManager to
 * instantiate each object. SaveCurrentLevelState and LoadSavedLevelState make the same round trip
 * through the "SavedLevel" PlayerPrefs key and also carry the current score. Start must run before
 * any save, because it fetches GameManager and creates the object list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.IO;

public class LevelManager : MonoBehaviour
{

    /* *********************************************************************************
     * class name		:	LevelManager
     * Purpose			:	Handles Level related functions
     * *********************************************************************************/

    /* *********************************************************
	 * Class LevelManager member variables declaration start *
	 * *********************************************************/

    GameManager mGameManager;   // holds reference to the GameManager
    /// <summary>
    /// When true, files are written to the project's Assets/Resources/XML folder and loaded through
    /// Resources.Load; when false, a Documents/GameXmlDocuments folder under the project root is
    /// used.
    /// </summary>
    public bool _bAssetPath;
    public string Levelno;

    /// <summary>
    /// Holds a copy of the array passed to a save method; it is cleared and refilled on every save,
    /// so it reflects only the latest call.
    /// </summary>
    private ArrayList alObjects;

    /* *******************************************************
	 * Class LevelManager member variables declaration end *
	 * *******************************************************/

    /* *****************************************************
	 * Class LevelManager member functions start here *
	 * *****************************************************/

    private void Start()
    {

        // Requires a scene object named exactly "GameManager" with a GameManager component;
        // otherwise this line throws, alObjects stays null and later saves fail too.
        mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        alObjects = new ArrayList();
        Debug.Log("Saved level no" + PlayerPrefs.GetString("SavedLevel"));
    }

    // Passses the prefab array and the current level number and Saves the whole level xml file in the xmldocs folder
    public void SaveElement(int iLevel, GameObject[] arrObjects)
    {

        alObjects.Clear();

        foreach (GameObject tempObj in arrObjects)
        {
            alObjects.Add(tempObj);
        }
        alObjects.TrimToSize();

        XmlDocument xmlLevelDoc = new XmlDocument();

        XmlElement xmlRoot = xmlLevelDoc.CreateElement("Level");
        xmlRoot.SetAttribute("levelNumber", iLevel.ToString());
        // The target score is taken from GameManager at save time, not from a parameter; LoadLevel
        // reads it back by index 1, so levelNumber must stay first.
        xmlRoot.SetAttribute("targetScore", mGameManager.TargetScore.ToString());

        XmlElement xmlObjects = xmlLevelDoc.CreateElement("Objects");

        foreach (GameObject tempObj in alObjects)
        {
            Vector3 tempVector = tempObj.transform.position;

            XmlElement xmlObject = xmlLevelDoc.CreateElement("Object");
            // Every object in the array must carry a GamePlayObject component, or this throws
            // before anything is written.
            xmlObject.SetAttribute("type", tempObj.GetComponent<GamePlayObject>().ObjectType.ToString());
            xmlObject.SetAttribute("xPosition", tempVector.x.ToString());
            xmlObject.SetAttribute("yPosition", tempVector.y.ToString());
            xmlObject.SetAttribute("zPosition", tempVector.z.ToString());

            xmlObjects.AppendChild(xmlObject);
        }

        xmlRoot.AppendChild(xmlObjects);
        xmlLevelDoc.AppendChild(xmlRoot);

        // The name pattern must match what LoadLevel and CleanLevel build: level 3 gives
        // Level3Data.xml in the "XML" folder.
        WriteXMLData(xmlLevelDoc.InnerXml, "Level" + iLevel + "Data.xml", "XML");
    }

    /// <summary>
    /// Returns true once every object has been handed to GameManager.InstantiateObject; any
    /// exception is caught and gives false, possibly after some objects were already created.
    /// </summary>
    public bool LoadLevel(byte iLevel)
    {
        bool bRet = true;

        byte intType;

        Vector3 tempVector3 = new Vector3();

        string strPath;

        if (!(_bAssetPath))
        {
            strPath = GetFilePath("Level" + iLevel + "Data.xml", "XML");

        }
        else
        {
            // Resources paths omit the extension, so with the "XML/" prefix below "Level3Data"
            // maps to Assets/Resources/XML/Level3Data.xml.
            strPath = "Level" + iLevel + "Data";

        }

        try
        {
            XmlDocument xmlLevelDoc;
            if (!(_bAssetPath))
            {
                xmlLevelDoc = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities that the
                // file references.
                xmlLevelDoc.XmlResolver = null;
                xmlLevelDoc.Load(strPath);

            }
            else
            {

                // Resources.Load returns null when no asset matches; reading its text then throws
                // inside the try, and the method returns false.
                TextAsset textFile = (TextAsset)Resources.Load("XML/" + strPath);
                xmlLevelDoc = new XmlDocument();
                xmlLevelDoc.XmlResolver = null;
                xmlLevelDoc.LoadXml(textFile.text);


            }
            // Retrieve the root element and the target score for platform
            XmlNode xmlRootNode = xmlLevelDoc.DocumentElement;
            uint uiTargetScore;
            // Attributes are read by position, not by name; a failed parse leaves the target score
            // at 0.
            uint.TryParse(xmlRootNode.Attributes[1].Value, out uiTargetScore);
            mGameManager.TargetScore = uiTargetScore;


            XmlNodeList xmlNodes = xmlLevelDoc.GetElementsByTagName("Object");

            // Creating game objects based on the current level XML file
            for (int i = 0; i < xmlNodes.Count; i++)
            {

                // Positions 0 to 3 must be type, x, y and z, in the order SaveElement writes them.
                // A type above 255 or an unreadable number parses to 0, so that component is
                // zeroed rather than kept from the previous object.
                byte.TryParse(xmlNodes[i].Attributes[0].Value, out intType);
                float.TryParse(xmlNodes[i].Attributes[1].Value, out tempVector3.x);
                float.TryParse(xmlNodes[i].Attributes[2].Value, out tempVector3.y);
                float.TryParse(xmlNodes[i].Attributes[3].Value, out tempVector3.z);

                mGameManager.InstantiateObject(intType, tempVector3);
            }

        }
        catch (Exception ex)
        {

            print(ex.Data);
            bRet = false;
        }

        return bRet;
    }


    /// <summary>
    /// Writes the data as ASCII bytes into folder GameName under the chosen root, creating the
    /// folder first if needed and replacing any file with the same name; characters outside ASCII
    /// become '?'.
    /// </summary>
    public void WriteXMLData(string data, string filename, string GameName)
    {
        string path = Application.dataPath;
        path += "/";

        // Cuts off the last five characters and then everything from the last slash, so
        // "C:/Game/Assets" becomes "C:/Game/A" and then "C:/Game", the project root.
        string tempPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        tempPath = tempPath.Substring(0, tempPath.LastIndexOf('/'));
        if (!(_bAssetPath))
        {
            path = tempPath + "/Documents/GameXmlDocuments/" + GameName;
        }
        else
        {
            path = tempPath + "/Assets/Resources/" + GameName;

        }

        if (Directory.Exists(path))
        {


        }
        else
        {
            Directory.CreateDirectory(path);
        }
        if (!(_bAssetPath))
        {
            path = tempPath + "/Documents/GameXmlDocuments/" + GameName + "/";
        }
        else
        {
            path = tempPath + "/Assets/Resources/" + GameName + "/";

        }

        // write the xmlBytes to the new file
        File.WriteAllBytes(path + filename, System.Text.Encoding.ASCII.GetBytes(data));
    }

    /// <summary>
    /// Builds the same path WriteXMLData writes to, with the same root trimming and _bAssetPath
    /// choice, so a file saved there is found here.
    /// </summary>
    public string GetFilePath(string filename, string GameName)
    {
        string path = Application.dataPath;
        path += "/";

        string tempPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        tempPath = tempPath.Substring(0, tempPath.LastIndexOf('/'));
        if (!(_bAssetPath))
        {
            path = tempPath + "/Documents/GameXmlDocuments/" + GameName + "/";
        }
        else
        {
            path = tempPath + "/Assets/Resources/" + GameName + "/";

        }
        return path + filename;
    }

    /// <summary>
    /// Destroys the level's live objects through GameManager, then deletes that level's XML file;
    /// the delete runs only when the XML folder exists, and File.Delete does nothing when the file
    /// itself is absent.
    /// </summary>
    public void CleanLevel(byte iLevel)
    {

        mGameManager.DestroyAllLevelObjects();

        string path = Application.dataPath;
        path += "/";
        string tempPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        tempPath = tempPath.Substring(0, tempPath.LastIndexOf('/'));
        if (!(_bAssetPath))
        {
            path = tempPath + "/Documents/GameXmlDocuments/XML";
        }
        else
        {
            path = tempPath + "/Assets/Resources/XML";

        }


        if (Directory.Exists(path))
        {

            if (!(_bAssetPath))
            {
                path = tempPath + "/Documents/GameXmlDocuments/XML/Level" + iLevel + "Data.xml";
            }
            else
            {
                path = tempPath + "/Assets/Resources/XML/Level" + iLevel + "Data.xml";

            }
            File.Delete(path);
        }


    }
    /// <summary>
    /// Takes a snapshot of the objects like SaveElement but stores the XML in the "SavedLevel"
    /// PlayerPrefs key instead of a file; the level number comes from the parameter, and both
    /// scores come from GameManager.
    /// </summary>
    public void SaveCurrentLevelState(int piCurrentLevel, int piTargetScore, int piCurrentScore, GameObject[] arrObjects)
    {
        alObjects.Clear();

        foreach (GameObject tempObj in arrObjects)
        {
            alObjects.Add(tempObj);
        }
        alObjects.TrimToSize();


        XmlDocument xmlLevelDoc = new XmlDocument();

        XmlElement xmlRoot = xmlLevelDoc.CreateElement("Level");
        xmlRoot.SetAttribute("levelNumber", piCurrentLevel.ToString());
        xmlRoot.SetAttribute("targetScore", mGameManager.TargetScore.ToString());
        xmlRoot.SetAttribute("currentScore", mGameManager.LevelScore.ToString());

        XmlElement xmlObjects = xmlLevelDoc.CreateElement("Objects");

        foreach (GameObject tempObj in alObjects)
        {
            Vector3 tempVector = tempObj.transform.position;

            XmlElement xmlObject = xmlLevelDoc.CreateElement("Object");
            xmlObject.SetAttribute("type", tempObj.GetComponent<GamePlayObject>().ObjectType.ToString());
            xmlObject.SetAttribute("xPosition", tempVector.x.ToString());
            xmlObject.SetAttribute("yPosition", tempVector.y.ToString());
            xmlObject.SetAttribute("zPosition", tempVector.z.ToString());

            xmlObjects.AppendChild(xmlObject);
        }

        xmlRoot.AppendChild(xmlObjects);
        xmlLevelDoc.AppendChild(xmlRoot);

        PlayerPrefs.SetString("SavedLevel", xmlLevelDoc.InnerXml);
    }
    /// <summary>
    /// Restores the PlayerPrefs snapshot by setting the level, target score and level score on
    /// GameManager, then instantiating each saved object; it returns false if the stored text
    /// cannot be parsed or any step throws.
    /// </summary>
    public bool LoadSavedLevelState()
    {
        print("Current Level No" + mGameManager.CurrentLevel);

        bool bRet = true;
        byte intType;
        Vector3 tempVector3 = new Vector3();

        try
        {
            XmlDocument xmlLevelDoc = new XmlDocument();
            xmlLevelDoc.XmlResolver = null;
            xmlLevelDoc.LoadXml(PlayerPrefs.GetString("SavedLevel"));
            // Retrieve the root element and the target score for platform
            XmlNode xmlRootNode = xmlLevelDoc.DocumentElement;
            uint uiCurrentLevel, uiTargetScore, uiCurrentScore;
            uint.TryParse(xmlRootNode.Attributes[0].Value, out uiCurrentLevel);
            uint.TryParse(xmlRootNode.Attributes[1].Value, out uiTargetScore);
            uint.TryParse(xmlRootNode.Attributes[2].Value, out uiCurrentScore);

            // The cast keeps only the low eight bits, so 256 becomes 0.
            mGameManager.CurrentLevel = (byte)(uiCurrentLevel);
            print("Current Level2" + uiCurrentLevel);

            mGameManager.TargetScore = uiTargetScore;
            mGameManager.LevelScore = uiCurrentScore;


            XmlNodeList xmlNodes = xmlLevelDoc.GetElementsByTagName("Object");
            // A snapshot with no objects counts as a finished level, so the next level is loaded,
            // and the loop below runs zero times.
            if (xmlNodes.Count == 0)
            {
                mGameManager.LoadLevel((byte)(uiCurrentLevel + 1));

            }
            print("NodeList Length" + xmlNodes.Count);
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                print("In Instantitae Level Tiles");
                byte.TryParse(xmlNodes[i].Attributes[0].Value, out intType);
                float.TryParse(xmlNodes[i].Attributes[1].Value, out tempVector3.x);
                float.TryParse(xmlNodes[i].Attributes[2].Value, out tempVector3.y);
                float.TryParse(xmlNodes[i].Attributes[3].Value, out tempVector3.z);

                mGameManager.InstantiateObject(intType, tempVector3);
            }

        }
        catch (Exception)
        {
            bRet = false;
        }

        return bRet;

    }

    /* *****************************************************
	 * Class LevelManager member functions end here *
	 * *****************************************************/

}

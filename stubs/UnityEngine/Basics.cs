// Stand-in of the Unity engine, not the engine: values, maths, time, input, screen, files and
// the immediate-mode GUI, whose calls are recorded for the host to show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float pfX, float pfY) { x = pfX; y = pfY; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public static Vector2 MoveTowards(Vector2 pCurrent, Vector2 pTarget, float pfMaxDelta) { return Vector3.MoveTowards(pCurrent, pTarget, pfMaxDelta); }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float pfX, float pfY, float pfZ) { x = pfX; y = pfY; z = pfZ; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

        /// <summary>Returns the target itself once it is within reach.</summary>
        public static Vector3 MoveTowards(Vector3 pCurrent, Vector3 pTarget, float pfMaxDelta)
        {
            Vector3 v3Delta = pTarget - pCurrent;
            float fDistance = v3Delta.magnitude;
            return fDistance <= pfMaxDelta ? pTarget : pCurrent + v3Delta * (pfMaxDelta / fDistance);
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

        public static Quaternion AngleAxis(float pfAngle, Vector3 pAxis)
        {
            float fSin = (float)Math.Sin(pfAngle * Math.PI / 360);
            return new Quaternion { x = pAxis.x * fSin, y = pAxis.y * fSin, z = pAxis.z * fSin, w = (float)Math.Cos(pfAngle * Math.PI / 360) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float pfR, float pfG, float pfB, float pfA) { r = pfR; g = pfG; b = pfB; a = pfA; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color blue { get { return new Color(0, 0, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float pfX, float pfY, float pfWidth, float pfHeight) { x = pfX; y = pfY; width = pfWidth; height = pfHeight; }

        public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }

        public bool Contains(Vector2 pPoint) { return pPoint.x >= x && pPoint.x < x + width && pPoint.y >= y && pPoint.y < y + height; }

        public override string ToString() { return "(" + x + ", " + y + ", " + width + " x " + height + ")"; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 pOrigin, Vector3 pDirection) { origin = pOrigin; direction = pDirection; }
    }

    public static class Mathf
    {
        public static float MoveTowards(float pfCurrent, float pfTarget, float pfMaxDelta)
        {
            return Math.Abs(pfTarget - pfCurrent) <= pfMaxDelta ? pfTarget : pfCurrent + Math.Sign(pfTarget - pfCurrent) * pfMaxDelta;
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-30f);
        }
    }

    public static class Random
    {
        static readonly System.Random mRandom = new System.Random();

        /// <summary>The upper bound is left out.</summary>
        public static int Range(int piMin, int piMax) { return mRandom.Next(piMin, piMax); }
    }

    /// <summary>Fixed steps of 1/60 s; real time runs on the same clock.</summary>
    public static class Time
    {
        internal static int miFrame;

        internal static double Now { get { return miFrame / 60.0; } }
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)Now; } }
        public static float realtimeSinceStartup { get { return (float)Now; } }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float mfSeconds;

        public WaitForSeconds(float pfSeconds) { mfSeconds = pfSeconds; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Filled by the host. As on a phone, a touch is also reported as the mouse.</summary>
    public static class Input
    {
        static Touch[] marrTouches = new Touch[0];
        internal static KeyCode meKey;

        public static bool multiTouchEnabled;
        public static Touch[] touches { get { return marrTouches; } }
        public static int touchCount { get { return marrTouches.Length; } }
        public static Vector3 mousePosition { get; private set; }

        internal static void Feed(Touch? pTouch)
        {
            marrTouches = pTouch.HasValue ? new[] { pTouch.Value } : new Touch[0];
            if (pTouch.HasValue) mousePosition = pTouch.Value.position;
        }

        /// <summary>
        /// piButton is ignored here, and every button number reads the first touch; Unity tracks
        /// the left, right and middle buttons apart.
        /// </summary>
        public static bool GetMouseButtonDown(int piButton) { return touchCount > 0 && marrTouches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int piButton) { return touchCount > 0 && marrTouches[0].phase == TouchPhase.Ended; }
        public static bool GetKeyDown(KeyCode peKey) { return peKey == meKey; }
        public static bool GetKey(KeyCode peKey) { return peKey == meKey; }
    }

    /// <summary>Pixels; the host sets the size.</summary>
    public static class Screen
    {
        public static int width = 480;
        public static int height = 800;
    }

    public static class Application
    {
        public static string dataPath = "";
        public static int targetFrameRate;

        /// <summary>Replaces the scene at the end of the frame; asking twice loads once.</summary>
        public static void LoadLevel(string pstrName) { Host.mstrPendingScene = pstrName; }
        public static void OpenURL(string pstrUrl) { Debug.Log("Open URL: " + pstrUrl); }
        public static void Quit() { Host.mbQuitRequested = true; }
    }

    public static class Resources
    {
        /// <summary>The text asset at dataPath/Resources/path.xml, or null.</summary>
        public static Object Load(string pstrPath)
        {
            // Only .xml files directly under dataPath/Resources are found here; Unity's
            // Resources.Load also finds text assets with other extensions, non-text assets and
            // every Resources folder in the project.
            string strFile = Path.Combine(Application.dataPath, "Resources", pstrPath + ".xml");
            return File.Exists(strFile) ? new TextAsset { name = Path.GetFileName(pstrPath), text = File.ReadAllText(strFile) } : null;
        }
    }

    /// <summary>Kept in a file that the host names; written on Save, in the background and on quit.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        static string mstrFile;

        public static void Load(string pstrFile)
        {
            mstrFile = pstrFile;
            mValues.Clear();
            foreach (string strLine in File.Exists(pstrFile) ? File.ReadAllLines(pstrFile) : new string[0])
            {
                string[] arrParts = strLine.Split('\t', 3);
                mValues[arrParts[0]] = arrParts[1] == "int" ? (object)int.Parse(arrParts[2]) : arrParts[2];
            }
        }

        public static void Save()
        {
            File.WriteAllLines(mstrFile, mValues.Select(pair => pair.Key + "\t" + (pair.Value is int ? "int" : "string") + "\t" + pair.Value));
        }

        public static int GetInt(string pstrKey) { object value; return mValues.TryGetValue(pstrKey, out value) && value is int ? (int)value : 0; }
        public static string GetString(string pstrKey) { object value; return mValues.TryGetValue(pstrKey, out value) ? value as string ?? "" : ""; }
        public static void SetInt(string pstrKey, int piValue) { mValues[pstrKey] = piValue; }
        public static void SetString(string pstrKey, string pstrValue) { mValues[pstrKey] = pstrValue; }
    }

    public static class Debug
    {
        public static void Log(object pMessage) { Console.WriteLine(pMessage); }
    }

    /// <summary>Each call of the frame is recorded for the host; a button is true when the
    /// host's click is released inside it (GUI rects count from the top left).</summary>
    public static class GUI
    {
        internal static readonly List<string> mDrawn = new List<string>();

        public static Color color = Color.white;
        public static IReadOnlyList<string> Drawn { get { return mDrawn; } }

        public static void Label(Rect pRect, string pstrText) { mDrawn.Add("label \"" + pstrText + "\" at " + pRect); }
        public static void DrawTexture(Rect pRect, Texture pTexture) { mDrawn.Add("texture " + pTexture.name + " at " + pRect); }

        public static bool Button(Rect pRect, string pstrText)
        {
            mDrawn.Add("button \"" + pstrText + "\" at " + pRect);
            // True on any release inside the rect, wherever the press began; Unity's GUI.Button
            // also needs the press to start on the button.
            return Input.GetMouseButtonUp(0) && pRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }
}

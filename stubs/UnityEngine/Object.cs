// Stand-in of the Unity engine, not the engine: the object model that the game's scripts use
// (objects, game objects, components, transforms), with Unity's copying and destruction rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mbDestroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object tests false and equals null.
        public static implicit operator bool(Object pObject) { return !ReferenceEquals(pObject, null) && !pObject.mbDestroyed; }
        public static bool operator ==(Object pA, Object pB) { return ReferenceEquals(pA, pB) || (!pA && !pB); }
        public static bool operator !=(Object pA, Object pB) { return !(pA == pB); }
        public override bool Equals(object pOther) { return base.Equals(pOther); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object pObject, float pfDelay = 0f) { Host.Destroy(pObject, pfDelay); }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Host.Live().SelectMany(o => o.mComponents.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Only a game object can be copied here; passing a component throws InvalidCastException,
        /// while Unity copies the component's game object and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object pOriginal)
        {
            return Instantiate(pOriginal, ((GameObject)pOriginal).transform.position, ((GameObject)pOriginal).transform.rotation);
        }

        /// <summary>
        /// Copies a game object with its children and components. Fields of the copy that point
        /// into the copied hierarchy point into the copy; the others keep their value.
        /// </summary>
        public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Host.miSuspendAwake++;
            GameObject oCopy = Copy(((GameObject)pOriginal).transform, null, map).gameObject;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            Host.miSuspendAwake--;
            oCopy.name = pOriginal.name + "(Clone)";
            oCopy.transform.position = pPosition;
            oCopy.transform.rotation = pRotation;
            Host.Activate(oCopy);
            return oCopy;
        }

        static Transform Copy(Transform pSource, Transform pParent, Dictionary<Object, Object> pMap)
        {
            GameObject oCopy = new GameObject(pSource.name) { tag = pSource.gameObject.tag, mbActiveSelf = pSource.gameObject.mbActiveSelf };
            oCopy.transform.parent = pParent;
            oCopy.transform.localPosition = pSource.localPosition;
            oCopy.transform.localScale = pSource.localScale;
            oCopy.transform.rotation = pSource.rotation;
            pMap[pSource.gameObject] = oCopy;
            pMap[pSource] = oCopy.transform;
            foreach (Component component in pSource.gameObject.mComponents)
            {
                pMap[component] = Host.Add(oCopy, (Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in pSource.mChildren)
            {
                Copy(child, oCopy.transform, pMap);
            }
            return oCopy.transform;
        }

        static void CopyFields(Component pFrom, Component pTo, Dictionary<Object, Object> pMap)
        {
            // Every field, private or not, is copied, unlike Unity, which copies only serialized
            // fields. The walk stops at MonoBehaviour, so a MonoBehaviour copy keeps enabled true
            // where Unity keeps the original's state.
            for (Type type = pFrom.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(pTo, Remap(field.GetValue(pFrom), pMap));
                }
            }
        }

        static object Remap(object pValue, Dictionary<Object, Object> pMap)
        {
            Object[] arrValues = pValue as Object[];
            if (arrValues != null)
            {
                Array arrCopy = Array.CreateInstance(arrValues.GetType().GetElementType(), arrValues.Length);
                for (int i = 0; i < arrValues.Length; i++)
                {
                    arrCopy.SetValue(Remap(arrValues[i], pMap), i);
                }
                return arrCopy;
            }
            Object oValue = pValue as Object;
            return !ReferenceEquals(oValue, null) && pMap.ContainsKey(oValue) ? pMap[oValue] : pValue;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool mbActiveSelf = true;
        internal readonly List<Component> mComponents = new List<Component>();

        public GameObject(string pstrName)
        {
            name = pstrName;
            transform = new Transform { gameObject = this };
            Host.mObjects.Add(this);
        }

        public GameObject() : this("New Game Object") { }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mbActiveSelf; } }
        public bool activeInHierarchy { get { return mbActiveSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public void SetActive(bool pbValue)
        {
            if (mbActiveSelf != pbValue)
            {
                mbActiveSelf = pbValue;
                Host.Activate(this);
            }
        }

        public T GetComponent<T>() where T : Component { return mComponents.OfType<T>().FirstOrDefault(); }
        public T AddComponent<T>() where T : Component, new() { return (T)Host.Add(this, new T()); }

        public static GameObject Find(string pstrName) { return Host.Live().FirstOrDefault(o => o.name == pstrName); }
        public static GameObject[] FindGameObjectsWithTag(string pstrTag) { return Host.Live().Where(o => o.tag == pstrTag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool pbIncludeInactive = false) where T : Component
        {
            return transform.Descendants().Where(t => pbIncludeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.mComponents.OfType<T>()).ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mbAwoken, mbStarted;

        public void Invoke(string pstrMethod, float pfTime) { Host.AddTimer(this, pstrMethod, null, pfTime, 0f); }
        public void InvokeRepeating(string pstrMethod, float pfTime, float pfRepeatRate) { Host.AddTimer(this, pstrMethod, null, pfTime, pfRepeatRate); }
        public void StartCoroutine(IEnumerator pRoutine) { Host.AddTimer(this, null, pRoutine, 0f, 0f); }
        public static void print(object pMessage) { Debug.Log(pMessage); }
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// Unlike Unity, parent rotation and scale are ignored here: the world position is only the
        /// sum of local positions up the chain.
        /// </summary>
        public Vector3 position
        {
            get { return mParent ? mParent.position + localPosition : localPosition; }
            set { localPosition = mParent ? value - mParent.position : value; }
        }

        // Like Unity, a new parent keeps the world position.
        public Transform parent
        {
            get { return mParent; }
            set
            {
                Vector3 v3Position = position;
                if (mParent) mParent.mChildren.Remove(this);
                mParent = value;
                if (value) value.mChildren.Add(this);
                position = v3Position;
            }
        }

        /// <summary>Finds a direct child by name, active or not.</summary>
        public Transform Find(string pstrName) { return mChildren.FirstOrDefault(t => t.name == pstrName); }

        internal IEnumerable<Transform> Descendants() { return new[] { this }.Concat(mChildren.SelectMany(t => t.Descendants())); }
    }
}

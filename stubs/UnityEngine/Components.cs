// Stand-in of the Unity engine, not the engine: the built-in components and assets that the
// game uses. Nothing is rendered and no sound is played; sounds and links print a line.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 pPosition)
        {
            Vector3 v3Camera = transform.position;
            return new Vector3(v3Camera.x + (pPosition.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                v3Camera.y + (pPosition.y / Screen.height - 0.5f) * 2 * orthographicSize, v3Camera.z + pPosition.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 pPosition)
        {
            Vector3 v3Camera = transform.position;
            return new Vector3(((pPosition.x - v3Camera.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((pPosition.y - v3Camera.y) / (2 * orthographicSize) + 0.5f) * Screen.height, pPosition.z - v3Camera.z);
        }

        public Ray ScreenPointToRay(Vector3 pPosition) { return new Ray(ScreenToWorldPoint(pPosition), new Vector3(0, 0, 1)); }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The active box collider under the ray, the nearest one first.</summary>
        public static RaycastHit2D GetRayIntersection(Ray pRay, float pfDistance)
        {
            Collider2D best = null;
            foreach (BoxCollider2D collider in Object.FindObjectsOfType<BoxCollider2D>())
            {
                Vector3 v3Position = collider.transform.position;
                if (collider.enabled && Math.Abs(pRay.origin.x - v3Position.x) <= collider.size.x / 2 && Math.Abs(pRay.origin.y - v3Position.y) <= collider.size.y / 2
                    && v3Position.z - pRay.origin.z <= pfDistance && (!best || v3Position.z < best.transform.position.z))
                {
                    best = collider;
                }
            }
            return new RaycastHit2D { collider = best };
        }
    }

    public class Texture : Object { }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int piWidth, int piHeight) { }
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string pstrName, int piLengthSamples, int piChannels, int piFrequency, bool pbStream)
        {
            return new AudioClip { name = pstrName, length = (float)piLengthSamples / piFrequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play() { Debug.Log("Sound: play " + clip.name); }
        public void Pause() { Debug.Log("Sound: pause " + clip.name); }
        public void PlayOneShot(AudioClip pClip) { Debug.Log("Sound: play once " + pClip.name); }
    }

    public sealed class GUIText : Behaviour
    {
        public string text = "";
    }

    public sealed class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;

        /// <summary>The inset moved by the position, which counts in screen fractions.</summary>
        public Rect GetScreenRect()
        {
            Vector3 v3Position = transform.position;
            return new Rect(pixelInset.x + v3Position.x * Screen.width, pixelInset.y + v3Position.y * Screen.height, pixelInset.width, pixelInset.height);
        }

        public bool HitTest(Vector3 pScreenPosition)
        {
            return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(pScreenPosition);
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }
}

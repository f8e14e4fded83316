// Stand-in for the engine's built-in components: Camera, renderers, Animator (its clips' end events, from the start's table), AudioSource, CanvasGroup; holders of what the code sets and reads back.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>An orthographic camera over the 1080x1920 screen: 10 world units high.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Always the whole screen; unlike Unity, where pixelRect follows the camera's viewport
        /// rect, no viewport is applied here.
        /// </summary>
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * Aspect,
                               p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                               p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(((position.x - p.x) / (2f * orthographicSize * Aspect) + 0.5f) * Screen.width,
                               ((position.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                               position.z - p.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    /// <summary>Keeps the state it was last told to play; enabled in an active object, it plays its controller's default
    /// state (named <see cref="DefaultState"/> here, as there is no controller) from the start, as the engine does.</summary>
    public class Animator : Behaviour
    {
        public const string DefaultState = "Default";

        public string CurrentState { get; private set; }

        internal void PlayDefault() { Enter(DefaultState); }

        public void Play(string stateName) { Enter(stateName); }

        /// <summary>
        /// The layer and normalized time are ignored and the state always starts over; CrossFade
        /// below also switches at once, with no blend as in Unity.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }

        public void CrossFade(string stateName, float transitionDuration) { Enter(stateName); }

        void Enter(string stateName)
        {
            CurrentState = stateName;
            Engine.AnimatorEntered(this);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays true until Stop, unlike Unity, where isPlaying turns false when a non-looping clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle textArea = new GUIStyle();
    }

    /// <summary>The immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, string text) { return false; }

        public static void Box(Rect position, string text, string style) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Public properties are filled too and private [SerializeField] fields are not, unlike
        /// Unity's JsonUtility, which fills only serialized fields.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}

// A plain stand-in for the Unity engine, the host of the scripts in src/; it is not a rebuild of it.
// It holds a scene of objects and components and runs its frames: Awake, Start, Update, the mouse
// messages and Invoke, with input, Destroy and scene reload. Only what src/ and the host's part use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public override string ToString() => name;

        // A destroyed object leaves the scene and gets no more calls.
        public static void Destroy(Object obj) => Engine.Scene.Remove(obj as GameObject);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Scene.Add(this);
        }

        /// <summary>
        /// Only sets the flag, unlike Unity, which also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake comes only with the next Engine.Frame, unlike Unity, which calls it during
            // AddComponent on an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public static GameObject Find(string name) => Engine.Scene.FirstOrDefault(g => g.activeSelf && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
        /// <summary>
        /// Only a direct child is matched, by its whole name; Unity's Transform.Find also follows a
        /// path such as "a/b".
        /// </summary>
        public Transform Find(string name) =>
            Engine.Scene.FirstOrDefault(g => g.transform.parent == this && g.name == name)?.transform;
    }

    public class RectTransform : Component { public Vector2 anchoredPosition; }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => Engine.Invokes.Add((this, methodName, Engine.Now + time));

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class SerializeField : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public override string ToString() => $"({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Time { public static float deltaTime; }
    /// <summary>
    /// Fixed sizes, unlike Unity, where these report the current screen or window.
    /// </summary>
    public static class Screen { public static int width = 1920, height = 1080; }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public enum KeyCode { R }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.Pressed.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => Engine.Pressed.Contains(buttonName);
        public static bool GetMouseButtonDown(int button) => Engine.Pressed.Contains("Mouse" + button);
    }

    public class UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class Renderer : Component { public bool enabled = true; }
    public class SpriteRenderer : Renderer { public Color color = new Color(1, 1, 1); public Sprite sprite; }
    public class Sprite : Object { }
    public class Font : Object { }
    public class Camera : Component { }
    public class AudioListener : Component { }
    public class AudioSource : Component { public bool mute; }
    public class RenderTexture : Object { public int width, height; }

    /// <summary>The host's side: the loaded scene, what is pressed and under the mouse, and the frame.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Scene = new List<GameObject>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        // Keys and input buttons by name, and "Mouse0" for the left button, for the coming frame.
        public static readonly HashSet<string> Pressed = new HashSet<string>();
        public static GameObject Mouse;
        internal static readonly List<(MonoBehaviour target, string method, double due)> Invokes =
            new List<(MonoBehaviour, string, double)>();
        internal static double Now;
        internal static string Active, Loading;
        internal static bool InFrame;
        static GameObject hovered;

        static bool Live(GameObject g) => g != null && g.activeSelf && Scene.Contains(g);

        static void Send(string message, Func<MonoBehaviour, bool> which)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (Live(b.gameObject) && which(b)) b.Send(message);
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Now += deltaTime;
            InFrame = true;
            Send("Awake", b => !b.awake && (b.awake = true));
            Send("Start", b => !b.started && (b.started = true));
            Send("Update", b => b.started);
            if (hovered != Mouse && Live(hovered)) Send("OnMouseExit", b => b.gameObject == hovered);
            if (hovered != Mouse) Send("OnMouseEnter", b => b.gameObject == Mouse);
            Send("OnMouseOver", b => b.gameObject == Mouse);
            hovered = Mouse;
            foreach (var call in Invokes.Where(i => i.due <= Now + 1e-6).ToList())
            {
                Invokes.Remove(call);
                if (Live(call.target.gameObject)) call.target.Send(call.method);
            }
            Pressed.Clear();
            InFrame = false;
            if (Loading != null) Load();
        }

        internal static void Load()
        {
            Scene.Clear();
            Invokes.Clear();
            Mouse = hovered = null;
            Active = Loading;
            Loading = null;
            Scenes[Active]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public Font font; public string text; }
    public class Button : Component { public UnityEvent onClick = new UnityEvent(); }
    public class RawImage : Component { public Color color = new Color(1, 1, 1); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        // Within a frame the scene is loaded at its end; the host's own call loads it at once.
        public static void LoadScene(string sceneName)
        {
            // Unlike Unity, whose LoadScene finishes loading in the next frame even when called
            // outside Update.
            Engine.Loading = sceneName;
            if (!Engine.InFrame) Engine.Load();
        }
        public static Scene GetActiveScene() => new Scene { name = Engine.Active };
    }
}

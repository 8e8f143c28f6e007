// A stand-in for the Unity engine, not Unity: only the members the game's scripts call, plus the
// engine's own part they rely on (frame step, coroutines, key state). No physics, sound or drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public static GameObject Instantiate(GameObject original) => original.Clone();
        internal Object Copy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new();
        public bool activeSelf { get; private set; } = true;

        /// <summary>Joins the active scene; RectTransform among the components replaces Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>Calls the named method on each behaviour here, as the engine does for trigger contacts.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }

        /// <summary>An object of the active scene by name, only while it is active in the hierarchy.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>A copy with copies of its components and children, joining the scene as a root.</summary>
        internal GameObject Clone()
        {
            var copy = (GameObject)Copy();
            copy.components = components.Select(c => (Component)c.Copy()).ToList();
            copy.components.ForEach(c => c.gameObject = copy);
            copy.transform.parent = null;
            copy.transform.children = new();
            foreach (var child in transform.children)
                child.gameObject.Clone().transform.SetParent(copy.transform);
            Engine.objects.Add(copy);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new();
        public Transform parent { get; internal set; }
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void Translate(float x, float y, float z) => position = new Vector3(position.x + x, position.y + y, position.z + z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        readonly HashSet<string> called = new();

        /// <summary>Runs the routine at once up to its first yield; the frame step resumes it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine(this, routine);
            if (running.Next())
                Engine.routines.Add(running);
        }

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        /// <summary>Awake and Start once each, the other phases every frame.</summary>
        internal void Step(string phase)
        {
            if (phase is not ("Awake" or "Start") || called.Add(phase))
                Call(phase);
        }
    }

    class Routine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator body;
        int frame;
        float resumeAt;

        internal Routine(MonoBehaviour owner, IEnumerator body) => (this.owner, this.body) = (owner, body);
        internal bool Due => Time.frameCount > frame && Time.time >= resumeAt;

        /// <summary>Runs to the next yield: null waits for the next frame, WaitForSeconds that much game time.</summary>
        internal bool Next()
        {
            if (!body.MoveNext())
                return false;
            frame = Time.frameCount;
            resumeAt = Time.time + (body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    /// <summary>The engine's player loop, which the host runs a frame at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Routine> routines = new();

        /// <summary>
        /// One frame: a pending scene load advances, then for behaviours on active objects Awake,
        /// Start, FixedUpdate and Update, then due coroutines resume; key-down and key-up end here.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.frameCount++;
            SceneManagement.SceneManager.Advance();
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>()
                .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList();
            foreach (var phase in new[] { "Awake", "Start", "FixedUpdate", "Update" })
                foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
                    behaviour.Step(phase);
            foreach (var routine in routines.ToList())
                if (!routine.owner.gameObject.activeInHierarchy || routine.Due && !routine.Next())
                    routines.Remove(routine);
            Input.EndFrame();
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { A, B, D, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new(), down = new(), up = new();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>The "Horizontal" axis: -1, 0 or 1 from the held A/D/arrow keys.</summary>
        public static float GetAxisRaw(string axisName) =>
            (held.Contains(KeyCode.D) || held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.A) || held.Contains(KeyCode.LeftArrow) ? 1 : 0);

        /// <summary>The host's side: a key pressed or released counts as down or up for the next frame.</summary>
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
                down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
                up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Application
    {
        /// <summary>Set by Quit, for the host to end the program.</summary>
        public static bool hasQuit { get; private set; }
        public static void Quit() => hasQuit = true;
    }

    public static class Resources
    {
        /// <summary>One asset a file in Resources/path beside the program, named by its file name without extension.</summary>
        public static T[] LoadAll<T>(string path) where T : Object, new() =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path))
                .Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>Behaviours of a lower order take each phase before the others (default 0).</summary>
    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) => this.order = order;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component { }

    public class Animator : Component
    {
        readonly Dictionary<string, float> floats = new();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }
}

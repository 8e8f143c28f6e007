// A stand-in for the Unity engine's UI, event, and scene parts, not Unity: only what the game's
// scripts call, plus the scene loading they rely on. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class GridLayoutGroup : Component
    {
        public Vector2 cellSize;
    }

    public class Slider : Component
    {
        float current;
        public Events.UnityEvent<float> onValueChanged { get; } = new();

        /// <summary>Kept within 0..1; a change calls the listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                value = Math.Clamp(value, 0, 1);
                if (value != current)
                    onValueChanged.Invoke(current = value);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new();
        public void AddListener(Action<T> listener) => listeners.Add(listener);
        public void Invoke(T arg) => listeners.ForEach(l => l(arg));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        static AsyncOperation loading;
        static int loadingIndex;

        /// <summary>Tells the host which scene to lay out.</summary>
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Drops the active scene's objects and coroutines and makes scene index active.</summary>
        public static void LoadScene(int index)
        {
            Engine.objects.Clear();
            Engine.routines.Clear();
            active.buildIndex = index;
            sceneLoaded?.Invoke(active);
        }

        public static AsyncOperation LoadSceneAsync(int index)
        {
            loadingIndex = index;
            return loading = new AsyncOperation();
        }

        /// <summary>Each frame the pending load's progress rises to 0.9; the frame after, the scene switches.</summary>
        internal static void Advance()
        {
            if (loading == null)
                return;
            if (loading.progress < 0.9f)
            {
                loading.progress = Math.Min(0.9f, loading.progress + 0.1f);
                return;
            }
            var done = loading;
            loading = null;
            LoadScene(loadingIndex);
            done.isDone = true;
        }
    }
}

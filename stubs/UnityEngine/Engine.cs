// Stand-in for the Unity engine: coroutines and their yield instructions, Time, Input, Screen, Camera,
// Debug, Application, PlayerPrefs, and the plain renderers, colliders and effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's coroutines, time, input, screen, camera, logging, paths, saved
    /// settings and simple components, keeping their state in World. A coroutine holds a stack of
    /// enumerators. A nested enumerator that is yielded is pushed and runs in place. Any other
    /// yielded value becomes the coroutine's wait, and Ready checks that wait each frame or at the
    /// end of the frame.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators, the innermost one running.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private float resumeAt;
        private int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Finish() => done = true;

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) Finish();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                yieldFrame = World.frame;
                if (y is WaitForSeconds w) resumeAt = World.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) resumeAt = World.unscaledTime + r.seconds;
                return;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return World.time >= resumeAt;
                case WaitForSecondsRealtime _: return World.unscaledTime >= resumeAt;
                case Coroutine c: return c.done;
                case WWW _: return true;
                default: return World.frame > yieldFrame;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => World.deltaTime;
        public static float unscaledDeltaTime => World.unscaledDeltaTime;
        public static float time => World.time;
        public static float timeScale { get => World.timeScale; set => World.timeScale = value; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;

        /// <summary>
        /// Only button 0 can ever read as pressed in this stub, whereas Unity also reports presses
        /// of the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1920 by 1080 pixels in this stub, while Unity returns the current
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A new Unity camera starts in perspective with an orthographic size of 5, but this stub
        /// starts orthographic with a size of 540.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 540f;

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// This stub always uses orthographic math on the camera position alone, ignoring the
        /// orthographic flag and the camera's rotation, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) * UnitsPerPixel + c.x, (s.y - Screen.height / 2f) * UnitsPerPixel + c.y, s.z + c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) { Player.Errors.Add(message?.ToString()); Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) => LogError(e);
    }

    public static class Application
    {
        internal static string dataPath;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath => dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Program");
    }

    /// <summary>Keeps its values in PlayerPrefs.json under the persistent data path.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);

        /// <summary>
        /// Each set writes the whole file to disk at once, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored in this stub, while a Unity texture is created at that
        /// size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    /// <summary>Plays nothing aloud; it records each clip it is asked to play in Player.Sounds.</summary>
    public sealed class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { if (clip) Player.Sounds.Add(clip.name); }
    }

    /// <summary>A request that is done at once and reads nothing: its texture is a blank one named after the file, and it holds nothing to release.</summary>
    public sealed class WWW : YieldInstruction, IDisposable
    {
        public void Dispose() { }
        public WWW(string url) => this.url = url;
        public string url { get; }
        public Texture2D texture => new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(url) };
    }

    public class Renderer : Behaviour { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public sealed class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    /// <summary>The controller's clip for a bool: while the bool is on it loops, and its event calls functionName once a loop.</summary>
    internal sealed class AnimatorClip
    {
        public string parameter;
        public string functionName;
        public float length;
    }

    /// <summary>
    /// Keeps the bool parameters it is given and plays the clips of the bools that are on, calling
    /// each clip's event on its object's scripts; a blank animator has no parameters and no clips.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> clipTimes = new Dictionary<string, float>();
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        internal AnimatorClip[] clips = new AnimatorClip[0];
        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>Runs the clips on by deltaTime; a clip that is switched off starts again from its beginning.</summary>
        internal void Advance(float deltaTime)
        {
            if (!isActiveAndEnabled) return;
            foreach (var clip in clips)
            {
                float time = bools.GetValueOrDefault(clip.parameter) ? clipTimes.GetValueOrDefault(clip.parameter) + deltaTime : 0f;
                for (; time >= clip.length && bools.GetValueOrDefault(clip.parameter); time -= clip.length)
                    foreach (var mb in GetComponents<MonoBehaviour>())
                        if (mb.isActiveAndEnabled) World.Send(mb, clip.functionName);
                clipTimes[clip.parameter] = time;
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Both methods do nothing in this stub, whereas in Unity they start and stop the particle
        /// emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D { }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}

// Stand-in for the Unity engine: the player loop that the host drives. One call to Frame runs one
// frame; Click, Hover, Key and Type are the player's input for the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Every error and exception logged since the start.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Every sound clip played since the start, by name.</summary>
        public static readonly List<string> Sounds = new List<string>();

        internal static bool inFrame;
        private static GameObject click, hovered, hover;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>Starts the player afresh: runs the game's start-up methods and loads the first scene.</summary>
        public static void Start(string firstScene, string persistentDataPath = null, int? seed = null)
        {
            World.Clear();
            SceneManager.Reset();
            Resources.Clear();
            Application.dataPath = persistentDataPath;
            PlayerPrefs.Reload();
            Errors.Clear(); Sounds.Clear(); keys.Clear();
            click = hovered = hover = null;
            Random.InitState(seed ?? Environment.TickCount);
            var methods = GameAssemblies().SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())).Where(x => x.a != null).ToList();
            foreach (var x in methods.Where(x => x.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)) x.m.Invoke(null, null);
            SceneManager.LoadScene(firstScene);
            foreach (var x in methods.Where(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad)) x.m.Invoke(null, null);
        }

        /// <summary>The assemblies beside the program that are built against the engine.</summary>
        private static IEnumerable<Assembly> GameAssemblies()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                AssemblyName name;
                try { name = AssemblyName.GetAssemblyName(file); } catch (BadImageFormatException) { continue; }
                var asm = Assembly.Load(name);
                if (asm.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")) yield return asm;
            }
        }

        public static void Click(GameObject target) => click = target;
        public static void Hover(GameObject target) => hover = target;
        public static void Key(KeyCode key) => keys.Add(key);

        public static void Type(GameObject target, string text)
        {
            var field = target.GetComponent<TMP_InputField>();
            if (field != null && field.isActiveAndEnabled) field.text = text;
        }

        public static void Frame(float seconds)
        {
            inFrame = true;
            World.frame++;
            World.unscaledDeltaTime = seconds;
            World.deltaTime = seconds * World.timeScale;
            World.unscaledTime += seconds;
            World.time += World.deltaTime;
            Input.mouseDown = click != null;
            Input.keysDown.UnionWith(keys);
            World.RunStarts();
            World.RunMessage("Update");
            World.RunAnimators();
            World.RunCoroutines(false);
            World.RunStarts();
            World.RunMessage("LateUpdate");
            Pointer();
            World.RunCoroutines(true);
            World.RunDestroys();
            inFrame = false;
            SceneManager.Apply();
            Input.mouseDown = false;
            Input.keysDown.Clear();
            keys.Clear();
            click = null;
        }

        private static void Pointer()
        {
            if (hover != hovered)
            {
                if (hovered) Send<IPointerExitHandler>(hovered, "OnMouseExit", h => h.OnPointerExit(new PointerEventData()));
                hovered = hover;
                if (hovered) Send<IPointerEnterHandler>(hovered, "OnMouseEnter", h => h.OnPointerEnter(new PointerEventData()));
            }
            if (hovered && hovered.activeInHierarchy) Message(hovered, "OnMouseOver");
            if (!click || !click.activeInHierarchy || Blocked(click)) return;
            Message(click, "OnMouseDown");
            Message(click, "OnMouseUpAsButton");
            for (var t = click.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<IPointerClickHandler>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                if (!Blocked(t.gameObject))
                    foreach (var h in handlers) Try(() => h.OnPointerClick(new PointerEventData()));
                break;
            }
        }

        private static void Send<T>(GameObject go, string message, Action<T> call) where T : class
        {
            Message(go, message);
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var h in t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled)) Try(() => call(h));
        }

        private static void Message(GameObject go, string name)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) World.Send(mb, name);
        }

        private static bool Blocked(GameObject go) => go.GetComponents<Collider2D>().Any(c => !c.enabled);

        private static void Try(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

// Stand-in for the host that Unity would be: it starts the player loop, turns typed commands into
// the player's input and prints what the screen holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// Drives the game through the Player calls, one typed command at a time. Each command that
    /// gives input also advances one frame, so the game handles the input before the reply is
    /// built.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Length of one frame in seconds. Wait divides by it, so "wait 1" runs 50 frames.
        /// </summary>
        public const float FrameSeconds = 0.02f;
        /// <summary>
        /// Look fills this list. Find turns a typed number N into entry N-1, so numbers refer to
        /// the most recent look.
        /// </summary>
        private List<GameObject> clickables = new List<GameObject>();

        /// <summary>Starts in the Map scene; "Game N" then plays level N as the map would start it, "Slots" opens the slot machine.</summary>
        public Session(string[] args, string persistentDataPath = null, int? seed = null)
        {
            // The Map scene is loaded first. Any arguments only choose the scene that replaces it.
            Player.Start("Map", persistentDataPath, seed);
            if (args.Length > 0 && args[0] == "Game")
            {
                // "Game" with no number plays level 1. A level number that is not numeric throws
                // from int.Parse.
                GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel = args.Length > 1 ? int.Parse(args[1]) : 1;
                SceneManager.LoadScene("Game");
            }
            else if (args.Length > 0)
            {
                // Any other first argument is taken as a scene name, such as "Slots".
                SceneManager.LoadScene(args[0]);
            }
            // One frame lets the loaded scene start before the first Look is printed.
            Player.Frame(FrameSeconds);
        }

        /// <summary>Runs one command and returns what it prints.</summary>
        public string Execute(string line)
        {
            // The line is split into at most three parts, so the text of "type" keeps its spaces.
            // For example, "type Input hello world" gives "type", "Input" and "hello world".
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            // This is the sound count before the command runs. Heard reports only the sounds added
            // after it.
            int heard = Player.Sounds.Count;
            switch (parts[0])
            {
                case "look":
                    return Look();
                case "click":
                case "hover":
                case "type":
                    var target = parts.Length > 1 ? Find(parts[1]) : null;
                    if (target == null) return $"no such object: {(parts.Length > 1 ? parts[1] : "")}";
                    if (parts[0] == "click") Player.Click(target);
                    else if (parts[0] == "hover") Player.Hover(target);
                    else Player.Type(target, parts.Length > 2 ? parts[2] : "");
                    // One frame after the input lets the handlers run and their sounds play before
                    // Heard reads them.
                    Player.Frame(FrameSeconds);
                    return Heard(heard);
                case "key":
                    // Key names are parsed without regard to case, so "key space" matches
                    // KeyCode.Space.
                    if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out KeyCode key)) return "no such key";
                    Player.Key(key);
                    Player.Frame(FrameSeconds);
                    return Heard(heard);
                case "wait":
                    // The invariant culture makes "0.5" parse the same under any locale. With no
                    // argument, the wait is one second.
                    float seconds = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f;
                    Wait(seconds);
                    return Heard(heard);
                default:
                    return "commands: look, click NAME|N, hover NAME|N, key K, type NAME TEXT, wait S, quit";
            }
        }

        /// <summary>The sounds the game played since the command began, as the speakers would give them.</summary>
        private static string Heard(int from) => string.Concat(Player.Sounds.Skip(from).Select(s => $"sound: {s}\n"));

        public void Wait(float seconds)
        {
            // The wait is rounded to whole frames. For example, 0.5 s gives 25 frames, while 0.01
            // s gives 0.5, which Math.Round takes to 0, so no frame runs.
            for (int i = 0; i < Math.Round(seconds / FrameSeconds); i++) Player.Frame(FrameSeconds);
        }

        /// <summary>A number from the last look, an object's name, or the end of its path.</summary>
        public GameObject Find(string name)
        {
            // A number is used only if it falls within the last look's list and that object still
            // exists. Otherwise the text is matched as a name.
            if (int.TryParse(name, out int n) && n >= 1 && n <= clickables.Count && clickables[n - 1]) return clickables[n - 1];
            var live = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToList();
            // Clickable objects are preferred over others with the same name or path ending. The
            // fallback also accepts a full path.
            return live.FirstOrDefault(g => Clickable(g) && (g.name == name || Path(g).EndsWith("/" + name)))
                ?? live.FirstOrDefault(g => g.name == name || Path(g) == name || Path(g).EndsWith("/" + name));
        }

        public string Look()
        {
            // Only objects that OnScreen accepts are used, and all four sections below are built
            // from this list.
            var all = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(OnScreen).ToList();
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            sb.AppendLine("texts:");
            // TMP_Text and Text are both cast to Behaviour so that one loop handles them. Disabled
            // components are skipped here, and empty texts are skipped below.
            foreach (var t in all.SelectMany(g => g.GetComponents<TMP_Text>().Cast<Behaviour>().Concat(g.GetComponents<Text>())).Where(t => t.enabled))
            {
                var text = t is TMP_Text tmp ? tmp.text : ((Text)t).text;
                if (!string.IsNullOrEmpty(text)) sb.AppendLine($"  {Path(t.gameObject)}: {text.Replace("\n", " / ")}");
            }
            sb.AppendLine("images:");
            foreach (var i in all.SelectMany(g => g.GetComponents<Image>()).Where(i => i.enabled && i.sprite != null))
                sb.AppendLine($"  {Path(i.gameObject)}: {i.sprite.name}{(i.fillAmount < 1f ? $" {i.fillAmount:P0}" : "")} {Pos(i.transform.position)}");
            foreach (var r in all.SelectMany(g => g.GetComponents<RawImage>()).Where(r => r.enabled && r.texture != null))
                sb.AppendLine($"  {Path(r.gameObject)}: {r.texture.name} {Pos(r.transform.position)}");
            sb.AppendLine("world:");
            // Each world object that is shown is listed at its topmost shown ancestor. Its shown
            // descendants are appended to that line instead of getting lines of their own.
            foreach (var g in all.Where(g => !(g.transform is RectTransform) && Shown(g) && !Ancestors(g).Any(Shown)))
            {
                // Substring removes the parent's path and its slash. For example, "Tree/Top" under
                // "Tree" becomes " +Top", followed by ":" and the sprite name when there is a
                // sprite.
                var parts = all.Where(d => d != g && Shown(d) && Ancestors(d).Contains(g))
                    .Select(d => " +" + Path(d).Substring(Path(g).Length + 1) + (d.GetComponent<SpriteRenderer>()?.sprite is Sprite s ? ":" + s.name : ""));
                sb.AppendLine($"  {Path(g)} {Pos(g.transform.position)}{string.Concat(parts)}");
            }
            sb.AppendLine("clickable:");
            // This rebuilds the numbering that Find uses for typed numbers.
            clickables = all.Where(Clickable).ToList();
            for (int i = 0; i < clickables.Count; i++)
            {
                var button = clickables[i].GetComponent<Button>();
                // An object is marked disabled when its Button is not interactable or any of its
                // 2D colliders is switched off.
                bool off = (button != null && !button.interactable) || clickables[i].GetComponents<Collider2D>().Any(c => !c.enabled);
                var icon = clickables[i].GetComponent<Image>()?.sprite;
                sb.AppendLine($"  [{i + 1}] {Path(clickables[i])}{(icon != null ? " " + icon.name : "")}{(off ? " (disabled)" : "")}");
            }
            return sb.ToString();
        }

        /// <summary>UI outside the screen is not seen; the world is listed wherever it is.</summary>
        private static bool OnScreen(GameObject g)
        {
            var p = g.transform.position;
            // A UI position counts only inside the screen's pixel rectangle. Objects without a
            // RectTransform always pass.
            return !(g.transform is RectTransform) || (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height);
        }

        private static IEnumerable<GameObject> Ancestors(GameObject g)
        {
            // The walk starts at the parent and goes up to the root, leaving the object itself
            // out.
            for (var t = g.transform.parent; t != null; t = t.parent) yield return t.gameObject;
        }

        private static bool Shown(GameObject g) => g.GetComponents<SpriteRenderer>().Any(r => r.enabled) || Clickable(g);

        /// <summary>
        /// A click handler counts when it is enabled or is not a Behaviour. A script that declares
        /// OnMouseDown, public or not, counts even when the script is disabled.
        /// </summary>
        private static bool Clickable(GameObject g) =>
            g.GetComponents<IPointerClickHandler>().Any(h => !(h is Behaviour b) || b.enabled)
            || g.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);

        /// <summary>
        /// Coordinates are rounded to whole units, so (12.6, -3.2) prints as "(13, -3)".
        /// </summary>
        private static string Pos(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", p.x, p.y);

        public static string Path(GameObject g)
        {
            var path = g.name;
            // The names are joined from the root down, giving a path such as
            // "Canvas/Panel/Button".
            for (var t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }
    }
}

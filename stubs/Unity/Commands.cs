// The user's side of the stand-in: typed commands tap the screen (click, type, pick, toggle, key,
// call a handler that the inspector would wire, wait) and `show` prints what a user would read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class Commands
    {
        /// <summary>Simulated seconds that run after each input command.</summary>
        public static float Settle = 1f;

        public const string Help =
@"click PATH            tap a button (or a toggle)
type PATH TEXT        type TEXT into an input field (it is cleared first)
pick PATH OPTION      choose a dropdown option, by its text or its index
toggle PATH on|off    set a toggle
key KEY               press a key (Escape, Return, A, ...)
call METHOD [NAME] [ARG...]  call a handler that the scene's inspector wires, as if the object NAME was clicked
tap PATH|X,Y          tap a world object (or a point of the world)
drag PATH PATH|X,Y    drag a world object onto another (or to a point)
scroll AMOUNT         turn the mouse wheel (positive: away from the user)
wait SECONDS          let time pass
pickfile [PATH]       answer the file chooser with a file (nothing cancels); typed before it opens, it goes to the next one
show [rich]           print the screen: texts, widgets, the last toast, speech, clips played, opened URLs (rich: with the texts' colour and style tags)
help                  this list
PATH is an object's name, then child names or indexes: popUpProfilo/2, contentStudenti/5, Toast/0/0";

        public static string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return "";
            string[] words = Split(line);
            string verb = words[0].ToLowerInvariant();
            string result;
            try
            {
                switch (verb)
                {
                    case "show": return Show.Screen(words.Length > 1 && words[1] == "rich");
                    case "help": return Help;
                    case "wait":
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        return "";
                    case "click": result = Click(words[1]); break;
                    case "type": result = TypeInto(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : ""); break;
                    case "pick": result = Pick(words[1], string.Join(" ", words.Skip(2))); break;
                    case "toggle": result = SetToggle(words[1], words.Length < 3 || words[2] == "on"); break;
                    case "key": result = Key(words[1]); break;
                    case "tap": result = Tap(words[1]); break;
                    case "drag": result = Drag(words[1], words[2]); break;
                    case "scroll":
                        Input.QueueScroll(float.Parse(words[1], CultureInfo.InvariantCulture));
                        result = "";
                        break;
                    case "call": result = CallHandler(words[1], words.Length > 2 ? words[2] : null, words.Skip(3).ToArray()); break;
                    case "pickfile": result = FilePicker.Answer(words.Length > 1 ? string.Join(" ", words.Skip(1)) : null); break;
                    default: return "unknown command: " + verb + " (help lists them)";
                }
            }
            catch (IndexOutOfRangeException)
            {
                return "missing argument (help lists the commands)";
            }
            catch (Exception e)
            {
                // An exception in a handler is logged by the event system, and the app goes on.
                Debug.LogException(e);
                result = "";
            }
            Engine.Run(Settle);
            return result;
        }

        private static string[] Split(string line) =>
            Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();

        private static GameObject Find(string path, out string problem)
        {
            Transform t = Engine.Resolve(path, false);
            problem = t == null ? "no such object: " + path : !t.gameObject.activeInHierarchy ? "not on screen: " + path : null;
            return problem == null ? t.gameObject : null;
        }

        private static bool InputBlocked => EventSystem.current != null && !EventSystem.current.enabled;

        /// <summary>A disabled GraphicRaycaster on the widget's canvas (an ancestor) stops taps on it.</summary>
        private static bool RaycasterOff(GameObject go)
        {
            // Here any disabled GraphicRaycaster on the widget or on any of its ancestors blocks
            // the tap. Unity differs: each graphic is hit only by the raycaster of its own nearest
            // canvas, so a nested canvas whose raycaster is enabled still takes taps while an
            // outer canvas's raycaster is off.
            for (Transform t = go.transform; t != null; t = t.parentInternal)
                if (t.gameObject.components.OfType<GraphicRaycaster>().Any(r => !r.enabled)) return true;
            return false;
        }

        private static T Widget<T>(string path, out string problem) where T : Selectable
        {
            GameObject go = Find(path, out problem);
            if (go == null) return null;
            var w = (T)go.transform.gameObject.components.FirstOrDefault(c => c is T);
            if (w == null) problem = "not a " + typeof(T).Name.ToLowerInvariant() + ": " + path;
            else if (!w.enabled || !w.interactable || InputBlocked || RaycasterOff(go)) problem = "not interactable: " + path;
            if (problem != null) return null;
            EventSystem.current?.SetSelectedGameObject(go);
            return w;
        }

        private static string Click(string path)
        {
            GameObject go = Find(path, out string problem);
            if (go != null && go.components.Any(c => c is Toggle) && !go.components.Any(c => c is Button))
                return SetToggle(path, !go.GetComponent<Toggle>().isOn);
            Button b = Widget<Button>(path, out problem);
            if (b == null) return problem;
            // The listeners run as soon as the button passes the checks above, with no test of
            // whether another graphic lies over it. In Unity, a real tap reaches only the topmost
            // graphic under the pointer, so a covering panel that takes raycasts would swallow it.
            b.onClick.Invoke();
            return "";
        }

        private static string TypeInto(string path, string text)
        {
            InputField f = Widget<InputField>(path, out string problem);
            if (f == null) return problem;
            if (f.readOnly) return "read only: " + path;
            f.Type(text);
            return "";
        }

        private static string Pick(string path, string option)
        {
            Dropdown d = Widget<Dropdown>(path, out string problem);
            if (d == null) return problem;
            int index = d.options.FindIndex(o => o.text == option);
            if (index < 0 && !int.TryParse(option, out index)) return "no option '" + option + "' in " + path;
            d.value = index;
            return "";
        }

        private static string SetToggle(string path, bool on)
        {
            Toggle t = Widget<Toggle>(path, out string problem);
            if (t == null) return problem;
            t.isOn = on;
            return "";
        }

        /// <summary>A world point: "x,y", or the centre of a named object's collider.</summary>
        private static string Point(string where, out Vector2 point, out Collider2D collider)
        {
            point = default;
            collider = null;
            string[] xy = where.Split(',');
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                point = new Vector2(x, y);
                return null;
            }
            GameObject go = Find(where, out string problem);
            if (go == null) return problem;
            collider = go.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled);
            point = collider != null ? collider.Box.center : (Vector2)go.transform.position;
            return null;
        }

        private static string Tap(string where)
        {
            string problem = Point(where, out Vector2 p, out Collider2D c);
            if (problem != null) return problem;
            Pointer.MoveTo(p, c);
            Engine.Step();
            Pointer.Down(c);
            Engine.Step();
            Pointer.Up();
            Engine.Step();
            return "";
        }

        private static string Drag(string from, string to)
        {
            string problem = Point(from, out Vector2 a, out Collider2D c);
            Vector2 b = default;
            problem ??= Point(to, out b, out _);
            if (problem != null) return problem;
            Pointer.MoveTo(a, c);
            Engine.Step();
            Pointer.Down(c);
            Engine.Step();
            for (int i = 1; i <= 10; i++)
            {
                Pointer.MoveTo(a + (b - a) * (i / 10f), c);
                Engine.Step();
            }
            Pointer.Up();
            Engine.Step();
            return "";
        }

        private static string Key(string key)
        {
            if (!Enum.TryParse(key, true, out KeyCode code)) return "unknown key: " + key;
            Input.Queue(code, true);
            Engine.Step();
            Input.Queue(code, false);
            return "";
        }

        /// <summary>Calls a public handler of the scene (the manager first) with the clicked
        /// object selected, as a button wired in the inspector would.</summary>
        private static string CallHandler(string method, string objectName, string[] args)
        {
            // Any number of string arguments is accepted here and converted to the parameter
            // types. A handler wired in Unity's inspector differs: its persistent call passes at
            // most one argument.
            MonoBehaviour target = new[] { Engine.Manager }.Concat(Engine.FindObjectsOfType<MonoBehaviour>())
                .FirstOrDefault(mb => mb != null && mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Any(m => m.Name == method && m.DeclaringType != typeof(MonoBehaviour)));
            if (target == null) return "no handler " + method + " in this scene";
            if (objectName != null)
            {
                Transform t = Engine.Resolve(objectName, false);
                GameObject selected = t != null ? t.gameObject : new GameObject(objectName, false);
                EventSystem.current?.SetSelectedGameObject(selected);
            }
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            object[] values = m.GetParameters().Select((p, i) => Engine.Convert(args[i], p.ParameterType)).ToArray();
            try
            {
                object r = m.Invoke(target, values);
                // A returned enumerator is started as a coroutine here. In Unity, a UnityEvent
                // just calls the method and drops the enumerator it returns, so an iterator
                // handler's body never runs.
                if (r is System.Collections.IEnumerator e) target.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return "";
        }
    }

    /// <summary>The screen as a user reads it.</summary>
    public static class Show
    {
        private static string Plain(string s, bool rich = false) => (rich ? s ?? "" : Regex.Replace(s ?? "", "<[^>]+>", "")).Replace("\n", " / ").Trim();

        internal static IEnumerable<string> Texts(GameObject root) =>
            Engine.Walk(root, false).SelectMany(g => g.components).Select(c => TextOf(c)).Where(t => !string.IsNullOrEmpty(t));

        private static string TextOf(Component c, bool rich = false) => c switch
        {
            Text t when t.enabled => Plain(t.text, rich),
            TMP_Text t when t.enabled => Plain(t.text, rich),
            TextMesh t => Plain(t.text, rich),
            _ => null
        };

        /// <summary>A short path: from the nearest ancestor whose name is unique and not a number.</summary>
        public static string PathOf(GameObject go, ISet<string> unique)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parentInternal)
            {
                parts.Insert(0, t.name.Contains('/') && t.parentInternal != null ? "#" + t.GetSiblingIndex() : t.name);
                if (unique.Contains(t.name) && !int.TryParse(t.name, out _) && !t.name.StartsWith("(")) break;
            }
            return string.Join("/", parts);
        }

        private static string Hex(Color32 k) => $"#{k.r:X2}{k.g:X2}{k.b:X2}" + (k.a < 255 ? $"{k.a:X2}" : "");

        /// <summary>A colour that shows: neither plain white nor transparent.</summary>
        private static bool Tinted(Color c) => c != Color.white && c.a > 0;

        private static string At(GameObject go) =>
            string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", go.transform.position.x, go.transform.position.y);

        public static string Screen(bool rich = false)
        {
            var all = Engine.AllObjects(false).ToList();
            var unique = new HashSet<string>(all.GroupBy(g => g.name).Where(g => g.Count() == 1).Select(g => g.Key));
            var sb = new StringBuilder("scene: " + Engine.SceneName + "\n");
            foreach (GameObject go in all.Where(g => g.sceneMade))
            {
                var bits = new List<string>();
                foreach (Component c in go.components)
                {
                    switch (c)
                    {
                        case Button b: bits.Add(b.enabled && b.interactable ? "[button]" : "[button, not interactable]"); break;
                        case Toggle t: bits.Add(t.isOn ? "[toggle on]" : "[toggle off]"); break;
                        case InputField f:
                            bits.Add("[input] " + (f.contentType == InputField.ContentType.Password ? new string('*', f.text.Length) : "\"" + f.text + "\""));
                            break;
                        case Dropdown d:
                            bits.Add("[dropdown] " + (d.value >= 0 && d.value < d.options.Count ? "\"" + d.options[d.value].text + "\"" : "-")
                                + " of " + string.Join("|", d.options.Select(o => o.text)));
                            break;
                        case Image i when i.enabled && (i.sprite != null || Tinted(i.color)):
                            bits.Add("[image" + (i.sprite != null ? " " + i.sprite.name : "") + (Tinted(i.color) ? " " + Hex(i.color) : "") + "]");
                            break;
                        case UnityEngine.Video.VideoPlayer v when v.enabled: bits.Add("[video " + System.IO.Path.GetFileName(v.url ?? v.clip?.name) + "]"); break;
                        case SpriteRenderer r when r.sprite != null && r.enabled:
                            Color32 k = r.color;
                            bits.Add("[sprite " + r.sprite.name + (r.color == Color.white ? "" : $" #{k.r:X2}{k.g:X2}{k.b:X2}" + (k.a < 255 ? $"{k.a:X2}" : ""))
                                + " at " + At(go) + "]");
                            break;
                        case Collider2D col when col.enabled && !go.components.Any(x => x is SpriteRenderer):
                            bits.Add("[at " + At(go) + "]");
                            break;
                        default:
                            string text = TextOf(c, rich);
                            if (!string.IsNullOrEmpty(text)) bits.Add("\"" + text + "\"");
                            break;
                    }
                }
                if (bits.Any(b => !b.StartsWith("[image") && !b.StartsWith("[at"))) sb.Append("  ").Append(PathOf(go, unique)).Append(' ').Append(string.Join(" ", bits)).Append('\n');
            }
            if (Engine.Toast != "") sb.Append("toast: ").Append(Engine.Toast).Append('\n');
            foreach (string s in Engine.Spoken) sb.Append("spoken: ").Append(s).Append('\n');
            foreach (string c in Engine.Played) sb.Append("played: ").Append(c).Append('\n');
            foreach (string u in Engine.Opened) sb.Append("opened: ").Append(u).Append('\n');
            if (FilePicker.Open) sb.Append("file chooser open (pickfile PATH)\n");
            return sb.ToString().TrimEnd();
        }
    }
}

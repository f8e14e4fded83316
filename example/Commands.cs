// The typed input of the start: tap, drag, press, wait, pause, scan, say, show and quit, as a player's touches and the scene's button wiring would deliver them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
    public class Commands
    {
        readonly TextWriter output;

        public Commands(TextWriter output) { this.output = output; }

        /// <summary>Runs one command line; returns false when it is not understood.</summary>
        public bool Run(string line)
        {
            string[] words = Words(line);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            switch (words[0])
            {
                case "tap":
                    if (words.Length < 2) break;
                    Tap(words[1]);
                    Engine.Frame();
                    return true;
                case "press":
                    if (words.Length < 3) break;
                    Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                    Engine.Frame();
                    return true;
                case "drag":
                    if (words.Length < 4) break;
                    Drag(words[1], words.Skip(2).Select(ParsePoint).ToArray());
                    Engine.Frame();
                    return true;
                case "wait":
                    float seconds;
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) break;
                    Engine.RunSeconds(seconds);
                    return true;
                case "scan":
                    if (words.Length < 2) break;
                    if (!PelreRa.Sdk.PCOSdkManager.Instance.Scan(words[1])) output.WriteLine("the toy scanner is not open");
                    Engine.Frame();
                    return true;
                case "say":
                    if (words.Length < 2) break;
                    // The device's recognizer hands what it heard to the SpeechRecognizer object by name, as its native side does.
                    Target("SpeechRecognizer")?.SendMessage("SpeechRecognizerSuccess", string.Join(" ", words.Skip(1)));
                    Engine.Frame();
                    return true;
                case "pause":
                    Engine.ApplicationPause(true);
                    Engine.Frame();
                    Engine.ApplicationPause(false);
                    Engine.Frame();
                    return true;
                case "show":
                    Show();
                    return true;
                case "quit":
                    Application.Quit();
                    Engine.Frame();
                    return true;
            }
            output.WriteLine("? tap PATH | drag PATH X,Y X,Y ... | press PATH METHOD [ARG] | wait SECONDS | pause | scan CODE | say PHRASE | show | quit");
            return false;
        }

        /// <summary>The words of a line; a path with spaces is written in double quotes.</summary>
        static string[] Words(string line)
        {
            return System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|\\S+")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        }

        /// <summary>The full path of an object: the names from its root down, separated by '/'.</summary>
        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static IEnumerable<GameObject> Active()
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject);
        }

        /// <summary>An active object by its full path, else by a path's last names, else by its name; "PATH#N" is the
        /// N-th (from 0) of the objects with that path, in their order among their siblings (a table's rows).</summary>
        public static GameObject Find(string path)
        {
            int index, hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out index)) path = path.Substring(0, hash);
            else index = -1;
            var all = Active().ToList();
            foreach (Func<GameObject, bool> match in new Func<GameObject, bool>[] { g => PathOf(g.transform) == path,
                g => PathOf(g.transform).EndsWith("/" + path), g => g.name == path })
            {
                var found = all.Where(match).ToList();
                if (found.Count == 0) continue;
                if (index < 0) return found[0];
                found = found.OrderBy(g => g.transform.GetSiblingIndex()).ToList();
                return index < found.Count ? found[index] : null;
            }
            return null;
        }

        /// <summary>The object a command acts on; when there is none, says so.</summary>
        GameObject Target(string path)
        {
            GameObject target = Find(path);
            if (target == null) output.WriteLine("no active object " + path);
            return target;
        }

        public void Tap(string path)
        {
            GameObject target = Target(path);
            if (target == null) return;
            Camera camera = Camera.main;
            Vector3 screen = camera == null ? target.transform.position : camera.WorldToScreenPoint(target.transform.position);
            Input.mousePosition = new Vector3(screen.x, screen.y, 0);
            var data = new PointerEventData { position = screen, pressPosition = screen };
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is IPointerDownHandler down) Deliver(() => down.OnPointerDown(data));
            }
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is IPointerUpHandler up) Deliver(() => up.OnPointerUp(data));
                if (c is IPointerClickHandler click) Deliver(() => click.OnPointerClick(data));
                if (c is MonoBehaviour mb) Deliver(() => Invoke(mb, "OnMouseDown"));
            }
        }

        static Vector2 ParsePoint(string text)
        {
            string[] xy = text.Split(',');
            return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }

        /// <summary>A finger drawn on that object through the points (screen pixels): press at the first, a drag event a
        /// frame, eight to each next point, release at the last, as the engine's event system delivers a stroke.</summary>
        public void Drag(string path, Vector2[] points)
        {
            GameObject target = Target(path);
            if (target == null) return;
            Vector2 last = points[0];
            Input.mousePosition = last;
            foreach (IPointerDownHandler down in target.GetComponents<IPointerDownHandler>())
            {
                Deliver(() => down.OnPointerDown(new PointerEventData { position = points[0], pressPosition = points[0] }));
            }
            for (int i = 1; i < points.Length; i++)
            {
                for (int step = 1; step <= 8; step++)
                {
                    Vector2 point = Vector2.Lerp(points[i - 1], points[i], step / 8f);
                    var data = new PointerEventData { position = point, pressPosition = points[0], delta = point - last };
                    Input.mousePosition = point;
                    foreach (IDragHandler drag in target.GetComponents<IDragHandler>()) Deliver(() => drag.OnDrag(data));
                    last = point;
                    Engine.Frame();
                }
            }
            foreach (IPointerUpHandler up in target.GetComponents<IPointerUpHandler>())
            {
                Deliver(() => up.OnPointerUp(new PointerEventData { position = last, pressPosition = points[0] }));
            }
        }

        /// <summary>As the engine's event system does, an exception in a handler is logged and the rest go on.</summary>
        static void Deliver(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        static void Invoke(MonoBehaviour mb, string method)
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(mb, null);
        }

        /// <summary>The button a scene wires to the object's public method: its persistent listener, with its one argument.</summary>
        public void Press(string path, string method, string argument)
        {
            GameObject target = Target(path);
            if (target == null) return;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1));
                if (m == null) continue;
                object[] args = argument == null ? new object[0] : new[] { Convert(argument, m.GetParameters()[0].ParameterType) };
                Deliver(() => m.Invoke(mb, args));
                return;
            }
            output.WriteLine("no public method " + method + " on " + path);
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>The text of every active Text and TMP text, as the screen would show it.</summary>
        public void Show()
        {
            foreach (string line in Texts()) output.WriteLine(line);
        }

        public static List<string> Texts()
        {
            var lines = new List<string>();
            foreach (GameObject go in Active())
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (!(c is Behaviour b) || !b.enabled || !IsText(c.GetType())) continue;
                    var text = c.GetType().GetProperty("text")?.GetValue(c) as string;
                    if (!string.IsNullOrEmpty(text)) lines.Add(PathOf(go.transform) + ": " + text);
                }
            }
            return lines;
        }

        static bool IsText(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.FullName == "UnityEngine.UI.Text" || type.FullName == "TMPro.TMP_Text") return true;
            }
            return false;
        }
    }
}

/*
 * Turns one text line into an action on the running scene and returns what to print. Run splits
 * the line into words and picks the command. Resolve finds a scene object by its type name and
 * walks each dot-separated segment through Step. Call and Set then invoke a method, or write a
 * control or field, on what the path reaches, turning text into typed values through Convert. Show
 * renders the result. Each exception except OutOfMemoryException is caught and returned as an
 * error line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The typed commands that stand for a user's taps: call, set, wait, key, mouse, print, pause, quit.
    /// A path starts with a scene component's type and goes on by fields, list indices, child indices
    /// and component types (e.g. BeatMachine.row.0.3.BM_Tog).
    /// </summary>
    public static class Commands
    {
        public const float Frame = 1f / 60f;
        /// <summary>
        /// Private and static members count too, so a path or call can name non-public fields,
        /// properties and methods.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Runs one command line; returns what it prints, or null after quit.</summary>
        public static string Run(string line)
        {
            // Double-quoted text becomes one word without its quotes, so "Just Tuning" is a single
            // argument; other text splits on whitespace.
            List<string> words = Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
            if (words.Count == 0 || words[0].StartsWith("#")) return "";
            // The words after the path, joined back with single spaces, so set X.text hello world
            // writes hello world.
            string rest = words.Count > 2 ? string.Join(" ", words.Skip(2)) : "";
            try
            {
                switch (words[0])
                {
                    case "call": Call(words[1], words.Skip(2).ToArray()); break;
                    case "set": Set(words[1], words.Count == 3 ? words[2] : rest); break;
                    // wait returns before the frame step below, as print, quit and unknown
                    // commands do.
                    case "wait": Engine.Run(Parse<float>(words[1])); return "";
                    case "key": Input.PressButton(words[1]); break;
                    case "mouse": Engine.Mouse(Parse<float>(words[1]), Parse<float>(words[2]), words[3]); break;
                    case "print": return Show(Resolve(words[1]));
                    case "pause": Engine.Pause(Parse<bool>(words[1])); break;
                    case "quit": Engine.Quit(); return null;
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                // A missing word surfaces here as an index error. An exception thrown inside an
                // invoked method arrives wrapped in TargetInvocationException, so the inner
                // message is shown. A failed command also skips the frame step.
                return "error: " + (e is TargetInvocationException t ? t.InnerException : e).Message;
            }
            // Only call, set, key, mouse and pause reach this step.
            Engine.Step(Frame);
            return "";
        }

        static T Parse<T>(string s) => (T)Convert(s, typeof(T));

        /// <summary>
        /// Matches the simple type name only, in the game's assembly and in GameObject's; if two
        /// types share a name, the first one found wins.
        /// </summary>
        static Type FindType(string name) => new[] { typeof(BeatMachine).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name);

        /// <summary>The object a path names.</summary>
        public static object Resolve(string path)
        {
            string[] segs = path.Split('.');
            Type type = FindType(segs[0]) ?? throw new ArgumentException("no type " + segs[0]);
            // An active object is preferred; Resources.FindObjectsOfTypeAll also returns inactive
            // ones, so hidden panels can still be reached.
            object cur = Object.FindObjectOfType(type) ?? Resources.FindObjectsOfTypeAll(type).FirstOrDefault() ?? throw new ArgumentException("no " + segs[0] + " in the scene");
            // Example: BeatMachine.row.0.3.BM_Tog goes to the row array, then to element 0 (Row
            // 0), then to its child 3 (Cell 3), then to that cell's BM_Tog.
            foreach (string seg in segs.Skip(1)) cur = Step(cur, seg);
            return cur;
        }

        /// <summary>
        /// Order decides what a segment means. An integer picks a row of a 2D array, else a list
        /// element, else a GameObject's child. A name tries a component type, then fields and
        /// properties up the base types, then a parameterless method.
        /// </summary>
        static object Step(object cur, string seg)
        {
            bool isIndex = int.TryParse(seg, out int i);
            // A 2D array row comes back as a new list of all its columns, so a second integer
            // picks the column.
            if (isIndex && cur is Array arr && arr.Rank == 2) return Enumerable.Range(0, arr.GetLength(1)).Select(j => arr.GetValue(i, j)).ToList();
            if (isIndex && cur is IList list) return list[i];
            GameObject go = cur as GameObject ?? (cur as Component)?.gameObject;
            if (isIndex && go != null) return go.transform.GetChild(i).gameObject;
            Type type = go != null ? FindType(seg) : null;
            if (type != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            for (Type t = cur.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(seg, Members);
                if (f != null) return f.GetValue(cur);
                PropertyInfo p = t.GetProperty(seg, Members);
                if (p != null) return p.GetValue(cur);
            }
            MethodInfo m = cur.GetType().GetMethod(seg, Members, Type.EmptyTypes);
            if (m != null) return m.Invoke(cur, null);
            throw new ArgumentException("no " + seg + " on " + cur.GetType().Name);
        }

        /// <summary>A tap on a control wired to that method: calls it with the given arguments.</summary>
        public static object Call(string path, params string[] args)
        {
            int dot = path.LastIndexOf('.');
            object target = Resolve(path.Substring(0, dot));
            string name = path.Substring(dot + 1);
            // Among overloads, the first one in GetMethods order that Fits the argument count is
            // taken.
            MethodInfo m = target.GetType().GetMethods(Members).FirstOrDefault(mi => mi.Name == name && Fits(mi, args.Length))
                ?? throw new ArgumentException("no " + name + " taking " + args.Length + " arguments on " + target.GetType().Name);
            ParameterInfo[] ps = m.GetParameters();
            // A missing event-data parameter gets a PointerEventData at the current mouse position
            // with the engine's mouse delta; any other missing parameter takes its default.
            object[] values = ps.Select((p, k) => k < args.Length ? Convert(args[k], p.ParameterType)
                : typeof(BaseEventData).IsAssignableFrom(p.ParameterType) ? new PointerEventData { position = Input.mousePosition, delta = Engine.MouseDelta }
                : p.DefaultValue).ToArray();
            object result = m.Invoke(target, values);
            // An iterator's body runs only once it is started, so it is started as a coroutine on
            // the target.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return result;
        }

        static bool Fits(MethodInfo m, int count)
        {
            ParameterInfo[] ps = m.GetParameters();
            // Example: OnPointerClick(PointerEventData) fits zero arguments, because event data
            // can fill its only parameter.
            return ps.Length >= count && ps.Skip(count).All(p => p.IsOptional || typeof(BaseEventData).IsAssignableFrom(p.ParameterType));
        }

        /// <summary>Moves a slider, flips a toggle, picks a dropdown entry or types a text (firing its event, then its release); else sets the field.</summary>
        public static void Set(string path, string value)
        {
            object target = Resolve(path);
            // The release action is keyed by the control itself and runs after the value changes;
            // a beat-machine row select toggle calls RowOnOff for its row.
            if (SetControl(target, value))
            {
                if (Scene.Release.TryGetValue((Object)target, out Action release)) release();
                return;
            }
            int dot = path.LastIndexOf('.');
            object owner = Resolve(path.Substring(0, dot));
            string name = path.Substring(dot + 1);
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null) { f.SetValue(owner, Convert(value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null) { p.SetValue(owner, Convert(value, p.PropertyType)); return; }
            }
        }

        static bool SetControl(object target, string value)
        {
            switch (target)
            {
                case Slider s: s.value = Parse<float>(value); return true;
                case Scrollbar s: s.value = Parse<float>(value); return true;
                case Toggle t: t.isOn = Parse<bool>(value); return true;
                case InputField f: f.text = value; return true;
                // Option text is tried first, then an index. On Tuning, Just Tuning gives 1, and 2
                // gives index 2; anything else throws from Parse.
                case Dropdown d:
                    int index = d.options.FindIndex(o => o.text == value);
                    d.value = index >= 0 ? index : Parse<int>(value);
                    return true;
            }
            return false;
        }

        static object Convert(string s, Type type)
        {
            // Enum names match in any case. UnityEngine.Object types are resolved as paths. All
            // else uses the invariant culture, so 0.5 reads the same in every locale.
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (typeof(Object).IsAssignableFrom(type)) return Resolve(s);
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A value as the user sees it.</summary>
        public static string Show(object o)
        {
            // string comes before IEnumerable because a string is a sequence of chars. The
            // controls and AudioClip come before the general Object case, which shows only a name.
            switch (o)
            {
                case null: return "null";
                case string s: return s;
                case Text t: return t.text;
                case InputField f: return f.text;
                case Slider s: return s.value.ToString(CultureInfo.InvariantCulture);
                case Scrollbar s: return s.value.ToString(CultureInfo.InvariantCulture);
                case Toggle t: return t.isOn.ToString();
                case Dropdown d: return d.value + ": " + string.Join(" | ", d.options.Select(x => x.text));
                case GameObject g: return g.name + (g.activeInHierarchy ? "" : " (inactive)");
                case AudioClip c: return c.name + " (" + c.length.ToString("0.###", CultureInfo.InvariantCulture) + " s)";
                case Object u: return u.name;
                case IEnumerable e: return string.Join(", ", e.Cast<object>().Select(Show));
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
            }
            // UndoManager.PrevTrans, for instance, has no name field, so it shows its first Object
            // field: the clip's name.
            FieldInfo name = o.GetType().GetField("name") ?? o.GetType().GetFields().FirstOrDefault(f => typeof(Object).IsAssignableFrom(f.FieldType));
            return name != null ? Show(name.GetValue(o)) : o.ToString();
        }
    }
}

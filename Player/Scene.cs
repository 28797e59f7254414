/*
 * Builds the app's scene in code and keeps handles to its parts. Build resets the engine, makes
 * the camera and canvas, creates one object for each listed component type, and runs each area's
 * builder. Fill then gives every still-empty public field of every singleton a made object, so
 * builders set what they need first and Fill covers the rest. Single keeps one component per type
 * in a shared dictionary. Control, Slider and Dropdown make UI pieces with the children their code
 * reaches, and Wire hooks events to handlers found by name, storing release actions in Release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The app's scene, built in code: one GameObject per scene component, the controls and children
    /// the code reaches, the values a scene sets and each control's event wired to its handler.
    /// Art is a blank placeholder. Each area of the app adds its part in its own file.
    /// </summary>
    public static partial class Scene
    {
        /// <summary>The scene's components by type (one of each).</summary>
        static readonly Dictionary<Type, Component> single = new Dictionary<Type, Component>();
        /// <summary>What a slider's release (pointer up) calls, after `set` moves it.</summary>
        public static readonly Dictionary<Object, Action> Release = new Dictionary<Object, Action>();
        /// <summary>Fields the scene leaves empty for the code to set as it runs ("Type.field"); Fill skips them.</summary>
        static readonly HashSet<string> Unset = new HashSet<string>();
        /// <summary>
        /// Set by Build. It is the parent of the listed singletons and the parent Single falls back
        /// to when it is given none.
        /// </summary>
        static Transform canvas;

        public static readonly string[] SpriteNames = { "Kick", "Snare", "Hat", "Tom", "Clap", "Perc", "Synth", "Tone", "Vocal", "Cymbal", "Other", "User", "Error" };

        /// <summary>
        /// Looks up a singleton by its exact type; a type never made through Single throws
        /// KeyNotFoundException rather than returning null.
        /// </summary>
        public static T Get<T>() where T : Component => (T)single[typeof(T)];

        /// <summary>Loads the scene: builds it, then wakes every component as the engine does.</summary>
        public static void Build()
        {
            Engine.Reset();
            // Clearing these lets Build run again from nothing, since old singletons, release
            // actions and skip entries would otherwise carry over into the new scene.
            single.Clear(); Release.Clear(); Unset.Clear(); windows = null;
            Engine.BeginScene();
            GameObject cam = Node("Main Camera", null);
            Camera.main = cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            Node("Gantry", cam.transform);
            canvas = Node("Canvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>();

            // These eleven are made first, under the canvas, so every later Single<T>() call for
            // them returns the same object whatever parent it passes.
            foreach (Type t in new[] { typeof(GlobalControls), typeof(BeatMachine), typeof(Files), typeof(Effects), typeof(Record), typeof(Store),
                typeof(IAPManager), typeof(AWS_Manager), typeof(Message), typeof(Augment), typeof(template) })
                Single(t, canvas);

            // Order matters where builders share components: the first Single call for a type
            // decides its parent, and a builder can read fields an earlier one set. A partial
            // method with no body anywhere is removed along with its call, as C# does.
            BuildBeatMachine();
            BuildGeneration();
            BuildEffects();
            BuildProjects();
            BuildRecord();
            BuildStore();
            BuildCloud();
            BuildTimeline();
            BuildWindows();
            BuildMedia();
            BuildUi();

            // Runs after every builder so fields they set are kept and only gaps are filled; it
            // walks a copy of the values.
            foreach (Component c in single.Values.ToList()) Fill(c);
            Engine.EndScene();
        }

        static partial void BuildBeatMachine();
        static partial void BuildGeneration();
        static partial void BuildCloud();
        static partial void BuildEffects();
        static partial void BuildProjects();
        static partial void BuildRecord();
        static partial void BuildStore();
        static partial void BuildTimeline();
        static partial void BuildWindows();
        static partial void BuildMedia();
        static partial void BuildUi();

        // Building blocks

        public static GameObject Node(string name, Transform parent)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the object keeps its local position, rotation and
            // scale, so positions set later are relative to the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The scene's one component of a type, on its own object.</summary>
        public static Component Single(Type t, Transform parent)
        {
            // A type already made is returned as is and the parent is ignored; otherwise a new
            // object named after the type is made under the parent, or under the canvas if the
            // parent is null.
            if (!single.TryGetValue(t, out Component c))
                single[t] = c = Node(t.Name, parent ?? canvas).AddComponent(t);
            return c;
        }
        public static T Single<T>(Transform parent = null) where T : Component => (T)Single(typeof(T), parent);

        /// <summary>A control as the engine's UI menu makes it, with the children the code reaches.</summary>
        public static Component Control(Type t, string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            if (t == typeof(Transform)) return go.transform;
            if (t == typeof(RectTransform)) return go.transform;
            // Selectable controls get an Image added before the control itself.
            if (typeof(Selectable).IsAssignableFrom(t)) go.AddComponent<Image>();
            Component c = go.AddComponent(t);
            switch (c)
            {
                case Slider s: s.handleRect = (RectTransform)Node("Handle", go.transform).transform; Node("Handle Text", s.handleRect).AddComponent<Text>(); break;
                case Dropdown d: d.captionText = Node("Label", go.transform).AddComponent<Text>(); break;
                case InputField f: f.textComponent = Node("Text", go.transform).AddComponent<Text>(); break;
                case Toggle g: g.graphic = Node("Background", go.transform).AddComponent<Image>(); break;
                case Button b: Node("Text", go.transform).AddComponent<Text>(); break;
            }
            return c;
        }
        public static T Control<T>(string name, Transform parent) where T : Component => (T)Control(typeof(T), name, parent);

        public static Slider Slider(string name, Transform parent, float min, float max, float value, bool whole = false)
        {
            var s = Control<Slider>(name, parent);
            // The range is set before the value so the value is clamped to the new range; any
            // change event fires before handlers exist, because Wire comes later.
            s.minValue = min; s.maxValue = max; s.wholeNumbers = whole; s.value = value;
            return s;
        }

        public static Dropdown Dropdown(string name, Transform parent, params string[] options)
        {
            var d = Control<Dropdown>(name, parent);
            d.AddOptions(options.ToList());
            return d;
        }

        /// <summary>Wires a control's change event to a handler by name; a slider's release calls its PU_ handler.</summary>
        public static void Wire(Object control, object target, string method, string release = null)
        {
            // The handler is looked up by name among public and non-public instance methods of the
            // target's own type.
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            switch (control)
            {
                case Slider s: s.onValueChanged.AddListener(Listener<float>(m, target)); break;
                case Scrollbar s: s.onValueChanged.AddListener(Listener<float>(m, target)); break;
                case Toggle t: t.onValueChanged.AddListener(Listener<bool>(m, target)); break;
                case Dropdown d: d.onValueChanged.AddListener(Listener<int>(m, target)); break;
                case InputField f: f.onValueChanged.AddListener(Listener<string>(m, target)); break;
                case Button b: b.onClick.AddListener(() => m.Invoke(target, null)); break;
            }
            // The release handler is the named one if given, else PU_ plus the method name, and it
            // must take no parameters. For example, Wire(ed.mainTime, ed, "playbackSwitch",
            // "touchup") stores ed.touchup under the playhead slider. Any control kind can get a
            // release handler, not only sliders.
            MethodInfo up = target.GetType().GetMethod(release ?? "PU_" + method, Type.EmptyTypes);
            if (up != null) Release[control] = () => up.Invoke(target, null);
        }

        static UnityAction<T> Listener<T>(MethodInfo m, object target)
        {
            // A one-parameter handler receives the control's value directly; any other handler is
            // invoked with no arguments and the value is dropped.
            if (m.GetParameters().Length == 1) return (UnityAction<T>)Delegate.CreateDelegate(typeof(UnityAction<T>), target, m);
            return _ => m.Invoke(target, null);
        }

        /// <summary>Fills the fields a scene sets and that are still empty: scene components by type, new controls and objects by name.</summary>
        public static void Fill(Component c)
        {
            // Walks the component's type and its base types while they stay in the app's assembly,
            // so fields of engine base classes are not touched.
            for (Type t = c.GetType(); t != null && t.Assembly == c.GetType().Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (Unset.Contains(t.Name + "." + f.Name)) continue;
                    object v = f.GetValue(c);
                    Type ft = f.FieldType;
                    // A live engine object, or any non-null plain value, counts as set; a
                    // destroyed engine object counts as empty through its bool conversion.
                    if (v is Object o ? o : v != null)
                    {
                        // Arrays that are already set keep their length, but each empty slot of a
                        // scene type gets a made object named after the field and index, such as
                        // "clips 2". An empty array gets nothing.
                        if (v is Array a && a.Rank == 1 && IsSceneType(ft.GetElementType()))
                            for (int i = 0; i < a.Length; i++)
                                if (!(a.GetValue(i) is Object e && e)) a.SetValue(Make(ft.GetElementType(), f.Name + " " + i, c.transform), i);
                        continue;
                    }
                    // An empty scene-typed field gets a made object named after the field, placed
                    // under the component's own object. An empty string array gets an empty array,
                    // and fields of other types stay null.
                    if (IsSceneType(ft)) f.SetValue(c, Make(ft, f.Name, c.transform));
                    else if (ft == typeof(string[])) f.SetValue(c, new string[0]);
                }
        }

        static bool IsSceneType(Type t) => t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(AudioMixerGroup)
            || typeof(Component).IsAssignableFrom(t);

        static object Make(Type t, string name, Transform parent)
        {
            // A field whose type is a singleton gets that singleton, not a new object.
            if (single.TryGetValue(t, out Component one)) return one;
            if (t == typeof(GameObject)) return Node(name, parent);
            if (t == typeof(Sprite)) return new Sprite { name = name };
            // 4410 samples at 44100 Hz on one channel makes a clip 0.1 seconds long.
            if (t == typeof(AudioClip)) return AudioClip.Create(name, 4410, 1, 44100, false);
            if (t == typeof(AudioMixerGroup)) return new AudioMixerGroup { name = name, audioMixer = new AudioMixer { name = name } };
            // Any other component type becomes a control, with the children Control gives it.
            return Control(t, name, parent);
        }
    }
}

/*
 * Finishes the scene from parts that other builds made. It builds the side bar's five tabs and
 * pages, a scale slider for each window that exists, canvases for the 3D import tools, the step
 * sliders, labels on the beat machine's sliders, the create-mode toggle, the generation window,
 * the folder buttons, the onboarding and tutorial screens and the file-browser entry's behaviour.
 * It reads the windows panel, the import tools, the browser template and the beat machine's fields
 * as they stand, so it must run after the builds that fill them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The timeline's side bar, the small UI parts and the onboarding screens.</summary>
        static partial void BuildUi()
        {
            var bm = Single<BeatMachine>();

            var expand = Single<TimelineExpandWindow>();
            expand.timelineWindowRect = (RectTransform)Node("Timeline Window", expand.transform).transform;
            expand.rt = (RectTransform)Node("Side Bar", expand.transform).transform;
            Transform pages = Node("Side Bar Pages", expand.transform).transform;
            expand.togGroup = Node("Side Bar Tabs", expand.transform).AddComponent<ToggleGroup>();
            // Because switch-off is allowed, the bar can have no tab on.
            expand.togGroup.allowSwitchOff = true;
            string[] tabs = { "Sounds", "Tracks", "Snap", "Tools", "Clips" };
            expand.pages = new Transform[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                expand.pages[i] = Node(tabs[i] + " Page", pages).transform;
                var tab = Control<Toggle>(tabs[i] + " Tab", expand.togGroup.transform);
                tab.group = expand.togGroup;
                // Each tab's handler is named after it, so the "Snap" tab calls Snap.
                Wire(tab, expand, tabs[i]);
            }
            Single<TimelineStartup>().expandWindow = expand.gameObject;

            var size = Single<SizeAdjust>();
            var titleBars = new List<Slider>();
            var hides = new List<RectTransform>();
            // Inactive windows count too, but only windows made before this call get a slider, and
            // the first Window call must already have set windows.
            foreach (WindowController w in windows.GetComponentsInChildren<WindowController>(true))
            {
                w.scaleSli = Slider(w.name + " Scale", w.transform, 0.5f, 1.3f, 1);
                Wire(w.scaleSli, w, "Scale");
                titleBars.Add(w.scaleSli);
                // Both lists grow together, so slider i and hide rect i belong to the same window.
                hides.Add(w.hide);
            }
            size.titleBarSliders = titleBars.ToArray();
            size.hidePos = hides.ToArray();

            Transform work = Single<GlobalControls>().importWindow3D.tools;
            work.gameObject.AddComponent<SpaceManager>();
            // Each new Canvas moves to sibling index 0, ahead of the tool's other children; the
            // nodes go under the tools, not into the list being walked.
            foreach (Transform w in work) Node("Canvas", w).AddComponent<Canvas>().transform.SetSiblingIndex(0);

            Transform steps = Node("Step Sliders", canvas).transform;
            // The sixteen step sliders are kept in no field; only All Steps gets a handler, a
            // BossSlider on itself.
            for (int i = 0; i < 16; i++) Slider("Step " + i, steps, 0, 1, 1);
            Slider all = Slider("All Steps", steps, 0, 1, 1);
            Wire(all, all.gameObject.AddComponent<BossSlider>(), "OnValueChanged");

            // The kind string sets the label's two flags: "length" sets only length, "shift" sets
            // only shift, and the tempo's empty string leaves both false.
            foreach (var (slider, kind) in new[] { (bm.lengthSli, "length"), (bm.shiftSli, "shift"), (bm.tempoSli, "") })
            {
                var label = slider.gameObject.AddComponent<SliderText>();
                label.s = slider;
                // This needs a Text under each slider's handle.
                label.handleText = slider.handleRect.GetComponentInChildren<Text>();
                label.length = kind == "length";
                label.shift = kind == "shift";
                Wire(slider, label, "UpdateText");
            }

            var flip = Single<TogTextFlip>();
            flip.label = Control<Text>("Mode Label", flip.transform);
            flip.textOn = "Create Mode";
            flip.textOff = "Edit Mode";
            // The toggle is made here only when the beat machine has none; the three handlers
            // below all hang on this one toggle.
            bm.createModeTog ??= Control<Toggle>("Create Mode", bm.transform);
            Wire(bm.createModeTog, flip, "ModeTog");
            Wire(bm.createModeTog, bm, "SelectNoneForCreateMode");
            Wire(bm.createModeTog, bm.editTools4CreateMode, "WorkAreaButton");

            var bodge = Single<GenerateBodge>();
            bodge.GenerateWindow = Node("Generate Window", bodge.transform);
            bodge.GenerateWindow.SetActive(false);
            // Opening the generation window also starts the unforced sync of the generation data, once a session.
            Button generation = Control<Button>("Generation Button", bodge.transform);
            Wire(generation, bodge, "generateFlipper");
            var files = Single<Files>();
            generation.onClick.AddListener(() => { if (bodge.GenerateWindow.activeSelf) files.UpdateGenerationFiles(false); });

            var folders = Single<SpecialFolderManager>();
            // Both lists must already exist on the component, because this only adds to them.
            folders.PcButtons.Add(Node("Open Data Folder", folders.transform));
            folders.MobileButtons.Add(Node("Share Data Folder", folders.transform));

            var listener = Single<OnBoardingListener>();
            var tutorial = Node("Tutorial", listener.transform).AddComponent<OnBoardingManager>();
            tutorial.screen1 = Node("Screen 1", tutorial.transform);
            // Screen 1 stays active, while screens 2 to 5 start hidden.
            foreach (int i in new[] { 2, 3, 4, 5 })
            {
                var screen = Node("Screen " + i, tutorial.transform);
                screen.SetActive(false);
                // The public fields screen2 to screen5 are set by name, so renaming them breaks
                // this lookup.
                typeof(OnBoardingManager).GetField("screen" + i).SetValue(tutorial, screen);
            }

            var onboard = Single<Onboard>();
            for (int i = 0; i < onboard.screens.Length; i++) onboard.screens[i] = Node("Onboard Screen " + i, onboard.transform).transform;
            onboard.nextBut = Control<Button>("Next Button", onboard.transform).gameObject;
            onboard.backBut = Control<Button>("Back Button", onboard.transform).gameObject;
            onboard.backBut.SetActive(false);

            // This is the template the projects build hid at child 0 of the browser content, and
            // its behaviour is added here.
            GameObject entry = Single<GlobalControls>().f.buttonTemplate;
            var appear = entry.AddComponent<ObjectAppear>();
            appear.thisButton = entry.AddComponent<FileBrowser_Button>();
            appear.someObject = Node("File Panel", entry.transform);
            appear.someObject.SetActive(false);
            entry.GetComponent<Button>().onClick.AddListener(appear.Appear);
            // The SelectManager is found on the entry's parent, the content where the projects
            // build put it.
            entry.GetComponent<Button>().onClick.AddListener(() => entry.transform.parent.GetComponent<SelectManager>().SetSelected(entry.transform));

            var videos = Single<videoLoadOnStartup>();
            var learn = Single<videoStartUp>();
            videos.videoTutorials = new List<GameObject>();
            learn.videos = new List<GameObject>();
            Wire(Control<Button>("Learn How", learn.transform), learn, "OnLearnHow");
            for (int i = 0; i < 2; i++)
            {
                // Each tutorial holds its own player of its own video.
                var v = Node("Video Tutorial " + i, videos.transform);
                var video = v.AddComponent<VideoManager>();
                // This gives "tutorial-1" and "tutorial-2" for i of 0 and 1.
                video.videoId = "tutorial-" + (i + 1);
                video.medCRL = Node("Video Player", v.transform).AddComponent<MediaPlayerCtrl>();
                video.medCRL.enabled = false;
                Button play = Control<Button>("Play Button", v.transform);
                Wire(play, video, "PlayPause");
                video.playButtonText = play.GetComponentInChildren<Text>();
                video.infoText = Control<Text>("Info Text", v.transform);
                v.SetActive(false);
                videos.videoTutorials.Add(v);
                // The same object goes into both lists, one for each startup component.
                learn.videos.Add(v);
            }
        }
    }
}

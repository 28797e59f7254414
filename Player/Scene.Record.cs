/*
 * Builds the recording screen around the Record component, moving its own object into the windows
 * panel, then builds BasicAudio1's example-clip area. The crop and playback sliders are handed to
 * the waveform drawer, and each button is wired to a handler on Record. The file browser UI is
 * added onto gc.f, the core the projects build makes, so that build has to come first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>
        /// The Record window (its player, crop and playback sliders over the waveform, record, mic, play and trim buttons,
        /// the processing pop-up, the import panel) and the timeline screen's recorder.
        /// </summary>
        static partial void BuildRecord()
        {
            var gc = Single<GlobalControls>();
            var rec = Single<Record>();
            Window("Record", rec.gameObject);
            Transform t = rec.transform;
            // The timeline build makes its own source for Record only when this one is missing, so
            // both screens play through this source.
            rec.currentAsrc = Node("Record Player", t).AddComponent<AudioSource>();
            rec.currentAsrc.playOnAwake = false;
            rec.recordDropdown = Dropdown("Recordings", t, "Record, then pick a recording");
            Wire(rec.recordDropdown, rec, "DropdownChanged");
            rec.popUp = Node("Pop Up", t);
            Node("Pop Up Text", rec.popUp.transform).AddComponent<Text>();
            rec.leftcropSli = Slider("Left Crop", t, 0, 0, 0, true);
            rec.rightcropSli = Slider("Right Crop", t, 0, 0, 0, true);
            rec.playbackSli = Slider("Playback", t, 0, 0, 0, true);
            Wire(rec.playbackSli, rec, "sliderChange", "playbackTouchUp");
            rec.wfDraw = Node("Waveform", t).AddComponent<WaveFormDraw>();
            rec.wfDraw.cropStart = rec.leftcropSli;
            rec.wfDraw.cropEnd = rec.rightcropSli;
            rec.wfDraw.playback = rec.playbackSli;
            Button trim = Control<Button>("Trim Button", t), play = Control<Button>("Play Button", t);
            Button record = Control<Button>("Record Button", t), mic = Control<Button>("Mic Button", t);
            Wire(trim, rec, "TrimClip");
            Wire(play, rec, "PlayStopRecording");
            Wire(record, rec, "ListenerStartStop");
            Wire(mic, rec, "MicStartStop");
            rec.trimButton = trim.gameObject;
            rec.playButton = play.gameObject;
            rec.recordButton = record.gameObject;
            rec.micButton = mic.gameObject;
            // The label is looked up among the play button's children, so it must sit below the
            // button.
            rec.playButtonText = play.GetComponentInChildren<Text>();
            Wire(Slider("Output Volume", t, 0, 1, 1), rec, "OutputVolumeChange");
            // This sits on the same object as the import window's core, so both screens browse
            // through that one core.
            rec.fileBrowser = gc.f.gameObject.AddComponent<FileBrowser_UI>();
            rec.fileBrowser.core = gc.f;

            rec.importPanel = Node("Import Panel", t).transform;
            rec.importFileName = Control<InputField>("Import Name", rec.importPanel);
            rec.importType = Dropdown("Import Type", rec.importPanel, "User", "Kick", "Snare", "Hat", "Tom", "Clap", "Perc", "Synth", "Tone", "Vocal", "Cymbal", "Other");

            var ba = Single<BasicAudio1>();
            Transform b = ba.transform;
            ba.editor = Single<editmanager>();
            ba.waver = Single<WaveFormTest>(ba.editor.transform);
            ba.jungleLoop = Node("Example Loop", b).AddComponent<AudioSource>();
            ba.jungleLoop.playOnAwake = false;
            ba.jungleLoop.loop = true;
            // This is the same default clip the sampler loads.
            ba.jungleLoop.clip = Resources.Load<AudioClip>("DefaultPack/Synth 1_n");
            ba.recordDropdown = Dropdown("Clips", b, "Pick a clip", "Clip 1", "Clip 2", "Clip 3", "Clip 4", "Clip 5", "Clip 6", "Clip 7", "Clip 8");
            Wire(ba.recordDropdown, ba, "DropdownChanged");
            // The example array and its length come from BasicAudio1; this only fills each slot
            // with a new node.
            for (int i = 0; i < ba.example.Length; i++) ba.example[i] = Node("Example " + i, b);
            Wire(Slider("Example Pitch", b, -3, 3, 1), ba, "PitchChange");
            Wire(Slider("Example Volume", b, 0, 1, 1), ba, "OutputVolumeChange");
        }
    }
}

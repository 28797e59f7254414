using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>
        /// The timeline editor: the new-sequence panel, the playhead, four tracks under the channel panel
        /// (its x from 0 to 1000 is the sequence, its heights the tracks' bands), the media drop-down and
        /// waveform, the edit buttons and the clip prefab the editor copies.
        /// </summary>
        static partial void BuildTimeline()
        {
            var ed = Single<editmanager>();
            Transform t = ed.transform;
            ed.tag = "edit";
            ed.gameObject.AddComponent<AudioSource>();
            // The last made, selected and copied clips are the editor's own, empty in the scene.
            Unset.UnionWith(new[] { "editmanager.clip", "editmanager.copyClip", "editmanager.lastSelClip" });

            ed.NewSequenceManager = Node("New Sequence", t);
            ed.timer = Control<InputField>("Sequence Length", ed.NewSequenceManager.transform);
            Wire(ed.timer, ed, "timeChange");
            Wire(Control<Button>("Start Sequence", ed.NewSequenceManager.transform), ed, "newTimelineStarter");

            ed.mainTime = Slider("Playhead", t, 0, 1, 0);
            Wire(ed.mainTime, ed, "playbackSwitch", "touchup");
            ed.scaleSlide = Slider("Zoom", t, 1, 4, 1);

            GameObject channels = Node("Channels", t);
            channels.tag = "ChannelMGR";
            channels.transform.localPosition = new Vector3(500, 300, 0);
            var mangs = new ChannelManager[4];
            var togs = new Toggle[4];
            var spots = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject track = Node("Channel" + (i + 1), channels.transform);
                track.tag = "Channel" + (i + 1);
                track.transform.localPosition = new Vector3(0, 87.5f - 75 * i, 0);
                mangs[i] = track.AddComponent<ChannelManager>();
                mangs[i].playheadSlider = ed.mainTime;
                mangs[i].edit = ed;
                spots[i] = Node("Clip Spot", track.transform).transform;
                // A tap on a track's toggle flips it and calls its toger (a click handler: on its change event
                // each toger would turn the others off and with them the new one).
                togs[i] = Control<Toggle>("Track " + (i + 1), t);
            }
            ed.Channel1 = mangs[0].transform; ed.Channel2 = mangs[1].transform; ed.Channel3 = mangs[2].transform; ed.Channel4 = mangs[3].transform;
            ed.channel1Mang = mangs[0]; ed.channel2Mang = mangs[1]; ed.channel3Mang = mangs[2]; ed.channel4Mang = mangs[3];
            ed.clip1Trans = spots[0]; ed.clip2Trans = spots[1]; ed.clip3Trans = spots[2]; ed.clip4Trans = spots[3];
            ed.tog1 = togs[0]; ed.tog2 = togs[1]; ed.tog3 = togs[2]; ed.tog4 = togs[3];

            var play = Control<Button>("Play", t);
            ed.playerpauseBut = play.GetComponentInChildren<Text>();
            ed.playerpauseBut.text = "▶";
            Wire(play, ed, "playpause");
            Wire(Control<Button>("Import", t), ed, "import");
            Wire(Control<Button>("Delete", t), ed, "dellastSelClip");
            Wire(Control<Button>("Copy", t), ed, "copyLastSelClip");
            Wire(Control<Button>("Paste", t), ed, "pasteLastSelClip");
            var undo = Single<UndoManager>(t);
            undo.tag = "UndoManager";
            ed.undoer = undo;
            Wire(Control<Button>("Undo", t), undo, "Undo");

            var wave = Single<WaveFormTest>(t);
            wave.playback = Slider("Clip Position", wave.transform, 0, 1, 0);
            wave.image = Control<RawImage>("Waveform", wave.transform);
            ed.waver = wave;
            ed.falseHandler = Node("Dragged Clip", t);
            ed.falseHandler.AddComponent<RawImage>();
            ed.falseHandler.SetActive(false);
            ed.auder = Control<AudioSource>("Media Playback", t);
            ed.auder.playOnAwake = false;

            var media = Single<MediaDropDownManager>(t);
            media.droper = Dropdown("Project Media", media.transform, "Media");
            Wire(media.droper, media, "DropdownChanged");
            media.projectClips = new List<AudioClip>();
            media.playback = ed.auder;
            // The waveform's press area, built with the recording screen: its clips play on the waveform's source.
            Single<BasicAudio1>().playback = ed.auder;

            var rec = Single<Record>();
            if (!rec.currentAsrc) rec.currentAsrc = Control<AudioSource>("currentAsrc", rec.transform);
            var toTimeline = Single<RecordToTimeline>(rec.transform);
            toTimeline.recordAudio = rec.currentAsrc;
            Wire(Control<Button>("To Timeline", toTimeline.transform), toTimeline, "TimelineImport");

            // The clip prefab: kept under an inactive holder so it wakes only as a copy.
            GameObject prefabs = Node("Prefabs", null);
            prefabs.SetActive(false);
            GameObject clip = Node("Clip", prefabs.transform);
            Node("Background", clip.transform).AddComponent<Image>();
            GameObject handle = Node("Handle", Node("Handle Slide Area", clip.transform).transform);
            handle.AddComponent<RawImage>();
            handle.AddComponent<Button>();
            var slider = clip.AddComponent<Slider>();
            slider.handleRect = (RectTransform)handle.transform;
            clip.AddComponent<AudioSource>().playOnAwake = false;
            var data = clip.AddComponent<ClipData>();
            data.clipslide = slider;
            // No limits until Start sets them from the placed clip, so a copy can be placed first.
            data.clipbackLimit = int.MaxValue;
            Wire(slider, data, "sliderChange");
            ed.clipPrefab = clip;
        }
    }
}

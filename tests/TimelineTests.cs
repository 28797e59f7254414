/*
 * Exercises the timeline editor, where positions are sample offsets at 44100 per second, so a 30 s
 * sequence spans 1323000 samples. It covers creating sequences, listing recordings in the media
 * dropdown, placing clips on tracks by import, drag and paste, playing them back and undoing
 * edits. The helpers build the scripted command text: Start sets up a sequence with two added
 * tones and imported recordings, Track chooses a track, Playhead moves the play position, Move
 * drags a clip's handle, and Int reads a printed number.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TimelineTests
    {
        /// <summary>
        /// Printed paths of the clip lists of tracks 1 to 3; an empty track prints as an empty
        /// string.
        /// </summary>
        const string Ch1 = "editmanager.channel1Mang.clips", Ch2 = "editmanager.channel2Mang.clips", Ch3 = "editmanager.channel3Mang.clips";

        /// <summary>A 30 s sequence and the recordings (Files sample paths) sent to the timeline's media; the user's pack holds a kick and a snare tone.</summary>
        static void Start(params string[] recordings)
        {
            // Start-up is held back so the two tones are in the user pack before it loads, and the
            // 4 s wait lets it finish before the sequence is made.
            App.Start(startUp: false);
            App.AddTone("tone kick_k.wav");
            App.AddTone("tone snare_s.wav");
            App.Run("wait 4\nset editmanager.timer 30\ncall editmanager.newTimelineStarter");
            // Each argument is a Files sample path whose clip is put on the recorder and sent to
            // the media list.
            foreach (string r in recordings) App.Run("set Record.currentAsrc.clip " + r + "\ncall RecordToTimeline.TimelineImport");
        }

        /// <summary>
        /// Turns track n's toggle on and calls its handler, so the next import or paste goes to
        /// that track.
        /// </summary>
        static string Track(int n) => "set editmanager.tog" + n + " true\ncall editmanager.toger" + n;
        /// <summary>
        /// Calls touchdown, then sets the playhead to a sample offset; for example, 22050 is 0.5 s.
        /// </summary>
        static string Playhead(int samples) => "call editmanager.touchdown\nset editmanager.mainTime " + samples;
        /// <summary>A drag of a clip's handle along its track, with the pointer down at (x, y).</summary>
        static string Move(string clip, int value, float x = 500, float y = 390) =>
            $"mouse {x} {y} down\nset {clip}.Slider {value}\ncall {clip}.ClipData.OnEndDrag\nmouse {x} {y} up";
        static int Int(string path) => int.Parse(App.Print(path));

        [Fact]
        public void NewSequenceTakesThirtyToSixHundredSeconds()
        {
            App.Start();
            // Lengths of 20 s and 601 s are both refused: the dialog stays open and the slider's
            // maximum stays at 1.
            App.Run("set editmanager.timer 20\ncall editmanager.newTimelineStarter\nset editmanager.timer 601\ncall editmanager.newTimelineStarter");
            Assert.Equal("New Sequence", App.Print("editmanager.NewSequenceManager"));
            Assert.Equal("1", App.Print("editmanager.mainTime.maxValue"));
            App.Run("set editmanager.timer 30\ncall editmanager.newTimelineStarter");
            Assert.Equal("New Sequence (inactive)", App.Print("editmanager.NewSequenceManager"));
            // 30 s is accepted: 30 × 44100 = 1323000 samples.
            Assert.Equal("1323000", App.Print("editmanager.mainTime.maxValue"));
        }

        [Fact]
        public void MediaListsARecordingOnceAndShowsTheChosenClip()
        {
            // The same kick is sent twice, yet it is listed once after the Media heading.
            Start("Files.kicks.0.clip", "Files.kicks.0.clip");
            Assert.Equal("0: Media | Kick 1", App.Print("MediaDropDownManager.droper"));
            App.Run("set MediaDropDownManager.droper 1");
            Assert.Equal("Kick 1 (0.1 s)", App.Print("editmanager.auder.clip"));
            Assert.NotEqual("null", App.Print("WaveFormTest.image.texture"));
            // Choosing the heading entry keeps the last chosen clip in the preview player.
            App.Run("set MediaDropDownManager.droper 0");
            Assert.Equal("Kick 1 (0.1 s)", App.Print("editmanager.auder.clip"));

            // With tracks 3 and 4 chosen in turn, each import puts one clip on that track.
            App.Run(Track(3) + "\ncall editmanager.import\n" + Track(4) + "\ncall editmanager.import");
            Assert.Equal("Clip(Clone)", App.Print(Ch3));
            Assert.Equal("Clip(Clone)", App.Print("editmanager.channel4Mang.clips"));
        }

        [Fact]
        public void TwoClipsOnTwoTracksPlayAtTheirPlaces()
        {
            Start("Files.kicks.1.clip", "Files.snares.1.clip");
            // The kick imported with no track chosen goes on track 1.
            App.Run("set MediaDropDownManager.droper 1\n" + Playhead(22050) + "\ncall editmanager.import");
            // The snare from its middle, pulled off the waveform and let go on track 2 at 2 s.
            const string Drag = "mouse 0 600 down\ncall BasicAudio1.OnPointerDown\nmouse 0 550 move\nmouse {0} move\nmouse {0} up";
            App.Run("set MediaDropDownManager.droper 2\nset WaveFormTest.playback 0.5\n" + string.Format(Drag, "66.67 312"));
            Assert.Equal("tone snare (0.05 s)", App.Print(Ch2 + ".0.AudioSource.clip"));
            Assert.Equal(22050, Int(Ch1 + ".0.ClipData.startPos"));
            int snare = Int(Ch2 + ".0.ClipData.startPos");
            // 2 s is 88200 samples; the drop point may land up to 2200 samples earlier.
            Assert.InRange(snare, 86000, 88200);
            // The timeline recorder's recording of the mic (the kick tone), shown on the waveform, let go on track 3 at 2.3 s.
            HostSettings.MicWav = System.IO.Path.Combine(App.Data, "Sample Packs", "User Pack", "tone kick_k.wav");
            const string Mic = "call BasicAudio1.MicStartStop\nwait 0.2\ncall BasicAudio1.MicStartStop\nwait 0.1\n";
            App.Run(Mic + string.Format(Drag, "80 237"));
            Assert.StartsWith("micRecording0", App.Print(Ch3 + ".0.AudioSource.clip"));
            int rec = Int(Ch3 + ".0.ClipData.startPos");
            // A second recording is made, then entry 1 of the recording dropdown loads the first
            // one into the preview player.
            App.Run(Mic + "set BasicAudio1.recordDropdown 1");
            Assert.StartsWith("micRecording0", App.Print("editmanager.auder.clip"));

            // Played from the kick's start: the kick at once, the snare at its place after it.
            App.Run(Playhead(22050));
            // Engine output is captured only for the 2.2 s of playback.
            Engine.StartOutputCapture();
            App.Run("call editmanager.playpause\nwait 2.2");
            float[] output = Engine.StopOutputCapture();
            Assert.Equal("||", App.Print("editmanager.playerpauseBut"));
            App.Run("call editmanager.playpause");
            Assert.Equal("▶", App.Print("editmanager.playerpauseBut"));
            // The playhead has advanced by the waited time: 22050 + 97020 = 119070 up to 22050 +
            // 99225 = 121275.
            Assert.InRange(Int("editmanager.mainTime"), 22050 + 2.2 * 44100, 22050 + 2.25 * 44100);
            Assert.Equal("False", App.Print(Ch2 + ".0.AudioSource.isPlaying"));

            // True when any frame in [from, to) is non-zero; frames count from the playhead's
            // start at 22050, and output[2 * i] reads the first value of each interleaved pair.
            Func<int, int, bool> sounds = (from, to) => Enumerable.Range(from, to - from).Any(i => output[2 * i] != 0);
            Assert.True(sounds(0, 10));
            // Silence from frame 4410 (0.1 s) up to the snare's offset from the playhead.
            Assert.False(sounds(4410, snare - 22050));
            Assert.True(sounds(snare - 22050, snare - 22040));
            // The snare is a 0.05 s tone, 2205 frames, so silence returns until the mic clip's
            // offset.
            Assert.False(sounds(snare - 22050 + 2205, rec - 22050));
            Assert.True(sounds(rec - 22050, rec - 22040));
        }

        [Fact]
        public void ClipsMoveWithinTheirNeighboursAndLimitsChangeTrackAndUndo()
        {
            Start("Files.kicks.0.clip");
            // Track 1 gets two kicks, at 0 and at 6615 (0.15 s); track 2 gets one at 44100.
            App.Run("set MediaDropDownManager.droper 1\n" + Track(1) + "\ncall editmanager.import\n" + Playhead(6615) + "\ncall editmanager.import");
            App.Run(Track(2) + "\n" + Playhead(44100) + "\ncall editmanager.import\nwait 0.1");

            // Dragged to 3000, the second clip stops at 4410, where the first clip, starting at 0,
            // ends.
            App.Run(Move(Ch1 + ".1", 3000));
            Assert.Equal(4410, Int(Ch1 + ".1.ClipData.startPos"));
            App.Run(Move(Ch1 + ".1", 2000000));
            // Dragged past the end, the handle stops at 1320795, which is 2205 samples short of
            // 1323000.
            Assert.Equal("1320795", App.Print(Ch1 + ".1.Slider"));
            // Each undo restores the previous place: first 4410, then the imported 6615.
            App.Run("call UndoManager.Undo");
            Assert.Equal(4410, Int(Ch1 + ".1.ClipData.startPos"));
            App.Run("call UndoManager.Undo");
            Assert.Equal(6615, Int(Ch1 + ".1.ClipData.startPos"));
            // The first clip's move undone: back before its neighbour, also with that neighbour last at the track's end.
            App.Run(Move(Ch1 + ".0", 3000) + "\ncall UndoManager.Undo");
            Assert.Equal(0, Int(Ch1 + ".0.ClipData.startPos"));
            // Moves the second clip to the end, moves the first clip, then undoes the first clip's
            // move.
            App.Run(Move(Ch1 + ".1", 2000000) + "\n" + Move(Ch1 + ".0", 3000) + "\ncall UndoManager.Undo");
            Assert.Equal(0, Int(Ch1 + ".0.ClipData.startPos"));
            App.Run("call UndoManager.Undo");
            Assert.Equal(6615, Int(Ch1 + ".1.ClipData.startPos"));

            // Pulled off track 2 and let go between the two on track 1, where it doesn't fit: it goes back.
            App.Run("mouse 44 312 down\nset " + Ch2 + ".0.Slider 50000\nmouse 44 390 move\nmouse 4.2 390 move\nmouse 4.2 390 up");
            Assert.Equal("Clip(Clone), Clip(Clone)", App.Print(Ch1));
            Assert.Equal("50000", App.Print(Ch2 + ".0.Slider"));
            // Let go on track 3 at the middle of the sequence.
            App.Run("mouse 44 312 down\nset " + Ch2 + ".0.Slider 60000\nmouse 44 390 move\nmouse 500 237 move\nmouse 500 237 up");
            // Track 2 is emptied, and the clip lands at 661500, half of 1323000.
            Assert.Equal("", App.Print(Ch2));
            Assert.Equal("661500", App.Print(Ch3 + ".0.Slider"));
            // Undo puts it back on track 2 at 60000, its place before the drag.
            App.Run("call UndoManager.Undo");
            Assert.Equal("", App.Print(Ch3));
            Assert.Equal("60000", App.Print(Ch2 + ".0.Slider"));
        }

        [Fact]
        public void SelectedClipIsDeletedCopiedPastedAndUndone()
        {
            Start("Files.kicks.0.clip");
            // One kick is imported at 22050 on track 1 and copied, then pasted on track 2 at
            // 44100.
            App.Run("set MediaDropDownManager.droper 1\n" + Track(1) + "\n" + Playhead(22050) + "\ncall editmanager.import\ncall editmanager.copyLastSelClip");
            App.Run(Track(2) + "\n" + Playhead(44100) + "\ncall editmanager.pasteLastSelClip\nwait 0.1");
            Assert.Equal(44100, Int(Ch2 + ".0.ClipData.startPos"));
            // The playhead ends at the pasted clip's end, 4410 samples (0.1 s) after its start.
            Assert.Equal(44100 + 4410, Int("editmanager.mainTime"));
            Assert.Equal("(0.0, 0.0, 0.0)", App.Print("editmanager.transform.localPosition"));

            // Delete acts on the last selected clip, the pasted one; the first undo restores it
            // and the second undoes the paste.
            App.Run("call editmanager.dellastSelClip");
            Assert.Equal("", App.Print(Ch2));
            App.Run("call UndoManager.Undo");
            Assert.Equal(44100, Int(Ch2 + ".0.ClipData.startPos"));
            App.Run("call UndoManager.Undo\nwait 0.1");
            Assert.Equal("", App.Print(Ch2));
            Assert.Equal("Clip(Clone)", App.Print(Ch1));

            // The older paste: on tracks 2 to 4 at the copied clip's own place.
            App.Run(Track(3) + "\ncall editmanager.passterclip\nwait 0.1");
            Assert.Equal(22050, Int(Ch3 + ".0.ClipData.startPos"));
        }
    }
}

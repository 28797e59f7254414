/*
 * Checks wav export, microphone and output recording, playback, trimming, sharing and importing of
 * recordings, and the timeline recorder, through scripted commands. Wav reads a recording back
 * from the Recordings folder, Data flattens it into interleaved samples, and Onsets turns those
 * into sound start times rounded to hundredths so they compare exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RecordTests
    {
        /// <summary>
        /// One Kick row named "tone kick", matching the "tone kick_k.wav" sample the tests add,
        /// with notes at steps 0 and 8 at tempo 150.
        /// </summary>
        const string TwoKicks = "call BeatMachine.String2Pattern \"0#tone kick$Kick,0:0:0:1:1_8:0:0:1:1]0]0]0]0]0]150\"";

        static AudioClip Wav(string name) => WavFile.Read(Path.Combine(App.Data, "Recordings", name + ".wav"));

        static float[] Data(AudioClip c)
        {
            // Samples are interleaved, so the buffer needs samples × channels values.
            var data = new float[c.samples * c.channels];
            c.GetData(data, 0);
            return data;
        }

        /// <summary>The times (s) where sound starts after at least 0.1 s of quiet.</summary>
        static List<double> Onsets(AudioClip c) => App.Onsets(Data(c), c.channels, c.frequency, 0.05f, 0.1).Select(t => Math.Round(t, 2)).ToList();

        /// <summary>
        /// Starts the mic, waits the given time, stops, then waits 0.1 s before anything reads the
        /// file.
        /// </summary>
        static void MicRecording(double seconds) => App.Run("call Record.MicStartStop\nwait " + seconds + "\ncall Record.MicStartStop\nwait 0.1");

        [Fact]
        public void ExportWritesTheBeatWithTheTemposSpacing()
        {
            App.Start(startUp: false);
            App.AddTone("tone kick_k.wav");
            App.Run("wait 4\n" + TwoKicks + "\nset GlobalControls.fileDrop \"Export (.wav)\"\nset GlobalControls.saveInput my beat\ncall GlobalControls.OkayButton\nwait 5.5");

            // 150 bpm: a step is 30 / 150 s, so step 8 sounds 1.6 s after step 0.
            Assert.Equal(new[] { 0.0, 1.6 }, Onsets(Wav("my beat")));
            // The new export is listed after the prompt entry and the Record window is brought
            // forward.
            Assert.Equal("1: Record, then pick a recording | my beat", App.Print("Record.recordDropdown"));
            Assert.Equal("Record", App.Print("GlobalControls.activeWindow"));
        }

        [Fact]
        public void ExportWithoutANameOrWithoutNotesWritesNothing()
        {
            App.Start();
            App.Run("set GlobalControls.fileDrop \"Export (.wav)\"\ncall GlobalControls.OkayButton");
            Assert.Equal(Color.red.ToString(), App.Print("GlobalControls.saveInput.Image.color"));
            // With a name but no notes, no recording starts and the Recordings folder stays empty.
            App.Run("set GlobalControls.saveInput beat\ncall GlobalControls.OkayButton\nwait 1.5");
            Assert.Equal("False", App.Print("Record.isRecording"));
            Assert.Empty(Directory.GetFiles(Path.Combine(App.Data, "Recordings")));
        }

        [Fact]
        public void RecordingsAreNamedAfterTheOnesTakenListedAndSelected()
        {
            App.Start(startUp: false);
            App.AddTone("tone kick_k.wav");
            App.Run("wait 4");
            // Points the mic input at the kick sample so mic recordings contain sound.
            HostSettings.MicWav = Path.Combine(App.Data, "Sample Packs", "User Pack", "tone kick_k.wav");
            MicRecording(0.5);
            MicRecording(0.5);
            MicRecording(1.2);
            App.Run(TwoKicks + "\ncall Record.ListenerStartStop\nwait 2\ncall Record.ListenerStartStop\nwait 0.1");

            // Repeat mic recordings take the next free "(n)" suffix; the output recording is named
            // "Audio Recording".
            Assert.Equal("4: Record, then pick a recording | Mic Recording | Mic Recording (1) | Mic Recording (2) | Audio Recording",
                App.Print("Record.recordDropdown"));
            Assert.Equal("00:00 / 0:02", App.Print("Record.audTime"));
            Assert.Equal("False", App.Print("BeatMachine.running"));
            // The first 4410 values, 0.1 s at the mono 44100 Hz rate, must hold sound above 0.1.
            Assert.True(Data(Wav("Mic Recording (2)")).Take(4410).Max() > 0.1f);
            Assert.NotEmpty(Onsets(Wav("Audio Recording")));
            // Index 3 is the third mic recording, since index 0 is the prompt; the 1.2 s take
            // lasts 1.217 s.
            App.Run("set Record.recordDropdown 3");
            Assert.Equal("Mic Recording (2) (1.217 s)", App.Print("Record.currentAsrc.clip"));
            Assert.Equal("00:00 / 0:01", App.Print("Record.audTime"));
        }

        [Fact]
        public void PlaybackLoopsBetweenTheCropsSeeksAndTrimsTheFile()
        {
            App.Start();
            MicRecording(2);
            // Mono at 44100 Hz: the crops at 0.5 s and 1 s.
            App.Run("set Record.leftcropSli 22050\nset Record.rightcropSli 44100\ncall Record.PlayStopRecording\nwait 1.2");
            Assert.InRange(float.Parse(App.Print("Record.playbackSli")), 22050, 44100);
            Assert.Equal("Looping playback...", App.Print("Record.info"));

            // Touching the slider stops playback; 55125 samples is 1.25 s, shown as "0:01" of the
            // 2 s clip.
            App.Run("call Record.playbackTouchDown\nset Record.playbackSli 55125");
            Assert.Equal("Stopped playback.", App.Print("Record.info"));
            Assert.Equal("55125", App.Print("Record.currentAsrc.timeSamples"));
            Assert.Equal("0:01 / 0:02", App.Print("Record.audTime"));

            // Trimming keeps only the cropped 44100 − 22050 = 22050 samples, 0.5 s, under the same
            // name.
            App.Run("call Record.TrimClip\nwait 0.1");
            Assert.Equal(22050, Wav("Mic Recording").samples);
            Assert.Equal("1: Record, then pick a recording | Mic Recording", App.Print("Record.recordDropdown"));
            Assert.Equal("Mic Recording (0.5 s)", App.Print("Record.currentAsrc.clip"));

            // Share writes its request to the console, so the writer is swapped in and restored in
            // finally even if the call throws.
            TextWriter console = Console.Out;
            var shared = new StringWriter();
            Console.SetOut(shared);
            try { App.Run("call Record.Share"); }
            finally { Console.SetOut(console); }
            Assert.Contains(Path.Combine(App.Data, "Recordings") + "/Mic Recording.wav, subject \"\", type audio/wav", shared.ToString());
        }

        [Fact]
        public void OutputVolumeScalesTheOutputRecording()
        {
            App.Start(startUp: false);
            App.AddTone("tone kick_k.wav");
            try
            {
                // Output volume 0 should yield a file with no onsets; finally restores volume 1
                // even when an assertion throws.
                App.Run("wait 4\n" + TwoKicks + "\ncall Record.OutputVolumeChange 0\ncall Record.ListenerStartStop\nwait 2\ncall Record.ListenerStartStop\nwait 0.1");
                Assert.Equal("Clip loaded.", App.Print("Record.info"));
                Assert.Empty(Onsets(Wav("Audio Recording")));
            }
            finally { App.Run("call Record.OutputVolumeChange 1"); }
        }

        [Fact]
        public void ImportCopiesTheRecordingIntoItsTypeUnlessTheNameIsEmptyOrTaken()
        {
            App.Start();
            MicRecording(1);
            App.Run("call Record.OpenImportPanel\ncall Record.ImportToBeatMachine");
            Assert.Equal("Please enter a file name", App.Print("Record.importErrorText"));
            Assert.Empty(Directory.GetFiles(Path.Combine(App.Data, "Sample Packs", "User Pack")));

            App.Run("set Record.importFileName my voice\nset Record.importType Vocal\ncall Record.ImportToBeatMachine\nwait 3");
            Assert.Equal("Imported to Vocals", App.Print("Record.info"));
            Assert.Equal("0", App.Print("Record.importPanel.GetSiblingIndex"));
            // The import is a byte-for-byte copy, named with "_v" for the Vocal type.
            Assert.Equal(File.ReadAllBytes(Path.Combine(App.Data, "Recordings", "Mic Recording.wav")),
                File.ReadAllBytes(Path.Combine(App.Data, "Sample Packs", "User Pack", "my voice_v.wav")));
            Assert.Contains("my voice (1.017 s)", App.Print("Files.vocals"));

            App.Run("call Record.OpenImportPanel\ncall Record.ImportToBeatMachine");
            Assert.Equal("File name is taken, try again", App.Print("Record.importErrorText"));
            // The error text is expected to clear within 6.1 s.
            App.Run("wait 6.1");
            Assert.Equal("", App.Print("Record.importErrorText"));
        }

        [Fact]
        public void TimelineRecorderKeepsEachRecordingAndPlaysTheChosenClipFromTheWaveformsPosition()
        {
            App.Start(startUp: false);
            App.AddTone("tone kick_k.wav");
            // The example loop is a blank placeholder, so the beat plays the user's kick every 0.8 s.
            App.Run("wait 4\ncall BeatMachine.String2Pattern \"0#tone kick$Kick,0:0:0:1:1_4:0:0:1:1_8:0:0:1:1_12:0:0:1:1]0]0]0]0]0]150\""
                + "\ncall BasicAudio1.PlayPause\ncall BasicAudio1.PitchChange 1.5");
            Assert.Equal("1.5", App.Print("BasicAudio1.jungleLoop.pitch"));
            // Two output recordings and one mic recording of 1 s each become clips numbered 0 to 2
            // in recording order.
            foreach (string rec in new[] { "ListenerStartStop", "ListenerStartStop", "MicStartStop" })
                App.Run("call BasicAudio1." + rec + "\nwait 1\ncall BasicAudio1." + rec + "\nwait 0.1");
            Assert.Equal("audioListener0 (1.017 s), audioListener1 (1.017 s), micRecording2 (1.017 s)", App.Print("BasicAudio1.myClips"));
            Assert.NotEmpty(Onsets(Wav("audioListener1")));

            App.Run("set BasicAudio1.recordDropdown 1\nset BasicAudio1.recordDropdown 3");
            Assert.Equal("micRecording2 (1.017 s)", App.Print("BasicAudio1.playback.clip"));
            App.Run("call BasicAudio1.ExportToWavFile\nwait 0.1");
            // 44835 samples is about 1.017 s at 44100 Hz, the length listed for each clip.
            Assert.Equal(44835, Wav("exportClip3").samples);
            App.Run("set WaveFormTest.playback 0.5\ncall BasicAudio1.PlayStopRecording");
            // Half of 44835 truncates to 22417, where playback should start; the 800-sample
            // allowance, about 18 ms, covers playback already moving on.
            Assert.InRange(int.Parse(App.Print("BasicAudio1.playback.timeSamples")), 22417, 22417 + 800);
            Assert.Equal("Stop Clip", App.Print("BasicAudio1.play"));

            // After stopping, only Example 2 stays active, resetClip returns the waveform position
            // to 0 and the loop is left stopped.
            App.Run("call BasicAudio1.PlayStopRecording\ncall BasicAudio1.ChangeExample 2\ncall BasicAudio1.resetClip\ncall BasicAudio1.PlayPause");
            Assert.Equal("Example 0 (inactive), Example 1 (inactive), Example 2", App.Print("BasicAudio1.example"));
            Assert.Equal("0", App.Print("WaveFormTest.playback"));
            Assert.Equal("False", App.Print("BasicAudio1.jungleLoop.isPlaying"));
        }
    }
}

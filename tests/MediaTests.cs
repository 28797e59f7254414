/*
 * Checks the tutorial videos, the sampler keys and the dancer through scripted commands and
 * printed state. Tutorial(i) builds the command path of the i-th tutorial's manager and Video(i)
 * fetches its media player; in these tests tutorial i reads its files from the folder "tutorial-"
 * followed by i + 1.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MediaTests
    {
        /// <summary>The tutorials the learn-how button shows, each with its own player.</summary>
        static string Tutorial(int i) => $"videoStartUp.videos.{i}.VideoManager";
        static MediaPlayerCtrl Video(int i) => Player.Scene.Get<videoStartUp>().videos[i].GetComponent<VideoManager>().medCRL;

        [Fact]
        public void VideoTellsToGoOnlineThenResolvesAndPlaysThe360Mp4()
        {
            App.Start();
            HostSettings.Online = false;
            App.Run("call videoStartUp.OnLearnHow\ncall " + Tutorial(0) + ".PlayPause");
            Assert.Equal("Video Tutorial 0", App.Print("videoStartUp.videos.0"));
            Assert.Equal("Turn on wifi or data and try again...", App.Print(Tutorial(0) + ".infoText"));

            HostSettings.Online = true;
            Directory.CreateDirectory(Path.Combine(HostSettings.VideoFolder, "tutorial-1"));
            // Of the three files only "360.mp4" is expected to be chosen, neither the lower
            // resolution nor the other format.
            foreach (string f in new[] { "240.mp4", "360.webm", "360.mp4" }) File.WriteAllText(Path.Combine(HostSettings.VideoFolder, "tutorial-1", f), "");
            // The loading text is checked straight after the call, before any wait lets the file
            // resolve.
            global::Player.Commands.Call(Tutorial(0) + ".PlayPause");
            Assert.Equal("Loading, please wait...", App.Print(Tutorial(0) + ".infoText"));
            App.Run("wait 0.1");
            Assert.EndsWith("tutorial-1/360.mp4", Video(0).m_strFileName);
            Assert.True(Video(0).enabled && Video(0).playing);
            Assert.Equal("", App.Print(Tutorial(0) + ".infoText"));

            // PlayPause toggles: pausing shows "▶" and a second tap resumes.
            App.Run("call " + Tutorial(0) + ".PlayPause");
            Assert.False(Video(0).playing);
            Assert.Equal("▶", App.Print(Tutorial(0) + ".playButtonText"));
            App.Run("call " + Tutorial(0) + ".PlayPause");
            Assert.True(Video(0).playing);
        }

        [Fact]
        public void VideoWithoutA360Mp4StopsLoadingAndATapAsksAgain()
        {
            App.Start();
            string folder = Path.Combine(HostSettings.VideoFolder, "tutorial-2");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "720.mp4"), "");
            // With only "720.mp4" present, loading is expected to stop quietly, leaving the player
            // disabled and the play symbol shown.
            App.Run("call videoLoadOnStartup.turnOn\ncall " + Tutorial(1) + ".PlayPause\nwait 0.1");
            Assert.Equal("", App.Print(Tutorial(1) + ".infoText"));
            Assert.Equal("▶", App.Print(Tutorial(1) + ".playButtonText"));
            Assert.False(Video(1).enabled);
            // Adding the missing file lets the next tap find and play it.
            File.WriteAllText(Path.Combine(folder, "360.mp4"), "");
            App.Run("call " + Tutorial(1) + ".PlayPause\nwait 0.1");
            Assert.EndsWith("tutorial-2/360.mp4", Video(1).m_strFileName);
            Assert.True(Video(1).enabled && Video(1).playing);
        }

        [Fact]
        public void SamplerKeysPlayTheSampleAtTheirSemitones()
        {
            App.Start();
            // Key semitone s plays the source at index s + 1, so "-1" is index 0 and "2" is index
            // 3, pitched 2^(s/12): about 0.9439 and 1.1225, checked to 4 places.
            App.Run("key -1");
            Assert.Equal("-1", App.Print("Sampler.pitches.0.name"));
            Assert.Equal("True", App.Print("Sampler.pitches.0.AudioSource.isPlaying"));
            Assert.Equal("False", App.Print("Sampler.pitches.3.AudioSource.isPlaying"));
            App.Run("key 2");
            Assert.Equal("True", App.Print("Sampler.pitches.3.AudioSource.isPlaying"));
            Assert.Equal(Mathf.Pow(2, 2 / 12f), float.Parse(App.Print("Sampler.pitches.3.AudioSource.pitch")), 4);
            Assert.Equal(Mathf.Pow(2, -1 / 12f), float.Parse(App.Print("Sampler.pitches.0.AudioSource.pitch")), 4);
        }

        [Fact]
        public void DancerFollowsTheDragAndComesBackAtItsStartInStepWithPlay()
        {
            App.Start();
            // A drag of 100 by 50 pixels moves the dancer to (1.0, 0.5), so 100 pixels make one
            // unit here.
            App.Run("mouse 960 540 down\nmouse 1060 590 move\nmouse 1060 590 up");
            Assert.Equal("(1.0, 0.5, 0.0)", App.Print("Dance.dancer.0.transform.position"));

            App.Run("call Dance.OnOff false");
            Assert.Equal("Dancer (inactive)", App.Print("Dance.dancer.0.gameObject"));
            // Switching the dancer back on resets it to the origin and its first dance state.
            App.Run("call Dance.OnOff true");
            Assert.Equal("(0.0, 0.0, 0.0)", App.Print("Dance.dancer.0.transform.position"));
            Assert.Equal("[0, Dance1]", App.Print("Dance.dancer.0.anim.states"));
            // After Play, a dancer switched back on is expected to start idle.
            App.Run("call GlobalControls.Play\ncall Dance.OnOff false\ncall Dance.OnOff true");
            Assert.Equal("[0, Idle]", App.Print("Dance.dancer.0.anim.states"));
            // The end of a recording of the beat stops it: the dancer switched back on stays idle.
            App.Run("call GlobalControls.Play\ncall Record.ListenerStartStop\nwait 0.2\ncall Record.ListenerStartStop\ncall Dance.OnOff false\ncall Dance.OnOff true");
            Assert.Equal("[0, Idle]", App.Print("Dance.dancer.0.anim.states"));
        }
    }
}

using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MediaTests
    {
        static MediaPlayerCtrl Video => Object.FindObjectOfType<MediaPlayerCtrl>() ?? (MediaPlayerCtrl)Resources.FindObjectsOfTypeAll(typeof(MediaPlayerCtrl))[0];

        [Fact]
        public void VideoTellsToGoOnlineThenResolvesAndPlaysThe360Mp4()
        {
            App.Start();
            HostSettings.Online = false;
            App.Run("call VideoManager.PlayPause");
            Assert.Equal("Turn on wifi or data and try again...", App.Print("VideoManager.infoText"));

            HostSettings.Online = true;
            Directory.CreateDirectory(Path.Combine(HostSettings.VideoFolder, "tutorial"));
            foreach (string f in new[] { "240.mp4", "360.webm", "360.mp4" }) File.WriteAllText(Path.Combine(HostSettings.VideoFolder, "tutorial", f), "");
            global::Player.Commands.Call("VideoManager.PlayPause");
            Assert.Equal("Loading, please wait...", App.Print("VideoManager.infoText"));
            App.Run("wait 0.1");
            Assert.EndsWith("tutorial/360.mp4", Video.m_strFileName);
            Assert.True(Video.enabled && Video.playing);
            Assert.Equal("", App.Print("VideoManager.infoText"));

            App.Run("call VideoManager.PlayPause");
            Assert.False(Video.playing);
            Assert.Equal("▶", App.Print("VideoManager.playButtonText"));
            App.Run("call VideoManager.PlayPause");
            Assert.True(Video.playing);
        }

        [Fact]
        public void VideoWithoutA360Mp4StaysLoading()
        {
            App.Start();
            Directory.CreateDirectory(Path.Combine(HostSettings.VideoFolder, "tutorial"));
            File.WriteAllText(Path.Combine(HostSettings.VideoFolder, "tutorial", "720.mp4"), "");
            App.Run("call VideoManager.PlayPause\nwait 0.1\ncall VideoManager.PlayPause");
            Assert.Equal("Loading, please wait...", App.Print("VideoManager.infoText"));
            Assert.False(Video.enabled);
        }

        [Fact]
        public void SamplerKeysPlayTheSampleAtTheirSemitones()
        {
            App.Start();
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
            App.Run("mouse 960 540 down\nmouse 1060 590 move\nmouse 1060 590 up");
            Assert.Equal("(1.0, 0.5, 0.0)", App.Print("Dance.dancer.0.transform.position"));

            App.Run("call Dance.OnOff false");
            Assert.Equal("Dancer (inactive)", App.Print("Dance.dancer.0.gameObject"));
            App.Run("call Dance.OnOff true");
            Assert.Equal("(0.0, 0.0, 0.0)", App.Print("Dance.dancer.0.transform.position"));
            Assert.Equal("[0, Dance1]", App.Print("Dance.dancer.0.anim.states"));
            App.Run("call GlobalControls.Play\ncall Dance.OnOff false\ncall Dance.OnOff true");
            Assert.Equal("[0, Idle]", App.Print("Dance.dancer.0.anim.states"));
        }
    }
}

/*
 * Checks the effects panel by reading back each channel's exposed audio-mixer parameters after
 * commands set its sliders, drop-downs and buttons. The panel edits one channel at a time, chosen
 * by channelChoice, and switching channels reloads the sliders from that channel. Resets, reverb
 * presets, page and channel changes and random effects are checked against the undo stack. A saved
 * project is then reopened to see each channel restored.
 */
using Player;
using Xunit;

namespace Tests
{
    public class EffectsTests
    {
        static float Mix(int channel, string name)
        {
            // Fails with the parameter's name when the channel's mixer has no such exposed
            // parameter; otherwise returns the value GetFloat reads.
            Assert.True(Scene.Get<Effects>().channels[channel].channel.audioMixer.GetFloat(name, out float v), name);
            return v;
        }

        [Fact]
        public void EachSliderSetsTheChosenChannelsMixerAndSwitchingShowsThatChannel()
        {
            App.Start();
            (string slider, string name, float value)[] all = {
                ("lowCutoffSlider", "lowpassCutoffFreq", 500), ("lowResSlider", "lowpassResonance", 3), ("highCutoffSlider", "highpassCutoffFreq", 800),
                ("highResSlider", "highpassResonance", 4), ("distSlider", "distortionLevel", 0.4f), ("volumeSlider", "volume", -12), ("pitchSlider", "pitch", 1.5f),
                ("flangeWetSlider", "flangeWetMix", 0.5f), ("flangeDrySlider", "flangeDryMix", 0.5f), ("flangeRateSlider", "flangeRate", 2), ("flangeDepthSlider", "flangeDepth", 0.5f),
                ("echoWetSlider", "echoWetMix", 0.5f), ("echoDrySlider", "echoDryMix", 0.5f), ("echoDelaySlider", "echoDelay", 800), ("echoDecaySlider", "echoDecay", 0.5f),
                ("chorusWetSlider", "chorusWetMix2", 0.5f), ("chorusDrySlider", "chorusDryMix", 0.5f), ("chorusDelaySlider", "chorusDelay", 20),
                ("chorusDepthSlider", "chorusDepth", 0.5f), ("chorusFbackSlider", "chorusFeedback", 0.5f), ("chorusRateSlider", "chorusRate", 2) };
            // Every value below goes to channel 1 and must read back unchanged from that channel's
            // mixer, parameter by parameter.
            App.Run("set Effects.channelChoice 1");
            foreach (var s in all)
            {
                App.Run("set Effects." + s.slider + " " + s.value);
                Assert.Equal(s.value, Mix(1, s.name));
            }
            // The cutoff of 3000 set on channel 3 must not reach channel 1. Switching back shows
            // channel 1's 500 and -12, and channel 3 shows its 3000 with an untouched volume of 0.
            App.Run("set Effects.channelChoice 3\nset Effects.lowCutoffSlider 3000\nset Effects.channelChoice 1");
            Assert.Equal("500", App.Print("Effects.lowCutoffSlider"));
            Assert.Equal("-12", App.Print("Effects.volumeSlider"));
            App.Run("set Effects.channelChoice 3");
            Assert.Equal("3000", App.Print("Effects.lowCutoffSlider"));
            Assert.Equal("0", App.Print("Effects.volumeSlider"));
            // Channel 0 was never edited and keeps a low-pass cutoff of 20000.
            Assert.Equal(20000, Mix(0, "lowpassCutoffFreq"));
            Assert.Equal(3000, Mix(3, "lowpassCutoffFreq"));
            Assert.Equal(500, Mix(1, "lowpassCutoffFreq"));
        }

        [Fact]
        public void ResetUndoesAsOneStepAndResetAllClearsEveryChannel()
        {
            App.Start();
            // After the 0.6 s wait for the reverb preset, ResetEffect sets channel 2's high-pass
            // cutoff to 10, volume to 0 and reverb room to -10000.
            App.Run("set Effects.channelChoice 2\nset Effects.highCutoffSlider 500\nset Effects.volumeSlider -10\nset Effects.reverbDropDown Room\nwait 0.6\ncall Effects.ResetEffect");
            Assert.Equal(10, Mix(2, "highpassCutoffFreq"));
            Assert.Equal(0, Mix(2, "volume"));
            Assert.Equal(-10000, Mix(2, "reverbRoom"));
            // One Undo brings back all three values, including the Room preset as reverbNum 3, so
            // the reset is a single step.
            App.Run("call GlobalControls.Undo");
            Assert.Equal(500, Mix(2, "highpassCutoffFreq"));
            Assert.Equal(-10, Mix(2, "volume"));
            Assert.Equal(3, Scene.Get<Effects>().channels[2].reverbNum);
            App.Run("call GlobalControls.Redo");
            Assert.Equal(10, Mix(2, "highpassCutoffFreq"));

            // VerifyResetAll true moves the confirmation panel away from sibling index 0.
            // ResetAllEffects sends it back to index 0 and resets every channel, here pitch on
            // channel 2 and distortion on channel 4.
            App.Run("set Effects.pitchSlider 1.5\nset Effects.channelChoice 4\nset Effects.distSlider 0.5\ncall Effects.VerifyResetAll true");
            Assert.NotEqual("0", App.Print("Effects.areYouSure.transform.GetSiblingIndex"));
            App.Run("call Effects.ResetAllEffects");
            Assert.Equal("0", App.Print("Effects.areYouSure.transform.GetSiblingIndex"));
            Assert.Equal(1, Mix(2, "pitch"));
            Assert.Equal(0, Mix(4, "distortionLevel"));
            // After the full reset channel 4 is still the chosen channel.
            Assert.Equal("4: Channel 1 | Channel 2 | Channel 3 | Channel 4 | Channel 5 | Channel 6", App.Print("Effects.channelChoice"));
        }

        [Fact]
        public void ReverbPresetsExpandOnTheChannelAndNavigateWraps()
        {
            App.Start();
            App.Run("set Effects.channelChoice 5\nset Effects.reverbDropDown Hangar\nwait 0.6");
            // The Hangar preset sets a decay time of 10.05 on channel 5, while channel 0 keeps 1.
            Assert.Equal(10.05f, Mix(5, "reverbDecayTime"));
            Assert.Equal(1, Mix(0, "reverbDecayTime"));
            App.Run("call Effects.ReverbNavigate 1");
            // ReverbNavigate 1 from Hangar moves to preset 12, whose decay time is 0.3.
            Assert.Equal(12, Scene.Get<Effects>().channels[5].reverbNum);
            Assert.Equal(0.3f, Mix(5, "reverbDecayTime"));
            App.Run("call GlobalControls.Undo");
            Assert.Equal(0, Scene.Get<Effects>().channels[5].reverbNum);
            Assert.Equal(-10000, Mix(5, "reverbRoom"));
            App.Run("call Effects.ReverbNavigate 0");
            // Navigating with 0 shows the User caption in the reverb drop-down.
            Assert.Equal("User", Scene.Get<Effects>().reverbDropDown.captionText.text);
        }

        [Fact]
        public void SliderChannelAndPageChangesUndoAndRedo()
        {
            App.Start();
            // PitchReset returns pitch to 1 as an undo step of its own, after the two slider
            // moves.
            App.Run("set Effects.lowCutoffSlider 500\nset Effects.pitchSlider 1.5\ncall Effects.PitchReset");
            Assert.Equal(1, Mix(0, "pitch"));
            App.Run("call GlobalControls.Undo");
            Assert.Equal(1.5f, Mix(0, "pitch"));
            // Two more undos go back past the pitch slider and the low cutoff, down to the default
            // of 20000.
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo");
            Assert.Equal(20000, Mix(0, "lowpassCutoffFreq"));
            App.Run("call GlobalControls.Redo");
            Assert.Equal(500, Mix(0, "lowpassCutoffFreq"));

            App.Run("set Effects.effectsChoice Echo\nwait 0.6\nset Effects.channelChoice 2\nwait 0.6");
            // Choosing the Echo page moves pages[3] to the last sibling index, so it is drawn over
            // the other pages.
            Assert.Equal(Scene.Get<Effects>().transform.childCount - 1, Scene.Get<Effects>().pages[3].transform.GetSiblingIndex());
            // The channel choice is undone first, showing channel 0's sliders with the redone 500.
            // The next Undo returns the page choice to Filters.
            App.Run("call GlobalControls.Undo");
            Assert.Equal("500", App.Print("Effects.lowCutoffSlider"));
            App.Run("call GlobalControls.Undo");
            Assert.Equal("0: Filters | Distortion | Flange | Echo | Chorus | Reverb | Volume & Pitch | Autotune", App.Print("Effects.effectsChoice"));
        }

        [Fact]
        public void AutotuneTakesKeyAndScaleAndRandomEffectChangesOnlyAutotune()
        {
            App.Start();
            App.Run("set Effects.autoKey D\nset Effects.autoScale Minor\nset Effects.autoFFTSlider 1024");
            // Key D in Minor gives semitones above C of 2, 4, 5, 7, 9, 10, 12, 14: D, E, F, G, A,
            // B flat, then the C and D an octave up.
            Assert.StartsWith("2, 4, 5, 7, 9, 10, 12, 14,", App.Print("template.globalList"));
            // The FFT slider value reaches the autoFFT mixer parameter unchanged.
            Assert.Equal(1024, Mix(0, "autoFFT"));
            string before = Scene.Get<Effects>().Effects2String();
            int undo = Scene.Get<GlobalControls>().undoStack.Count;
            App.Run("call Effects.RandomEffect");
            // RandomEffect is expected to leave the Effects2String text as it was while adding
            // exactly one undo step.
            Assert.Equal(before, Scene.Get<Effects>().Effects2String());
            Assert.Equal(undo + 1, Scene.Get<GlobalControls>().undoStack.Count);
        }

        [Fact]
        public void EachChannelsEffectsAreSavedAndOpenedAgain()
        {
            App.Start();
            // Channel 1 gets an echo delay, the Cave preset and a pitch, and channel 4 gets a
            // volume. The project is then written as "mine", and the new project puts channel 4's
            // volume back to 0.
            App.Run("set Effects.channelChoice 1\nset Effects.echoDelaySlider 800\nset Effects.reverbDropDown Cave\nset Effects.pitchSlider 1.25\n"
                + "set Effects.channelChoice 4\nset Effects.volumeSlider -6\ncall GlobalControls.WriteProjectFile mine\ncall GlobalControls.CreateNewProject");
            Assert.Equal(0, Mix(4, "volume"));
            App.Run("call GlobalControls.OpenByFileNameOnStart mine\nwait 1.1");
            // After opening and a 1.1 s wait, each channel has its saved values back, with the
            // Cave preset as reverbNum 9.
            Assert.Equal(800, Mix(1, "echoDelay"));
            Assert.Equal(9, Scene.Get<Effects>().channels[1].reverbNum);
            Assert.Equal(1.25f, Mix(1, "pitch"));
            Assert.Equal(-6, Mix(4, "volume"));
            // Channel 4's echo delay was never set and reads 500, and the panel comes back on
            // channel 0.
            Assert.Equal(500, Mix(4, "echoDelay"));
            Assert.Equal("0: Channel 1 | Channel 2 | Channel 3 | Channel 4 | Channel 5 | Channel 6", App.Print("Effects.channelChoice"));
        }
    }
}

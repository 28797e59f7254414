using UnityEngine;
using UnityEngine.Audio;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The effects: one FxChannel and mixer group per beat-machine row, the sliders with their ranges and handlers.</summary>
        static partial void BuildEffects()
        {
            var fx = Single<Effects>();
            Transform t = fx.transform;
            fx.gameObject.tag = "Effects";
            fx.numRows = 6;
            fx.audioMixers = new AudioMixerGroup[fx.numRows];
            fx.channels = new FxChannel[fx.numRows];
            for (int i = 0; i < fx.numRows; i++)
            {
                fx.audioMixers[i] = new AudioMixerGroup { name = "Channel " + (i + 1), audioMixer = new AudioMixer { name = "Mixer " + (i + 1) } };
                fx.channels[i] = Node("FxChannel " + (i + 1), t).AddComponent<FxChannel>();
                fx.channels[i].channel = fx.audioMixers[i];
                fx.channels[i].channelName = "Channel " + (i + 1);
            }
            fx.distSlider = Slider("Distortion", t, 0, 1, 0);
            fx.volumeSlider = Slider("Volume", t, -80, 20, 0);
            fx.pitchSlider = Slider("Pitch", t, 0.5f, 2, 1);
            fx.lowCutoffSlider = Slider("Lowpass Cutoff", t, 10, 22000, 20000);
            fx.lowResSlider = Slider("Lowpass Resonance", t, 1, 10, 1);
            fx.highCutoffSlider = Slider("Highpass Cutoff", t, 10, 22000, 10);
            fx.highResSlider = Slider("Highpass Resonance", t, 1, 10, 1);
            fx.flangeWetSlider = Slider("Flange Wet", t, 0, 1, 0);
            fx.flangeDrySlider = Slider("Flange Dry", t, 0, 1, 1);
            fx.flangeRateSlider = Slider("Flange Rate", t, 0, 20, 0);
            fx.flangeDepthSlider = Slider("Flange Depth", t, 0.01f, 1, 0.01f);
            fx.echoWetSlider = Slider("Echo Wet", t, 0, 1, 0);
            fx.echoDrySlider = Slider("Echo Dry", t, 0, 1, 1);
            fx.echoDelaySlider = Slider("Echo Delay", t, 1, 5000, 500);
            fx.echoDecaySlider = Slider("Echo Decay", t, 0, 1, 0);
            fx.chorusWetSlider = Slider("Chorus Wet", t, 0, 1, 0);
            fx.chorusDrySlider = Slider("Chorus Dry", t, 0, 1, 1);
            fx.chorusDelaySlider = Slider("Chorus Delay", t, 0.1f, 100, 40);
            fx.chorusDepthSlider = Slider("Chorus Depth", t, 0, 1, 0.03f);
            fx.chorusFbackSlider = Slider("Chorus Feedback", t, 0, 1, 0.03f);
            fx.chorusRateSlider = Slider("Chorus Rate", t, 0, 20, 0.8f);
            fx.channelChoice = Dropdown("Channel", t, "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6");
            fx.effectsChoice = Dropdown("Effect Page", t, "Filters", "Distortion", "Flange", "Echo", "Chorus", "Reverb", "Autotune");
            fx.pages = new GameObject[fx.effectsChoice.options.Count];
            for (int i = 0; i < fx.pages.Length; i++) fx.pages[i] = Node("Page " + i, t);

            Wire(fx.distSlider, fx, "Distortion");
            Wire(fx.volumeSlider, fx, "Volume");
            Wire(fx.pitchSlider, fx, "Pitch");
            Wire(fx.lowCutoffSlider, fx, "LowpassCutoff");
            Wire(fx.lowResSlider, fx, "LowpassResonance");
            Wire(fx.highCutoffSlider, fx, "HighpassCutoff");
            Wire(fx.highResSlider, fx, "HighpassResonance");
            Wire(fx.flangeWetSlider, fx, "FlangeWet");
            Wire(fx.flangeDrySlider, fx, "FlangeDry");
            Wire(fx.flangeRateSlider, fx, "FlangeRate");
            Wire(fx.flangeDepthSlider, fx, "FlangeDepth");
            Wire(fx.echoWetSlider, fx, "EchoWet");
            Wire(fx.echoDrySlider, fx, "EchoDry");
            Wire(fx.echoDelaySlider, fx, "EchoDelay");
            Wire(fx.echoDecaySlider, fx, "EchoDecay");
            Wire(fx.chorusWetSlider, fx, "ChorusWet");
            Wire(fx.chorusDrySlider, fx, "ChorusDry");
            Wire(fx.chorusDelaySlider, fx, "ChorusDelay");
            Wire(fx.chorusDepthSlider, fx, "ChorusDepth");
            Wire(fx.chorusFbackSlider, fx, "ChorusFeedback");
            Wire(fx.chorusRateSlider, fx, "ChorusRate");
            Wire(fx.channelChoice, fx, "ChangeFxChannel", "PU_ChangeFxChannelHelper");
            Wire(fx.effectsChoice, fx, "SetPage", "PU_SetPageHelper");
        }
    }
}

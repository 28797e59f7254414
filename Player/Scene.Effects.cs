/*
 * MixerDefaults gives each exposed mixer parameter its starting value, and ReverbPresets lists the
 * reverb dropdown's entries. BuildEffects makes one FxChannel per beat-machine row. Each channel
 * holds a group named Master over its own AudioMixer, which is loaded with those defaults. Then
 * come eight pages of effect controls, the channel and page pickers, and the wiring of each
 * control to an Effects method. The slider start values equal the matching MixerDefaults entries,
 * so controls and mixers begin at the same settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>Each channel mixer's exposed parameters as its snapshot holds them: the values FxChannel starts from and the resets write.</summary>
        static readonly Dictionary<string, float> MixerDefaults = new Dictionary<string, float>
        {
            { "distortionLevel", 0 }, { "lowpassCutoffFreq", 20000 }, { "lowpassResonance", 1 }, { "highpassCutoffFreq", 10 }, { "highpassResonance", 1 },
            { "flangeWetMix", 0 }, { "flangeDryMix", 1 }, { "flangeDepth", 0.01f }, { "flangeRate", 0 },
            { "echoWetMix", 0 }, { "echoDryMix", 1 }, { "echoDelay", 500 }, { "echoDecay", 0 },
            { "chorusWetMix1", 0 }, { "chorusWetMix2", 0 }, { "chorusDryMix", 1 }, { "chorusDepth", 0.03f }, { "chorusDelay", 40 }, { "chorusRate", 0.8f }, { "chorusFeedback", 0.03f },
            { "volume", 0 }, { "pitch", 1 }, { "autoFFT", 4096 },
            { "reverbDryLevel", 0 }, { "reverbRoom", -10000 }, { "reverbRoomHF", -10000 }, { "reverbRoomLF", -10000 }, { "reverbDecayTime", 1 },
            { "reverbDecayHFRatio", 0.5f }, { "reverbReflections", -10000 }, { "reverbReflectDelay", 0.02f }, { "reverbReverb", -10000 }, { "reverbDelay", 0.01f },
            { "reverbHFReferance", 5000 }, { "reverbLFReferance", 250 }, { "reverbDiffusion", 0 }, { "reverbDensity", 100 },
        };

        /// <summary>
        /// There are 28 entries: dropdown index k is ReverbPresets[k], with Off at 0 and User at
        /// 27.
        /// </summary>
        public static readonly string[] ReverbPresets = { "Off", "Generic", "Padded Cell", "Room", "Bathroom", "Living Room", "Stone Room", "Auditorium",
            "Concert Hall", "Cave", "Arena", "Hangar", "Carpeted Hallway", "Hallway", "Stone Corridor", "Alley", "Forest", "City", "Mountains", "Quarry",
            "Plain", "Parking Lot", "Sewer Pipe", "Underwater", "Drugged", "Dizzy", "Psychotic", "User" };

        /// <summary>The effects: one FxChannel and mixer (group) per beat-machine row, a page per effect with its controls, their ranges and handlers.</summary>
        static partial void BuildEffects()
        {
            var fx = Single<Effects>();
            Transform t = fx.transform;
            // With this tag, a lookup by the tag Effects finds this object.
            fx.gameObject.tag = "Effects";
            // Six is the beat machine's row count; every per-channel array below is sized from it.
            fx.numRows = 6;
            fx.audioMixers = new AudioMixerGroup[fx.numRows];
            fx.channels = new FxChannel[fx.numRows];
            for (int i = 0; i < fx.numRows; i++)
            {
                // Each channel gets its own mixer, numbered from 1, so index 0 is Channel 1.
                var mixer = new AudioMixer { name = "Channel " + (i + 1) };
                // Every MixerDefaults entry is written, so each mixer starts with, for example,
                // lowpassCutoffFreq 20000 and echoDelay 500.
                foreach (var v in MixerDefaults) mixer.SetFloat(v.Key, v.Value);
                // The FxChannel holds this group, and the group's audioMixer leads back to that
                // channel's own mixer.
                fx.audioMixers[i] = new AudioMixerGroup { name = "Master", audioMixer = mixer };
                fx.channels[i] = Node("FxChannel " + (i + 1), t).AddComponent<FxChannel>();
                fx.channels[i].channel = fx.audioMixers[i];
                // channelName equals the mixer's name and the channelChoice entry at the same
                // index.
                fx.channels[i].channelName = "Channel " + (i + 1);
            }
            // The Effect Page dropdown lists these in this order, so entry k names pages[k].
            string[] pageNames = { "Filters", "Distortion", "Flange", "Echo", "Chorus", "Reverb", "Volume & Pitch", "Autotune" };
            fx.pages = new GameObject[pageNames.Length];
            for (int i = 0; i < pageNames.Length; i++) fx.pages[i] = Node(pageNames[i], t);
            // p[k] parents the controls of page k, from p[0] Filters to p[7] Autotune.
            Transform[] p = System.Array.ConvertAll(fx.pages, g => g.transform);

            // Each slider gives minimum, maximum, then start. The lowpass cutoff starts at 20000
            // and the highpass at 10, matching their MixerDefaults entries.
            fx.lowCutoffSlider = Slider("Lowpass Cutoff", p[0], 10, 22000, 20000);
            fx.lowResSlider = Slider("Lowpass Resonance", p[0], 1, 10, 1);
            fx.highCutoffSlider = Slider("Highpass Cutoff", p[0], 10, 22000, 10);
            fx.highResSlider = Slider("Highpass Resonance", p[0], 1, 10, 1);
            fx.distSlider = Slider("Distortion", p[1], 0, 1, 0);
            fx.flangeWetSlider = Slider("Flange Wet", p[2], 0, 1, 0);
            fx.flangeDrySlider = Slider("Flange Dry", p[2], 0, 1, 1);
            fx.flangeRateSlider = Slider("Flange Rate", p[2], 0, 20, 0);
            // Flange depth starts at its minimum, 0.01, which is the flangeDepth default.
            fx.flangeDepthSlider = Slider("Flange Depth", p[2], 0.01f, 1, 0.01f);
            fx.echoWetSlider = Slider("Echo Wet", p[3], 0, 1, 0);
            fx.echoDrySlider = Slider("Echo Dry", p[3], 0, 1, 1);
            // Echo delay runs from 10 to 5000 and starts at the echoDelay default, 500.
            fx.echoDelaySlider = Slider("Echo Delay", p[3], 10, 5000, 500);
            fx.echoDecaySlider = Slider("Echo Decay", p[3], 0, 1, 0);
            fx.chorusWetSlider = Slider("Chorus Wet", p[4], 0, 1, 0);
            fx.chorusDrySlider = Slider("Chorus Dry", p[4], 0, 1, 1);
            // Chorus delay 40, depth 0.03, feedback 0.03 and rate 0.8 also equal their defaults.
            fx.chorusDelaySlider = Slider("Chorus Delay", p[4], 0.1f, 100, 40);
            fx.chorusDepthSlider = Slider("Chorus Depth", p[4], 0, 1, 0.03f);
            fx.chorusFbackSlider = Slider("Chorus Feedback", p[4], 0, 1, 0.03f);
            fx.chorusRateSlider = Slider("Chorus Rate", p[4], 0, 20, 0.8f);
            fx.reverbDropDown = Dropdown("Reverb Preset", p[5], ReverbPresets);
            // Volume runs from -80 to 20 and starts at 0; pitch runs from 0.5 to 2 and starts at
            // 1, matching volume and pitch in MixerDefaults.
            fx.volumeSlider = Slider("Volume", p[6], -80, 20, 0);
            fx.pitchSlider = Slider("Pitch", p[6], 0.5f, 2, 1);
            // Entry 0 is the caption, so C is index 1, B index 12, and Major is index 1 of the
            // scale list.
            fx.autoKey = Dropdown("Key", p[7], "Key", "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B");
            fx.autoScale = Dropdown("Scale", p[7], "Scale", "Major", "Minor");
            fx.autoWetSlider = Slider("Autotune Wet", p[7], 0, 1, 1);
            // FFT runs from 512 to 8192 and starts at 4096, the autoFFT default.
            fx.autoFFTSlider = Slider("Autotune FFT", p[7], 512, 8192, 4096, true);
            fx.autoOverlapSlider = Slider("Autotune Overlap", p[7], 1, 16, 4, true);
            // Entry i has the same text as channels[i].channelName.
            fx.channelChoice = Dropdown("Channel", t, "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6");
            fx.effectsChoice = Dropdown("Effect Page", t, pageNames);
            fx.areYouSure = Node("Are You Sure", t);
            // Moved to child 0 of the Effects object, so the path Effects.0 reaches it.
            fx.areYouSure.transform.SetSiblingIndex(0);

            // Most controls name one handler; the reverb, channel and page dropdowns also name a
            // PU_ helper.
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
            Wire(fx.reverbDropDown, fx, "SelectReverbPreset", "PU_SelectReverbPresetHelper");
            // The key and scale dropdowns share AutotuneScale as their handler.
            Wire(fx.autoKey, fx, "AutotuneScale");
            Wire(fx.autoScale, fx, "AutotuneScale");
            Wire(fx.autoWetSlider, fx, "AutotuneWet");
            Wire(fx.autoFFTSlider, fx, "AutotuneFFT");
            Wire(fx.autoOverlapSlider, fx, "AutotuneOverlap");
            Wire(fx.channelChoice, fx, "ChangeFxChannel", "PU_ChangeFxChannelHelper");
            Wire(fx.effectsChoice, fx, "SetPage", "PU_SetPageHelper");
        }
    }
}

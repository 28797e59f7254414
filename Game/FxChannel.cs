/*
 * Holds an audio mixer group with a display name, plus inspector-hidden pitch, filter, distortion,
 * volume, flange, echo, chorus and reverb values, with starting values such as a 20000 lowpass
 * cutoff and a 500 echo delay.
 */
using UnityEngine;
using UnityEngine.Audio;

public class FxChannel : MonoBehaviour
{
    public string channelName;
    public AudioMixerGroup channel;
    [HideInInspector]
    public int reverbNum;
    [HideInInspector]
    public float beforePitch=1,beforeLowpassCutoff=20000,beforeDistortion,beforeLowRes=1,beforeHighCutoff=10,beforeHighRes=1,beforeVolume;
    [HideInInspector]
    public float beforeFlangeDry=1,beforeFlangeWet,beforeFlangeRate,beforeFlangeDepth=.01f;
    [HideInInspector]
    public float beforeEchoDry=1,beforeEchoWet,beforeEchoDelay=500,beforeEchoDecay;
    [HideInInspector]
    public float beforeChorusDry=1,beforeChorusWet,beforeChorusDelay=40,beforeChorusDepth=.03f,beforeChorusFback=.03f,beforeChorusRate=.8f;
    [HideInInspector]
    public int beforeReverbDropdown;
}

// Stand-in for the RARE audio recorder plug-in: records the engine's mixed output or the microphone,
// exports and crops clips, and saves each result as Recordings/<name>.wav before handing it back.
using System;
using System.Collections;
using UnityEngine;

namespace RARE
{
    /// <summary>
    /// The plug-in's entry point. Every finished clip is written to
    /// Application.persistentDataPath + "/Recordings/<name>.wav", named <name>, and handed to the
    /// callback on the next frame, as the plug-in finishes its work after the call returns. popUp is
    /// the caller's processing notice; the callers fill in its text before each call, so it is left
    /// as they set it.
    /// </summary>
    public static class Instance
    {
        /// <summary>Below this level a sample counts as silence when trimming the front.</summary>
        const float Silence = 0.001f;

        static float outputVolume = 1f;
        static double micStart;
        static int micMaxSeconds;
        static Worker worker;

        /// <summary>Scales what the listener recording captures.</summary>
        public static void OutputVolume(float volume)
        {
            outputVolume = volume;
        }

        public static void StartAudioListenerRecording()
        {
            Engine.StartOutputCapture();
        }

        public static void StopAudioListenerRecording(string name, Action<AudioClip, string> callback, GameObject popUp)
        {
            Finish(name, MakeClip(name, StopListener(), 2, AudioSettings.outputSampleRate), callback);
        }

        /// <summary>As StopAudioListenerRecording, without the near-silent frames at the front.</summary>
        public static void StopAudioListenerRecordingAndTrimSilenceFromFront(string name, Action<AudioClip, string> callback, GameObject popUp)
        {
            float[] data = StopListener();
            int first = 0;
            while (first < data.Length && Math.Abs(data[first]) < Silence)
            {
                first++;
            }
            // Whole stereo frames only.
            first -= first % 2;
            float[] trimmed = new float[data.Length - first];
            Array.Copy(data, first, trimmed, 0, trimmed.Length);
            Finish(name, MakeClip(name, trimmed, 2, AudioSettings.outputSampleRate), callback);
        }

        /// <summary>The recording keeps at most maxSeconds.</summary>
        public static void StartMicRecording(int maxSeconds)
        {
            micStart = AudioSettings.dspTime;
            micMaxSeconds = maxSeconds;
        }

        public static void StopMicRecording(string name, Action<AudioClip, string> callback, GameObject popUp)
        {
            double seconds = Math.Min(AudioSettings.dspTime - micStart, micMaxSeconds);
            Finish(name, Microphone.Capture(seconds), callback);
        }

        /// <summary>Saves a copy of the clip under the given name.</summary>
        public static void ExportClip(string name, AudioClip clip, Action<AudioClip, string> callback, GameObject popUp)
        {
            Finish(name, UnityEngine.Object.Instantiate(clip), callback);
        }

        /// <summary>
        /// start and end are interleaved sample indices: the new clip holds the whole frames of
        /// data[start..end).
        /// </summary>
        public static void CropAudioClip(string name, int start, int end, AudioClip clip, Action<AudioClip, string> callback, GameObject popUp)
        {
            int channels = clip.channels;
            float[] data = new float[clip.samples * channels];
            clip.GetData(data, 0);
            int from = start / channels;
            int frames = Math.Max(0, end / channels - from);
            float[] cropped = new float[frames * channels];
            Array.Copy(data, from * channels, cropped, 0, cropped.Length);
            Finish(name, MakeClip(name, cropped, channels, clip.frequency), callback);
        }

        /// <summary>The captured output (interleaved stereo), scaled by OutputVolume.</summary>
        static float[] StopListener()
        {
            float[] data = Engine.StopOutputCapture();
            for (int i = 0; i < data.Length; i++)
            {
                data[i] *= outputVolume;
            }
            return data;
        }

        static AudioClip MakeClip(string name, float[] data, int channels, int frequency)
        {
            AudioClip clip = AudioClip.Create(name, data.Length / channels, channels, frequency, false);
            clip.SetData(data, 0);
            return clip;
        }

        static void Finish(string name, AudioClip clip, Action<AudioClip, string> callback)
        {
            clip.name = name;
            WavFile.Write(Application.persistentDataPath + "/Recordings/" + name + ".wav", clip);
            if (worker == null)
            {
                worker = new GameObject("RARE").AddComponent<Worker>();
            }
            worker.StartCoroutine(CallBack(clip, name, callback));
        }

        static IEnumerator CallBack(AudioClip clip, string name, Action<AudioClip, string> callback)
        {
            yield return null;
            callback(clip, name);
        }

        /// <summary>Runs the plug-in's callbacks on a later frame.</summary>
        class Worker : MonoBehaviour
        {
        }
    }
}

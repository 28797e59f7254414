// Stand-in for the Unity engine: audio clips, sources against the DSP clock, the mixed output, the mixer's
// stored values, the microphone device and WAV files (read and written by NAudio.Core).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Wave;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN, WAV, MPEG, OGGVORBIS }

    public class AudioClip : Object
    {
        internal float[] data = new float[0];
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public int samples => data.Length / channels;
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(data, start, buffer, 0, Math.Max(0, Math.Min(buffer.Length, data.Length - start)));
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(buffer, 0, data, start, Math.Max(0, Math.Min(buffer.Length, data.Length - start)));
            return true;
        }

        protected override Object CloneObject()
        {
            var c = (AudioClip)MemberwiseClone();
            c.data = (float[])data.Clone();
            return c;
        }
    }

    public static class WavFile
    {
        public static AudioClip Read(string path)
        {
            using (var reader = new WaveFileReader(path))
            {
                ISampleProvider provider = reader.ToSampleProvider();
                var all = new List<float>();
                var buf = new float[8192];
                int n;
                while ((n = provider.Read(buf.AsSpan())) > 0) all.AddRange(buf.Take(n));
                AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), all.Count / reader.WaveFormat.Channels,
                    reader.WaveFormat.Channels, reader.WaveFormat.SampleRate, false);
                clip.data = all.ToArray();
                return clip;
            }
        }

        public static void Write(string path, AudioClip clip)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var writer = new WaveFileWriter(path, new WaveFormat(clip.frequency, 16, clip.channels)))
                foreach (float f in clip.data) writer.WriteSample(Math.Max(-1f, Math.Min(1f, f)));
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Fixed at 44100 here, whereas Unity reports the output device's actual rate, which can be
        /// another value such as 48000.
        /// </summary>
        public static int outputSampleRate => 44100;
        /// <summary>The audio clock in seconds; it runs with the frames, whatever Time.timeScale is.</summary>
        public static double dspTime => mixedTo / (double)outputSampleRate;
        static long mixedTo;
        static List<float> capture;
        static double clock;

        internal static void Reset() { mixedTo = 0; clock = 0; capture = null; AudioSource.playing.Clear(); }

        /// <summary>Mixes the playing sources up to the new clock time.</summary>
        internal static void Advance(float seconds)
        {
            clock += seconds;
            long to = (long)Math.Round(clock * outputSampleRate);
            int n = (int)(to - mixedTo);
            if (n <= 0) return;
            var mix = new float[n * 2];
            foreach (AudioSource s in AudioSource.playing.ToList()) s.Render(mix, mixedTo);
            capture?.AddRange(mix);
            mixedTo = to;
        }

        internal static void StartCapture() => capture = new List<float>();
        internal static float[] StopCapture()
        {
            float[] result = capture?.ToArray() ?? new float[0];
            capture = null;
            return result;
        }
    }

    public static partial class Engine
    {
        /// <summary>Starts recording the mixed output (interleaved stereo at AudioSettings.outputSampleRate).</summary>
        public static void StartOutputCapture() => AudioSettings.StartCapture();
        public static float[] StopOutputCapture() => AudioSettings.StopCapture();
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        internal static readonly List<AudioSource> playing = new List<AudioSource>();

        class Voice
        {
            public AudioClip clip;
            public double pos;
            public long start;
            public float volume = 1f;
            public bool oneShot;
        }

        Voice main;
        readonly List<Voice> shots = new List<Voice>();
        bool paused;
        double pausedPos;

        public AudioClip clip;
        float vol = 1f;
        /// <summary>Clamped to 0..1, as the engine does.</summary>
        public float volume { get => vol; set => vol = Math.Max(0f, Math.Min(1f, value)); }
        public float pitch = 1f;
        public float panStereo;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        /// <summary>
        /// The mix never reads spatialBlend, spatialize or outputAudioMixerGroup, so 3D position
        /// and the mixer group change nothing that plays or is captured here, unlike in Unity.
        /// </summary>
        public float spatialBlend;
        public bool spatialize;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        void Awake() { if (playOnAwake && clip != null) Play(); }

        public bool isPlaying => (main != null || shots.Count > 0) && playing.Contains(this);

        public float time
        {
            get => clip == null ? 0 : timeSamples / (float)clip.frequency;
            set { if (clip != null) timeSamples = (int)(value * clip.frequency); }
        }

        public int timeSamples
        {
            get => main != null ? (int)Math.Max(0, main.pos) : (int)pausedPos;
            set
            {
                if (main != null) main.pos = value;
                else pausedPos = value;
            }
        }

        long Now => (long)Math.Round(AudioSettings.dspTime * AudioSettings.outputSampleRate);

        public void Play()
        {
            if (clip == null) return;
            // A paused source, or a stopped one whose position was set, goes on from there; else from the start.
            double pos = main == null && (paused || pausedPos > 0) ? pausedPos : (pitch < 0 ? clip.samples - 1 : 0);
            main = new Voice { clip = clip, pos = pos, start = Now };
            paused = false; pausedPos = 0;
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void PlayScheduled(double dspTime)
        {
            if (clip == null) return;
            main = new Voice { clip = clip, pos = pitch < 0 ? clip.samples - 1 : 0, start = Math.Max(Now, (long)Math.Round(dspTime * AudioSettings.outputSampleRate)) };
            paused = false; pausedPos = 0;
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void PlayOneShot(AudioClip c, float volumeScale = 1f)
        {
            if (c == null) return;
            shots.Add(new Voice { clip = c, start = Now, volume = volumeScale, oneShot = true });
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void Pause()
        {
            if (main == null) return;
            pausedPos = main.pos;
            paused = true;
            main = null;
            playing.Remove(this);
        }

        public void UnPause() { if (paused) Play(); }

        public void Stop()
        {
            main = null; paused = false; pausedPos = 0;
            shots.Clear();
            playing.Remove(this);
        }

        /// <summary>Adds this source's voices into the stereo block that starts at output sample <paramref name="from"/>.</summary>
        internal void Render(float[] mix, long from)
        {
            if (destroyed || !enabled || !gameObject.activeInHierarchy) { Stop(); return; }
            int frames = mix.Length / 2;
            float gl = (float)Math.Min(1, 1 - panStereo), gr = (float)Math.Min(1, 1 + panStereo);
            if (main != null && !Render(main, mix, from, frames, gl, gr)) main = null;
            foreach (Voice v in shots.ToList()) if (!Render(v, mix, from, frames, gl, gr)) shots.Remove(v);
            if (main == null && shots.Count == 0) playing.Remove(this);
        }

        bool Render(Voice v, float[] mix, long from, int frames, float gl, float gr)
        {
            AudioClip c = v.clip;
            if (c.samples == 0) return false;
            double rate = pitch * c.frequency / AudioSettings.outputSampleRate;
            float gain = mute ? 0 : volume * v.volume;
            for (int i = (int)Math.Max(0, v.start - from); i < frames; i++)
            {
                if (v.pos < 0 || v.pos >= c.samples)
                {
                    if (!loop || v.oneShot || rate == 0) return false;
                    v.pos = (v.pos % c.samples + c.samples) % c.samples;
                }
                int idx = (int)v.pos;
                float l = c.data[idx * c.channels], r = c.channels > 1 ? c.data[idx * c.channels + 1] : l;
                mix[i * 2] += l * gain * gl;
                mix[i * 2 + 1] += r * gain * gr;
                v.pos += rate;
            }
            return true;
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>
        /// The mix never reads this, so it scales nothing here, whereas in Unity it scales
        /// everything the listener outputs.
        /// </summary>
        public static float volume = 1f;
    }

    public static class Microphone
    {
        /// <summary>
        /// Always one fixed name here, whereas Unity lists the machine's real input devices, which
        /// may be none.
        /// </summary>
        public static string[] devices => new[] { "Microphone" };

        /// <summary>
        /// Always 0 and 0 here, which Unity uses to mean the device accepts any frequency; Unity
        /// reports the real device's range.
        /// </summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 0; maxFreq = 0; }

        /// <summary>What the device gives over that many seconds: the WAV file named by the setting, silence without one.</summary>
        public static AudioClip Capture(double seconds)
        {
            string path = HostSettings.MicWav;
            AudioClip source = !string.IsNullOrEmpty(path) && File.Exists(path) ? WavFile.Read(path) : AudioClip.Create("Microphone", 1, 1, 44100, false);
            int frames = (int)Math.Round(seconds * source.frequency);
            AudioClip clip = AudioClip.Create("Microphone", frames, source.channels, source.frequency, false);
            Array.Copy(source.data, clip.data, Math.Min(source.data.Length, clip.data.Length));
            return clip;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// SetFloat stores any name and returns true, and GetFloat returns false only for a name
        /// never set or since cleared. In Unity both return false for a name that is not an exposed
        /// parameter, and ClearFloat returns the parameter to the snapshot's value rather than
        /// dropping it.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => values.Remove(name);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

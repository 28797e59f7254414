using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Builds the scene as the Player does, on a new data folder, and runs the Player's commands.</summary>
    public static class App
    {
        public static string Data => HostSettings.DataPath;

        public static void Start(bool startUp = true)
        {
            HostSettings.DataPath = Path.Combine(Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));
            HostSettings.S3Folder = Path.Combine(HostSettings.DataPath, "..", "S3-" + Path.GetFileName(HostSettings.DataPath));
            HostSettings.VideoFolder = Path.Combine(HostSettings.DataPath, "..", "Videos-" + Path.GetFileName(HostSettings.DataPath));
            HostSettings.Online = true;
            HostSettings.MicWav = "";
            Directory.CreateDirectory(Data);
            Scene.Build();
            if (startUp) Run("wait 4");
        }

        /// <summary>A sample of the user's, put in the User Pack before start-up: a tone at 440 Hz fading out over its length.</summary>
        public static void AddTone(string fileName, float seconds = 0.1f)
        {
            int n = (int)(seconds * 44100);
            AudioClip tone = AudioClip.Create(Path.GetFileNameWithoutExtension(fileName), n, 1, 44100, false);
            tone.SetData(Enumerable.Range(0, n).Select(k => 0.8f * (n - k) / n * Mathf.Sin(2 * Mathf.PI * 440 * k / 44100)).ToArray(), 0);
            WavFile.Write(Path.Combine(Data, "Sample Packs", "User Pack", fileName), tone);
        }

        /// <summary>The next start of the app on the same data folder.</summary>
        public static void Restart()
        {
            Scene.Build();
            Run("wait 4");
        }

        /// <summary>Runs Player commands, one a line; fails on an error the command or a script reports.</summary>
        public static string Run(string lines)
        {
            string output = "";
            foreach (string line in lines.Split('\n'))
            {
                string o = Commands.Run(line);
                Assert.False(o != null && o.StartsWith("error:"), line + " -> " + o);
                output += o;
            }
            Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
            return output;
        }

        /// <summary>Where sound rises above the level after at least `quiet` seconds below it, in seconds from the start.</summary>
        public static List<double> Onsets(float[] data, int channels, int frequency, float level, double quiet)
        {
            var found = new List<double>();
            int still = int.MaxValue / 2;
            for (int k = 0; k < data.Length / channels; k++, still++)
                if (Enumerable.Range(0, channels).Any(c => Math.Abs(data[k * channels + c]) > level))
                {
                    if (still > quiet * frequency) found.Add((double)k / frequency);
                    still = 0;
                }
            return found;
        }

        public static string Print(string path) => Commands.Show(Commands.Resolve(path));
    }
}

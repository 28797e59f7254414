/*
 * Exercises the beat machine's pattern generator through scripted commands. Each test starts the
 * app, writes genre text files into the data folder, sets options and presses buttons with "set"
 * and "call" lines, then reads rows, notes or printed values back. Rows are compared without their
 * tempo prefix because generation may place genre lines in any row.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GenerationTests
    {
        static readonly string[] Drums = { "Kick", "Snare", "Hat", "Clap", "Tom", "Perc" };

        /// <summary>
        /// The invariant culture keeps '.' as the decimal mark, so a volume of 0.5 is written "0.5"
        /// on any device; fields without a parameter stay fixed.
        /// </summary>
        static string Note(int pos, float vol, float pitch = 1, int tuning = 0, int scale = 0, float sli = 0) =>
            FormattableString.Invariant($"{pos}:0.000:0.0:{vol:F1}:{pitch:F3}:1:1.0:25:{tuning}:{scale}:{sli:F3}");

        /// <summary>Six drum rows, one type each, so no two are too similar; tempos 91 to 96.</summary>
        static string[] WriteDrumGenre(string genre)
        {
            // For k = 0 the row is "91#0#Kick," then a full-volume note at step 0 and a
            // half-volume one at step 8, joined by '_'.
            string[] lines = Drums.Select((type, k) => (91 + k) + "#0#" + type + "," + Note(k, 1) + "_" + Note(k + 8, 0.5f)).ToArray();
            File.WriteAllLines(Path.Combine(App.Data, "GenData", genre + ".txt"), lines);
            return lines;
        }

        /// <summary>
        /// "91#0#Kick,..." becomes "#0#Kick,...", so rows compare regardless of tempo.
        /// </summary>
        static string Rest(string row) => row.Substring(row.IndexOf('#'));

        /// <summary>
        /// Resolved anew on each access, so it reflects the current first pattern.
        /// </summary>
        static BM_Note[,] Notes => (BM_Note[,])Commands.Resolve("BeatMachine.patList.0.noteArr");

        [Fact]
        public void GenerateFillsTheRowsFromTheGenreFileAndPlays()
        {
            App.Start();
            var bm = Scene.Get<BeatMachine>();
            string[] lines = WriteDrumGenre("HipHop");
            App.Run("set BeatMachine.genreDrop HipHop\nset BeatMachine.clearPreviousPatTog true\nset BeatMachine.adjustTempoTog true\ncall BeatMachine.GenerateButton");

            string[] rows = Enumerable.Range(0, 6).Select(i => bm.GetRowInfo(i)).ToArray();
            // Sorting both sides ignores which row each genre line landed in.
            Assert.Equal(lines.Select(Rest).OrderBy(s => s), rows.Select(Rest).OrderBy(s => s));
            // The expected tempo is the one on the file line that ended up in row 5, so the slider
            // should follow the last row.
            Assert.Equal(lines.First(l => Rest(l) == Rest(rows[5])).Split('#')[0], App.Print("BeatMachine.tempoSli"));
            var notes = ((BM_Note[,])global::Player.Commands.Resolve("BeatMachine.patList.0.noteArr")).Cast<BM_Note>().Where(n => n.active).ToList();
            bool played = false;
            // Polls for at most 60 × 0.02 s = 1.2 s until any active note is playing.
            for (int f = 0; f < 60 && !played; f++)
            {
                App.Run("wait 0.02");
                played = notes.Any(n => n.asrc.isPlaying);
            }
            Assert.True(played);

            // Mixed genre, melodic only, into the selected row alone.
            App.Run("set BeatMachine.genreDrop \"Mixed Genre\"\ncall BeatMachine.GenType 2\nset BeatMachine.selectedRows true\nset BeatMachine.rowSel.2 true\ncall BeatMachine.GenerateButton");
            // Unselected rows must keep their text from the first generation.
            for (int i = 0; i < 6; i++)
                if (i != 2) Assert.Equal(Rest(rows[i]), Rest(bm.GetRowInfo(i)));
            // Splitting on '#' and skipping the tempo and the next field leaves one group per
            // sound, whose text before the comma is its type, as "Kick" from "91#0#Kick,...".
            string[] types = bm.GetRowInfo(2).Split('#').Skip(2).Select(g => g.Split(',')[0]).ToArray();
            Assert.NotEmpty(types);
            Assert.All(types, t => Assert.Contains(t, new[] { "Synth", "Tone" }));
        }

        /// <summary>Generate and Modify with augmentation keep every note in range and its pitch on its slider value.</summary>
        [Fact]
        public void AugmentationKeepsNotesInRange()
        {
            App.Start();
            var bm = Scene.Get<BeatMachine>();
            App.Run("set BeatMachine.rowSel.0 true\ncall BeatMachine.Modify");
            Assert.True(bm.IsPatternEmpty());

            // Edges: slider ends under each tuning, volumes 0 and 1, steps 0 and 15.
            string[] lines = {
                "120#0#Synth," + Note(0, 1, 4, 0, 0, 24) + "_" + Note(15, 0, 0.25f, 0, 0, -24),
                "120#0#Tone," + Note(0, 1, 4, 1, 1, 14) + "_" + Note(15, 0, 0.25f, 1, 1, -14),
                "120#0#Vocal," + Note(0, 1, 4, 2, 0, 24) + "_" + Note(15, 0, 0.25f, 2, 0, -24),
                "120#0#Other," + Note(0, 1, 4, 0, 1, 14) + "_" + Note(15, 0, 0.25f, 0, 1, -14),
                "120#0#Kick," + Note(0, 1, 1.122f, 0, 0, 2) + "_" + Note(15, 0, 0.891f, 0, 0, -2),
                "120#0#Hat," + Note(0, 1) + "_" + Note(15, 0) };
            File.WriteAllLines(Path.Combine(App.Data, "GenData", "Trance.txt"), lines);
            // A fixed seed makes the 60 random rounds repeatable.
            UnityEngine.Random.InitState(6);
            App.Run("set BeatMachine.genreDrop Trance\nset BeatMachine.clearPreviousPatTog true\nset BeatMachine.augmentation true");
            for (int n = 0; n < 6; n++) App.Run("set BeatMachine.rowSel." + n + " true");
            for (int n = 0; n < 60; n++)
            {
                // Rounds 0 to 29 generate afresh and rounds 30 to 59 modify, with all six rows
                // selected.
                App.Run(n < 30 ? "call BeatMachine.GenerateButton" : "call BeatMachine.Modify");
                foreach (BM_Note note in Notes)
                {
                    if (!note.active) continue;
                    Assert.InRange(note.vol, 0, 1);
                    string scale = bm.scaleDrop.options[note.scale].text;
                    float range = scale == "None (scale)" ? 24 : 14;
                    Assert.InRange(note.pitchSli, -range, range);
                    float semis = bm.CheckScalesPerNote(note.scale, note.pitchSli);
                    // Tuning 1 passes the scale-snapped semitones to GetJustPitch, tuning 2 uses
                    // the raw slider and any other tuning uses the snapped semitones; 1.05946 is
                    // about 2^(1/12), so +2 semitones gives about 1.1225, near the 1.122 stored in
                    // the Kick row.
                    float expected = note.tuning == 1 ? bm.GetJustPitch(semis) : Mathf.Pow(1.05946f, note.tuning == 2 ? note.pitchSli : semis);
                    Assert.InRange(note.asrc.pitch, expected - 0.01f, expected + 0.01f);
                }
            }
        }

        [Fact]
        public void AGenreFileOfFewerThanSixLinesAsksForTheUpgradeOrSyncsWhenOwned()
        {
            App.Start();
            // Mixed Genre with every genre file empty has nothing to draw from.
            foreach (string genre in Directory.GetFiles(Path.Combine(App.Data, "GenData"))) File.WriteAllText(genre, "");
            App.Run("set BeatMachine.genreDrop \"Mixed Genre\"\ncall BeatMachine.GenerateButton");
            Assert.True(Scene.Get<BeatMachine>().IsPatternEmpty());
            string file = Path.Combine(App.Data, "GenData", "Trap.txt");
            // WriteDrumGenre writes six lines itself, so the file is overwritten afterwards with
            // only the first five.
            File.WriteAllLines(file, WriteDrumGenre("Trap").Take(5));
            App.Run("set BeatMachine.genreDrop Trap\ncall BeatMachine.GenerateButton");
            // No "(inactive)" suffix on the printed message object means the upgrade prompt is
            // showing.
            Assert.Equal("Generation Upgrade", App.Print("Message.genUpgrade"));
            Assert.True(Scene.Get<BeatMachine>().IsPatternEmpty());

            BillingService.PayForTest();
            App.Run("call Message.GenUpgradeGetUpgrade\nwait 1");
            Assert.Equal("Generation Upgrade (inactive)", App.Print("Message.genUpgrade"));
            string bucket = Path.Combine(HostSettings.S3Folder, "YOUR_S3_BUCKET_NAME");
            Directory.CreateDirectory(bucket);
            File.Copy(Path.Combine("Resources", "Genres", "Trap.txt"), Path.Combine(bucket, "Trap.txt"));
            // With the upgrade owned, generating should leave the prompt closed and copy the
            // bucket folder's Trap file over the local one.
            App.Run("call BeatMachine.GenerateButton\nwait 1");
            Assert.Equal("Generation Upgrade (inactive)", App.Print("Message.genUpgrade"));
            Assert.Equal(File.ReadAllText(Path.Combine(bucket, "Trap.txt")), File.ReadAllText(file));
        }

        [Fact]
        public void TrainAppendsTheRowsOnceAndCountsThem()
        {
            App.Start();
            var bm = Scene.Get<BeatMachine>();
            string[] lines = WriteDrumGenre("Garage");
            string other = Path.Combine(App.Data, "GenData", "Other-None.txt");
            Assert.Empty(File.ReadAllLines(other));
            // Switching to Other-None after generating trains the Garage rows into another genre's
            // file; the first CheckTrain turns the button green and the second writes.
            App.Run("set BeatMachine.genreDrop Garage\ncall BeatMachine.GenerateButton\nset BeatMachine.genreDrop Other-None\ncall BeatMachine.CheckTrain");
            Assert.Equal(Color.green, bm.trainButton.GetComponent<Image>().color);
            App.Run("wait 1\ncall BeatMachine.CheckTrain");
            Assert.Equal(lines.Select(Rest).OrderBy(s => s), File.ReadAllLines(other).Select(Rest).OrderBy(s => s));
            Assert.Equal(6, PlayerPrefs.GetInt("Other-None-lineCount"));

            // Another genre asks first; rows already in its file are not added again.
            App.Run("set BeatMachine.genreDrop Garage\ncall BeatMachine.CheckTrain");
            Assert.Equal("Does the beat you just made sound like Garage?", App.Print("Message.trainText"));
            App.Run("call Message.TrainBarrierAction");
            Assert.Equal("Training Barrier (inactive)", App.Print("Message.trainingBarrier"));
            // Garage already holds every generated row, so nothing is appended and its count stays
            // 0.
            Assert.Equal(lines, File.ReadAllLines(Path.Combine(App.Data, "GenData", "Garage.txt")));
            Assert.Equal(0, PlayerPrefs.GetInt("Garage-lineCount"));
        }
    }
}

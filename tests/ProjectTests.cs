/*
 * Drives saving, opening, autosaving and clearing of projects through the file dropdown and the
 * save window, then compares the serialized beat, tempo and effects. Kick and Snare load patterns
 * through String2Pattern, whose text holds six ']'-separated row fields with the tempo last, as
 * "0]0]0]0]0]0]100" for an empty machine at 100. LastSaved reads the stored name of the last save,
 * and Project maps a name to its file under Projects.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProjectTests
    {
        const string Note = ":0.000:0.000:1.000:1.000:1:1.0:25:0:0:0.000";
        /// <summary>
        /// A Kick row in the first field with notes at steps 0 and 8 at tempo 120; Snare puts a
        /// step-4 note in the second field.
        /// </summary>
        static readonly string Kick = "call BeatMachine.String2Pattern \"0#Kick 1$Kick,0" + Note + "_8" + Note + "]0]0]0]0]0]120\"";
        static readonly string Snare = "call BeatMachine.String2Pattern \"0]0#Snare 1$Snare,4" + Note + "]0]0]0]0]120\"";
        const string Green = "RGBA(0.000, 1.000, 0.000, 1.000)";

        static string Project(string name) => Path.Combine(App.Data, "Projects", name + ".vbm");
        static string LastSaved => PlayerPrefs.GetString("lastSaved");

        /// <summary>Types a name in the save window and taps OK.</summary>
        static void SaveAs(string name) => App.Run("set GlobalControls.saveInput \"" + name + "\"\ncall GlobalControls.OkayButton\nwait 1");

        [Fact]
        public void ASavedBeatWithEffectsAndTempoOpensIntoAClearedMachine()
        {
            // On a device whose language writes decimal commas.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            // Set before App.Start so the app runs under this culture; the expected "0.50" and
            // "0.40" below show saved numbers still use '.'.
            CultureInfo.CurrentCulture = comma;
            App.Start();
            App.Run(Kick + "\ncall BeatMachine.NextPattern\nwait 1\n" + Snare + "\nset BeatMachine.tempoSli 140\n"
                + "set Effects.distSlider 0.5\nset Effects.channelChoice 2\nset Effects.echoWetSlider 0.4\nwait 1");
            // The serialized beat before saving, the reference after reopening and after undo.
            string beat = App.Print("BeatMachine.SaveProject");

            // With nothing saved yet, Save Project opens the save window.
            App.Run("set GlobalControls.fileDrop \"Save Project\"\nwait 1");
            Assert.Equal("True", App.Print("GlobalControls.saveWindow.WindowController.active"));
            SaveAs("song");
            Assert.True(File.Exists(Project("song")));
            Assert.Equal("song", LastSaved);
            Assert.Equal("False", App.Print("GlobalControls.saveWindow.WindowController.active"));
            // Once a name is known, Save Project writes straight to that file: deleting it first
            // proves the write, and the green dropdown confirms it without a window.
            File.Delete(Project("song"));
            App.Run("set GlobalControls.fileDrop \"Save Project\"");
            Assert.Equal(Green, App.Print("GlobalControls.fileDrop.Image.color"));
            Assert.True(File.Exists(Project("song")));

            // Declining to save first clears the machine; setting tempo 100 makes the later 140
            // prove the tempo came from the file.
            App.Run("set GlobalControls.fileDrop \"New Project\"\nwait 1\ncall GlobalControls.SaveProjectFirst false\nset BeatMachine.tempoSli 100\nwait 1");
            Assert.Equal("BM-1, 0]0]0]0]0]0]100", App.Print("BeatMachine.SaveProject"));
            Assert.StartsWith("FX-6, 0.00,", App.Print("Effects.SaveProject"));

            App.Run("set GlobalControls.fileDrop \"Open Project\"\nwait 1");
            Assert.Equal("True", App.Print("GlobalControls.importWindow.active"));
            Assert.Equal("3", App.Print("GlobalControls.f.content.childCount"));
            Assert.Equal("song.vbm", App.Print("GlobalControls.f.content.2"));
            App.Run("call GlobalControls.f.content.SelectManager.SetSelected GlobalControls.f.content.2.transform");
            Assert.Equal("2: Choose action | Import sample | Open project", App.Print("GlobalControls.importDrop"));
            App.Run("call GlobalControls.f.content.SelectManager.okayButton.Button.onClick.Invoke\nwait 3");

            Assert.Equal(beat, App.Print("BeatMachine.SaveProject"));
            Assert.Equal("140", App.Print("BeatMachine.tempoSli"));
            // The effects string splits on ", "; the distortion 0.5 is expected to open group 1
            // and the echo wet 0.4 to be field 9 of group 3.
            string[] fx = App.Print("Effects.SaveProject").Split(", ");
            Assert.StartsWith("0.50,", fx[1]);
            Assert.Equal("0.40", fx[3].Split(',')[9]);
            Assert.Equal("False", App.Print("GlobalControls.importWindow.active"));

            // Undo after adding a pattern is expected to restore exactly the opened beat.
            App.Run("call BeatMachine.NextPattern\nwait 1\ncall GlobalControls.Undo\nwait 1");
            Assert.Equal(beat, App.Print("BeatMachine.SaveProject"));
        }

        [Fact]
        public void QuittingAutosavesAndTheNextStartOpensIt()
        {
            App.Start();
            App.Run(Kick + "\nset GlobalControls.fileDrop \"Save Project As\"\nwait 1");
            SaveAs("mine");
            // Quitting is expected to autosave under "AutoSaved/", and the file's second line
            // holds the beat text.
            App.Run(Snare + "\nset BeatMachine.tempoSli 90\nquit");
            Assert.Equal("AutoSaved/mine", LastSaved);
            string beat = File.ReadAllLines(Project("AutoSaved/mine"))[1];
            Assert.Contains("Snare 1", beat);

            App.Restart();
            App.Run("wait 2");
            // The restart reopens the autosave, tempo 90 included.
            Assert.Equal("BM-1, " + beat, App.Print("BeatMachine.SaveProject"));
            Assert.Equal("90", App.Print("BeatMachine.tempoSli"));
            // Save Project then writes to "mine" itself, not the autosave, without opening the
            // window.
            App.Run("set GlobalControls.fileDrop \"Save Project\"");
            Assert.Equal(Green, App.Print("GlobalControls.fileDrop.Image.color"));
            Assert.Contains("Snare 1", File.ReadAllText(Project("mine")));
        }

        [Fact]
        public void PausingAutosavesAnUntitledSongButNotAnEmptyOne()
        {
            App.Start();
            App.Run("pause true");
            Assert.Equal("", LastSaved);
            Assert.False(File.Exists(Project("AutoSaved/untitled")));
            App.Run(Kick + "\npause false");
            Assert.Equal("AutoSaved/untitled", LastSaved);
            Assert.True(File.Exists(Project("AutoSaved/untitled")));

            App.Restart();
            App.Run("wait 2\nset GlobalControls.fileDrop \"Save Project\"\nwait 1");
            Assert.Contains("Kick 1", App.Print("BeatMachine.Pattern2String"));
            // The reopened untitled beat still has no name, so Save Project opens the window.
            Assert.Equal("True", App.Print("GlobalControls.saveWindow.WindowController.active"));
        }

        [Fact]
        public void NewProjectSavesFirstOrClears()
        {
            App.Start();
            // Dialog button 1 opens the save window and keeps the beat until it is saved.
            App.Run(Kick + "\nset GlobalControls.fileDrop \"New Project\"\nwait 1\ncall GlobalControls.newProjectDialog.1.Button.onClick.Invoke\nwait 1");
            Assert.Equal("True", App.Print("GlobalControls.saveWindow.WindowController.active"));
            Assert.Contains("Kick 1", App.Print("BeatMachine.Pattern2String"));
            SaveAs("first");
            Assert.Contains("Kick 1", File.ReadAllText(Project("first")));
            // After saving, the machine is cleared to an empty pattern at tempo 120 and both the
            // stored name and the input are emptied.
            Assert.Equal("BM-1, 0]0]0]0]0]0]120", App.Print("BeatMachine.SaveProject"));
            Assert.Equal("", LastSaved);
            Assert.Equal("", App.Print("GlobalControls.saveInput"));

            // Dialog button 2 clears without saving, and the Undo after it is expected to leave
            // the machine empty.
            App.Run(Snare + "\ncall BeatMachine.NextPattern\nwait 1\nset GlobalControls.fileDrop \"New Project\"\nwait 1\ncall GlobalControls.newProjectDialog.2.Button.onClick.Invoke\nwait 1");
            Assert.Equal("BM-1, 0]0]0]0]0]0]120", App.Print("BeatMachine.SaveProject"));
            Assert.Equal(2, Directory.GetFileSystemEntries(Path.Combine(App.Data, "Projects")).Length);
            App.Run("call GlobalControls.Undo\nwait 1");
            Assert.Equal("BM-1, 0]0]0]0]0]0]120", App.Print("BeatMachine.SaveProject"));
        }

        [Fact]
        public void TheSaveWindowWritesAProjectAfterAClosedSaveFirstAndAfterAnExport()
        {
            App.Start();
            // Closing the save-first window through its work area keeps the beat, and a later Save
            // Project must still open the window and write.
            App.Run(Kick + "\nset GlobalControls.fileDrop \"New Project\"\nwait 1\ncall GlobalControls.newProjectDialog.1.Button.onClick.Invoke\nwait 1"
                + "\ncall GlobalControls.saveWindow.WindowController.WorkAreaButton\nwait 1\nset GlobalControls.fileDrop \"Save Project\"\nwait 1");
            SaveAs("kept");
            Assert.Contains("Kick 1", App.Print("BeatMachine.Pattern2String"));

            // A wav export in between must not stop the save window from writing a project.
            App.Run("set GlobalControls.fileDrop \"New Project\"\nwait 1\ncall GlobalControls.SaveProjectFirst false\n" + Snare
                + "\nset GlobalControls.fileDrop \"Export (.wav)\"\nwait 1\nset GlobalControls.saveInput take\ncall GlobalControls.OkayButton\nwait 5.5"
                + "\nset GlobalControls.fileDrop \"Save Project\"\nwait 1");
            SaveAs("after export");
            Assert.Contains("Snare 1", File.ReadAllText(Project("after export")));
        }

        [Fact]
        public void AProjectWhoseUserSampleIsGoneOpensWithTheRest()
        {
            App.Start(startUp: false);
            App.AddTone("hit.wav");
            App.Run("wait 4\ncall BeatMachine.String2Pattern \"0#Kick 1$Kick,0" + Note + "]0#hit$User,4" + Note + "]0]0]0]0]120\"\nset GlobalControls.fileDrop \"Save Project As\"\nwait 1");
            SaveAs("gone");
            Assert.Contains("hit$User", File.ReadAllText(Project("gone")));
            File.Delete(Path.Combine(App.Data, "Sample Packs", "User Pack", "hit.wav"));
            App.Restart();
            App.Run("wait 2");
            // With the sample file gone, only its row field becomes "0"; the Kick row and tempo
            // open as saved.
            Assert.Equal("0#Kick 1$Kick,0" + Note + "]0]0]0]0]0]120", App.Print("BeatMachine.Pattern2String"));
        }

        [Fact]
        public void AnEmptyNameFlashesRedAndWritesNothing()
        {
            App.Start();
            App.Run(Kick + "\nset GlobalControls.fileDrop \"Save Project As\"\nwait 1\nset GlobalControls.saveInput \"\"\ncall GlobalControls.OkayButton");
            Assert.Equal("RGBA(1.000, 0.000, 0.000, 1.000)", App.Print("GlobalControls.saveInput.Image.color"));
            App.Run("wait 1");
            Assert.Equal("True", App.Print("GlobalControls.saveWindow.WindowController.active"));
            // The Projects folder still holds a single entry.
            Assert.Single(Directory.GetFileSystemEntries(Path.Combine(App.Data, "Projects")));
        }

        [Fact]
        public void OpeningFewerPatternsLeavesNoOldNotesOrUndoStepsBehind()
        {
            App.Start();
            App.Run(Kick + "\nset GlobalControls.fileDrop \"Save Project As\"\nwait 1");
            SaveAs("short");
            App.Run("call BeatMachine.NextPattern\nwait 1\n" + Snare + "\ncall BeatMachine.NextPattern\nwait 1\n" + Snare
                + "\ncall GlobalControls.Open \"" + Project("short") + "\"\nwait 3");
            Assert.Equal("BM-1, " + File.ReadAllLines(Project("short"))[1], App.Print("BeatMachine.SaveProject"));
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo\nwait 1\ncall BeatMachine.NextPattern\nwait 1\ncall BeatMachine.NextPattern\nwait 1");
            // Neither Undo nor moving to later patterns may bring back the Snare patterns left
            // from before the open.
            Assert.DoesNotContain("Snare", App.Print("BeatMachine.SaveProject"));
            Assert.Equal("2", App.Print("BeatMachine.arrangeSli"));
        }
    }
}

/*
 * Drives the Player's beat machine through text commands, then checks its sound output, its grid
 * and note array, and its undo stack. Each test builds a fresh scene on a new data folder with
 * App.Start and feeds command lines through App.Run. A tap is replayed as pointer down, click and
 * toggle flip, so the cell's handlers fire in event-system order. Cell reads a grid toggle, which
 * shows selection, while Note reads whether the stored note is active. The two differ in create
 * mode, where a tap adds a note without selecting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BeatMachineTests
    {
        /// <summary>A tap on a cell, in the order the event system fires it: pointer down, then on release
        /// BM_Tog's click (it sits above the Toggle) and the Toggle's flip.</summary>
        static string Tap(int i, int j, bool on = true) => $"call BeatMachine.row.{i}.{j}.BM_Tog.OnPointerDown\n"
            + $"call BeatMachine.row.{i}.{j}.BM_Tog.OnPointerClick\nset BeatMachine.row.{i}.{j}.Toggle {on}";

        /// <summary>
        /// Prints the grid Toggle at row i, step j. The tests read it as selection, since a note
        /// made in create mode shows False here while its Note shows True.
        /// </summary>
        static string Cell(int i, int j) => App.Print($"BeatMachine.row.{i}.{j}.Toggle");

        /// <summary>
        /// Reads the active flag of note i, j in the given pattern, so notes on pattern 1 can be
        /// checked while pattern 0 is shown.
        /// </summary>
        static string Note(int i, int j, int pattern = 0) => App.Print($"BeatMachine.patList.{pattern}.noteArr.{i}.{j}.active");

        /// <summary>Where the output rises out of silence, in seconds from the capture's start.</summary>
        static List<double> Onsets(float[] mix) => App.Onsets(mix, 2, 44100, 0.02f, 0.01);

        /// <summary>
        /// Records the output over 2.1 s of playback, then checks onset times, a cut-off tone and a
        /// hard-left pan.
        /// </summary>
        [Fact]
        public void ABeatMadeOnTheGridSoundsAtItsStepsWithSwingNudgeRollsPanAndLength()
        {
            // The start-up wait is held back so both tones are in the User Pack first; the "wait
            // 4" in the next command runs the start-up that loads them.
            App.Start(startUp: false);
            App.AddTone("long.wav", 1);
            App.AddTone("tone kick_k.wav");
            // Each note takes the slider values set before its tap. The 0.02 nudge reaches only
            // the step-1 note before it is set back to 0. The tap at row 3, step 2 with shift 3 is
            // expected at step 2.5. Length 4 goes to the user's long tone at step 3, and roll 2
            // with pan -1 to the note at step 6.
            App.Run("wait 4\ncall GlobalControls.Stop\nset BeatMachine.sampSli 1\nset BeatMachine.createModeTog true\n" + Tap(0, 0)
                + "\nset BeatMachine.nudgeSli 0.02\n" + Tap(0, 1) + "\nset BeatMachine.nudgeSli 0"
                + "\nset BeatMachine.rowSel.3 true\nset BeatMachine.shiftSli 3\n" + Tap(3, 2)
                + "\nset BeatMachine.beatMachDrop User's\nset BeatMachine.lengthSli 4\n" + Tap(2, 3)
                + "\nset BeatMachine.beatMachDrop Kicks\nset BeatMachine.sampSli 1\nset BeatMachine.lengthSli 25"
                + "\nset BeatMachine.rollSli 2\nset BeatMachine.panSli -1\n" + Tap(1, 6));
            // Capture starts before Play, so the 0.4 s lead before step 0 lies inside the buffer
            // the onset times are measured from.
            Engine.StartOutputCapture();
            App.Run("call GlobalControls.Play\nwait 2.1");
            float[] mix = Engine.StopOutputCapture();
            // While playing, the play button shows the Pause sprite.
            Assert.Equal("Pause", App.Print("GlobalControls.playButtonImage.sprite"));

            // Step 0 sounds 0.4 s after Play, and a step lasts 30 / 120 s.
            double[] steps = { 0, 1.08, 2.5, 3, 6, 6.5 };
            // An onset counts only after more than 0.01 s (441 frames at 44100 Hz) below 0.02. So
            // a note's waveform gives one onset, and the roll's second hit half a step later gives
            // its own.
            List<double> got = Onsets(mix);
            Assert.Equal(steps.Length, got.Count);
            // Each onset must land within 1 ms after 0.4 s plus steps × 0.25 s. For step 1.08 that
            // is 0.4 + 0.27 = 0.67 s; for step 6.5 it is 2.025 s, still inside the 2.1 s captured.
            for (int k = 0; k < steps.Length; k++) Assert.InRange(got[k], 0.4 + steps[k] * 0.25, 0.4 + steps[k] * 0.25 + 0.001);
            // Returns the loudest absolute sample on one channel between two times, reading the
            // interleaved stereo buffer at 2k + ch. From 1.35 s it starts at frame 59535 and spans
            // about 4410 frames per 0.1 s.
            Func<double, double, int, float> peak = (from, to, ch) => Enumerable.Range((int)(from * 44100), (int)((to - from) * 44100)).Max(k => Math.Abs(mix[2 * k + ch]));
            // The one-second tone of length 4 (half a step each) is cut after 0.5 s.
            Assert.True(peak(got[3] + 0.2, got[3] + 0.3, 0) > 0.4f);
            // At 0.25 s the tone's own fade still stands at 0.8 × 0.75 = 0.6, hence the 0.4 bound
            // above. From 0.55 to 0.7 s after the onset the left channel must hold only zeros.
            Assert.Equal(0f, peak(got[3] + 0.55, got[3] + 0.7, 0));
            // Panned hard left, the note and its roll are silent on the right.
            Assert.True(peak(got[4], got[5] + 0.05, 0) > 0.4f);
            // This window runs from the step-6 onset to 0.05 s past the roll at step 6.5, and the
            // right channel must stay exactly zero throughout.
            Assert.Equal(0f, peak(got[4], got[5] + 0.05, 1));
        }

        /// <summary>
        /// Create mode toggles notes without selecting them. Undo and redo walk the same steps, and
        /// clearing selected rows or the whole grid each count as one step.
        /// </summary>
        [Fact]
        public void ATapMakesOrTakesAwayANoteInCreateModeAndEveryEditIsUndone()
        {
            App.Start();
            App.Run("set BeatMachine.createModeTog true\n" + Tap(0, 3));
            Assert.Equal("True", Note(0, 3));
            Assert.Equal("False", Cell(0, 3));
            // The cell shows the sprite of the sample the note was made with, the one selected at
            // start-up.
            Assert.Equal("Kick", App.Print("BeatMachine.row.0.3.0.Image.sprite"));
            App.Run(Tap(0, 3));
            Assert.Equal("False", Note(0, 3));
            App.Run("call GlobalControls.Undo");
            Assert.Equal("True", Note(0, 3));
            // Two undos walk back past the removal and then the creation.
            App.Run("call GlobalControls.Undo");
            Assert.Equal("False", Note(0, 3));
            App.Run("call GlobalControls.Redo");
            Assert.Equal("True", Note(0, 3));

            // Outside create mode a tap on an empty cell makes a note too, selected, as one step to undo.
            App.Run("set BeatMachine.createModeTog false\n" + Tap(1, 5));
            Assert.Equal("True", Note(1, 5));
            Assert.Equal("True", Cell(1, 5));
            // DeleteNotes removes the selected note. The two undos that follow take back the
            // delete and then the tap, so this note is gone again while the earlier note at 0, 3
            // stays.
            App.Run("call BeatMachine.DeleteNotes");
            Assert.Equal("False", Note(1, 5));
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo");
            Assert.Equal("False", Note(1, 5));
            Assert.Equal("True", Note(0, 3));

            App.Run("set BeatMachine.rowSel.0 true\ncall BeatMachine.ClearSelectedRows");
            Assert.Equal("False", Note(0, 3));
            App.Run("call GlobalControls.Undo\ncall BeatMachine.ClearAllButton");
            // A cleared grid serializes as six "0" fields, one per row of the six-row grid, then
            // 120, the tempo behind the first test's 30 / 120 s step.
            Assert.Equal("0]0]0]0]0]0]120", App.Print("BeatMachine.Pattern2String"));
            App.Run("call GlobalControls.Undo");
            Assert.Equal("True", Note(0, 3));
        }

        /// <summary>
        /// Selection changes go on the undo stack like note edits, row-selection toggles included.
        /// </summary>
        [Fact]
        public void SelectingNotesAndRowsIsUndoneAndRedone()
        {
            App.Start();
            App.Run("set BeatMachine.createModeTog true\n" + Tap(0, 0) + "\n" + Tap(0, 4) + "\nset BeatMachine.createModeTog false");
            // With nothing selected, Mute and SelectNone leave no step to undo.
            App.Run("call BeatMachine.Mute\ncall BeatMachine.SelectNone");
            // Both calls find nothing selected, so the stack must still hold only the four entries
            // the lines above left.
            Assert.Equal("4", App.Print("GlobalControls.undoStack.Count"));

            App.Run(Tap(0, 4));
            Assert.Equal("True", Cell(0, 4));
            // Tapping a selected cell with its toggle off deselects it, and one Undo restores the
            // selection. The next Undo reaches the selection made by the earlier tap.
            App.Run(Tap(0, 4, false) + "\ncall GlobalControls.Undo");
            Assert.Equal("True", Cell(0, 4));
            App.Run("call GlobalControls.Undo");
            Assert.Equal("False", Cell(0, 4));
            App.Run("call GlobalControls.Redo");
            Assert.Equal("True", Cell(0, 4));

            App.Run("set BeatMachine.rowSel.0 true\ncall BeatMachine.SelectNone\ncall BeatMachine.SelectActive");
            // With row 0 selected, SelectActive picks exactly the cells holding notes: steps 0 and
            // 4 from the first command.
            Assert.Equal("True, False, False, False, True", string.Join(", ", Enumerable.Range(0, 5).Select(j => Cell(0, j))));
            App.Run("call BeatMachine.SelectNone\ncall GlobalControls.Undo");
            Assert.Equal("True", Cell(0, 0));
            // Redo repeats SelectNone, so SelectSteps 2 starts from an empty selection; afterwards
            // step 6 is expected selected and step 4 not.
            App.Run("call GlobalControls.Redo\ncall BeatMachine.SelectSteps 2");
            Assert.Equal("True", Cell(0, 6));
            Assert.Equal("False", Cell(0, 4));
            App.Run("set BeatMachine.rowSel.0 false\ncall GlobalControls.Undo");
            // A row-selection toggle is an undo step of its own.
            Assert.Equal("True", App.Print("BeatMachine.rowSel.0"));
            App.Run("call GlobalControls.Redo");
            Assert.Equal("False", App.Print("BeatMachine.rowSel.0"));
        }

        /// <summary>
        /// Mute and Solo act on the selected rows. A row label shows M for a muted row and the
        /// row's shift otherwise.
        /// </summary>
        [Fact]
        public void MuteAndSoloSetTheRowsAndTheirLabelsAndAreUndone()
        {
            App.Start();
            App.Run("set BeatMachine.rowSel.1 true\nset BeatMachine.shiftSli 1\ncall BeatMachine.Mute");
            // Row 1 is muted, so its label shows M rather than its shift.
            Assert.Equal(", M, , , , ", App.Print("BeatMachine.rowText"));
            App.Run("call BeatMachine.Solo");
            Assert.Equal("True, False, True, True, True, True", App.Print("BeatMachine.mute"));
            // Solo on row 1 unmutes it and mutes the other five. Their labels turn to M, while row
            // 1 shows its shift of +1/4.
            Assert.Equal("M, +1/4, M, M, M, M", App.Print("BeatMachine.rowText"));
            App.Run("call BeatMachine.Solo");
            // Soloing the same row again unmutes every row.
            Assert.Equal("False, False, False, False, False, False", App.Print("BeatMachine.mute"));
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo\ncall GlobalControls.Undo");
            // Three undos go back past both Solos and the Mute, leaving no row muted.
            Assert.Equal("False, False, False, False, False, False", App.Print("BeatMachine.mute"));
            App.Run("call GlobalControls.Redo\ncall BeatMachine.MuteOrUnmuteRow 3\ncall BeatMachine.SoloRow 1");
            Assert.Equal("False, False, False, True, False, False", App.Print("BeatMachine.mute"));
        }

        /// <summary>
        /// Pattern moves, copy, paste, row copy and delete each count as one undo step, and p
        /// follows the steps being undone.
        /// </summary>
        [Fact]
        public void PatternsAreCopiedPastedAndDeletedAndEachStepIsUndone()
        {
            App.Start();
            App.Run("set BeatMachine.createModeTog true\n" + Tap(0, 0) + "\ncall BeatMachine.CopyPattern\ncall BeatMachine.NextPattern\nwait 0.5");
            Assert.Equal("1", App.Print("BeatMachine.p"));
            Assert.Equal("False", Note(0, 0, 1));
            App.Run("call BeatMachine.PastePattern\n" + Tap(0, 4) + "\ncall BeatMachine.PrevPattern");
            Assert.Equal("0", App.Print("BeatMachine.p"));
            // The paste and the tap act on pattern 1 while it is shown, so pattern 0's step 4
            // stays empty.
            Assert.Equal("True, True, False", string.Join(", ", Note(0, 0, 1), Note(0, 4, 1), Note(0, 4)));
            // Three undos take back PrevPattern, the tap and the paste, landing on pattern 1 with
            // neither note.
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo\ncall GlobalControls.Undo");
            Assert.Equal("1", App.Print("BeatMachine.p"));
            Assert.Equal("False, False", string.Join(", ", Note(0, 0, 1), Note(0, 4, 1)));
            // Two redos replay the paste and the tap but stop before PrevPattern, so p stays 1.
            App.Run("call GlobalControls.Redo\ncall GlobalControls.Redo");
            Assert.Equal("True, True", string.Join(", ", Note(0, 0, 1), Note(0, 4, 1)));

            App.Run("set BeatMachine.rowSel.0 true\ncall BeatMachine.CopyRow\nset BeatMachine.rowSel.0 false\nset BeatMachine.rowSel.2 true\ncall BeatMachine.PasteRow");
            // Row 0 of pattern 1 is copied onto row 2, including its notes at steps 0 and 4.
            Assert.Equal("True, True", string.Join(", ", Note(2, 0, 1), Note(2, 4, 1)));
            App.Run("call GlobalControls.Undo");
            Assert.Equal("False", Note(2, 0, 1));

            App.Run("call BeatMachine.DeletePattern");
            // After the delete one pattern remains, p is 0 and the arrange slider's maximum is 0.
            Assert.Equal("0, 0, 1", string.Join(", ", App.Print("BeatMachine.p"), App.Print("BeatMachine.arrangeSli.maxValue"), App.Print("BeatMachine.patList.Count")));
            App.Run("call GlobalControls.Undo\nwait 0.5");
            Assert.Equal("1, True, True", string.Join(", ", App.Print("BeatMachine.p"), Note(0, 0, 1), Note(0, 4, 1)));
            // Moving the arrange slider is also an undo step, so undoing the move to pattern 0
            // returns p to 1.
            App.Run("set BeatMachine.arrangeSli 0\ncall GlobalControls.Undo");
            Assert.Equal("1", App.Print("BeatMachine.p"));
        }

        /// <summary>
        /// With a note selected outside create mode, each setting goes into that note as one undo
        /// step. Load sound copies a note's settings back into the sliders.
        /// </summary>
        [Fact]
        public void SettingsGoToTheSelectedNoteAreUndoneAndRedoneAndLoadSoundCopiesThemBack()
        {
            App.Start();
            // The note at 0, 0 is made in create mode, then selected by a second tap once create
            // mode is off.
            App.Run("set BeatMachine.createModeTog true\n" + Tap(0, 0) + "\nwait 0.2\nset BeatMachine.createModeTog false\nwait 0.2\n" + Tap(0, 0));
            string plain = App.Print("BeatMachine.Pattern2String");
            App.Run("set BeatMachine.levelSli 0.5\nset BeatMachine.pitchSli 12\nset BeatMachine.scaleDrop Major\nwait 0.5\nset BeatMachine.pitchSli 7"
                + "\nset BeatMachine.tuningDrop \"Just Tuning\"\nwait 0.5\nset BeatMachine.rollSli 3\nset BeatMachine.rollSpeedTogs.0 true\nwait 0.5"
                + "\nset BeatMachine.lengthSli 8\nset BeatMachine.nudgeSli 0.01\nset BeatMachine.panSli 0.5");
            // step:nudge:pan:level:pitch ratio:roll:roll speed:length:tuning:scale:pitch slider
            string edited = "0#Kick 1$Kick,0:0.010:0.500:0.500:2.000:3:0.5:8:1:1:7.000]0]0]0]0]0]120";
            Assert.Equal(edited, App.Print("BeatMachine.Pattern2String"));
            // The edits above are ten settings: levelSli, pitchSli twice, scaleDrop, tuningDrop,
            // rollSli, rollSpeedTogs.0, lengthSli, nudgeSli and panSli. So ten undos return the
            // pattern to plain, and ten redos rebuild it.
            App.Run(string.Join("\n", Enumerable.Repeat("call GlobalControls.Undo", 10)));
            Assert.Equal(plain, App.Print("BeatMachine.Pattern2String"));
            App.Run(string.Join("\n", Enumerable.Repeat("call GlobalControls.Redo", 10)));
            Assert.Equal(edited, App.Print("BeatMachine.Pattern2String"));

            // The selected note is let go in create mode: its sliders set the next note's sound only.
            App.Run(Tap(0, 0) + "\nset BeatMachine.createModeTog true\nset BeatMachine.levelSli 1");
            Assert.Equal(edited, App.Print("BeatMachine.Pattern2String"));
            Assert.Equal("True", App.Print("BeatMachine.editTools4CreateMode.active"));
            // With loadSoundTog on, a tap on the note copies its level 0.5, length 8 and pitch
            // slider 7 into the sliders. It also switches the toggle off and leaves the pattern
            // unchanged.
            App.Run("set BeatMachine.lengthSli 25\nset BeatMachine.loadSoundTog true\n" + Tap(0, 0));
            Assert.Equal("False, 0.5, 8, 7", string.Join(", ", new[] { "loadSoundTog", "levelSli", "lengthSli", "pitchSli" }.Select(c => App.Print("BeatMachine." + c))));
            Assert.Equal(edited, App.Print("BeatMachine.Pattern2String"));
            App.Run("call GlobalControls.Undo");
            // The load is one undo step: a single Undo brings back the level of 1 and the length
            // of 25 set just before it.
            Assert.Equal("1, 25", App.Print("BeatMachine.levelSli") + ", " + App.Print("BeatMachine.lengthSli"));
        }

        /// <summary>
        /// Choosing by pack or by type, stepping through samples and the byPack switch are all undo
        /// steps. The sample button also hands its clip to the selected note.
        /// </summary>
        [Fact]
        public void ASampleIsChosenByPackOrTypeAndTheChoiceIsUndone()
        {
            App.Start();
            // At start-up the selected sample is Kick 1, labelled with its length of 0.1 s.
            Assert.Equal("Kick 1 (0.1 s)", App.Print("BeatMachine.samp"));
            App.Run("set BeatMachine.byPack true\nwait 0.5");
            // Drop-downs print as the chosen index, a colon and the options joined by " | ".
            Assert.Equal("0: Default Pack | User Pack", App.Print("BeatMachine.beatMachDrop"));
            App.Run("call BeatMachine.NextSample\ncall BeatMachine.NextSample\ncall BeatMachine.PreviousSample");
            Assert.Equal("Cymbal 1", App.Print("BeatMachine.samp.clip.name"));
            // The first Undo takes back PreviousSample and the second takes back the second
            // NextSample. That lands on Cymbal 1 again, the result of the first NextSample.
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo");
            Assert.Equal("Cymbal 1", App.Print("BeatMachine.samp.clip.name"));
            App.Run("call GlobalControls.Undo\ncall GlobalControls.Undo");
            // Two more undos take back the first NextSample and the byPack switch, leaving Kick 1
            // with byPack off.
            Assert.Equal("Kick 1", App.Print("BeatMachine.samp.clip.name"));
            Assert.Equal("False", App.Print("BeatMachine.byPack"));

            // The sample button plays the sample and gives it to the notes selected outside create mode.
            App.Run("set BeatMachine.createModeTog true\n" + Tap(0, 0) + "\nset BeatMachine.beatMachDrop Snares\nwait 0.5"
                + "\nset BeatMachine.createModeTog false\n" + Tap(0, 0) + "\ncall BeatMachine.PlaySample");
            Assert.Equal("True", App.Print("BeatMachine.sampSrc.isPlaying"));
            // Snares is picked in create mode, then the note at 0, 0 is selected. PlaySample both
            // plays the sample and gives Snare 1 to that note.
            Assert.Equal("Snare 1", App.Print("BeatMachine.patList.0.noteArr.0.0.asrc.clip.name"));
            App.Run("call GlobalControls.Undo");
            Assert.Equal("Kick 1", App.Print("BeatMachine.patList.0.noteArr.0.0.asrc.clip.name"));
            App.Run("call BeatMachine.QuickPick\ncall GlobalControls.Undo");
            // After QuickPick is undone, the drop-down is expected at index 1, pan at 0 and level
            // at 1.
            Assert.Equal("1, 0, 1", string.Join(", ", new[] { "beatMachDrop.value", "panSli", "levelSli" }.Select(c => App.Print("BeatMachine." + c))));
        }
    }
}

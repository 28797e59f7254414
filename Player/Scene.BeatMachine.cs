/*
 * Builds the beat machine's part of the scene: six rows of sixteen cells, the sprite fields, the
 * sliders, dropdowns and toggles, and the handlers they call. The controls are created and stored
 * in BeatMachine fields first and wired afterwards. The tempo slider is one object shared with
 * GlobalControls. Row select toggles are not wired; their handlers go into Release, which
 * Commands.Set runs after flipping them.
 */
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>
        /// With Mixed Genre before these and Other-None after, the genre dropdown has 14 entries,
        /// so Genres[k] is entry k + 1.
        /// </summary>
        public static readonly string[] Genres = { "House-Techno", "HipHop", "Trap", "Drum & Bass", "IDM", "Juke-Footwork", "Downtempo",
            "Dub-Dubstep", "Garage", "Moombahton", "Trance", "Hardcore" };

        /// <summary>The beat machine: six rows of sixteen cells, its controls with the ranges and entries the code reads, and their events.</summary>
        static partial void BuildBeatMachine()
        {
            var bm = Single<BeatMachine>();
            var gc = Single<GlobalControls>();
            Transform t = bm.transform;
            const int rows = 6;
            bm.row = new GameObject[rows];
            bm.rowSel = new Toggle[rows];
            bm.rowText = new Text[rows];
            for (int i = 0; i < rows; i++)
            {
                // Only cells go under a row, so child j of Row i is Cell j, and
                // BeatMachine.row.2.5 reaches Cell 5 of Row 2.
                bm.row[i] = Node("Row " + i, t);
                for (int j = 0; j < 16; j++)
                {
                    // BM_Tog sits above the Toggle, so on release its OnPointerClick runs before the Toggle flips.
                    GameObject cell = Node("Cell " + j, bm.row[i].transform);
                    cell.AddComponent<Image>();
                    var tog = cell.AddComponent<BM_Tog>();
                    tog.i = i;
                    tog.main = bm;
                    cell.AddComponent<Toggle>().graphic = Node("Background", cell.transform).AddComponent<Image>();
                }
                bm.rowSel[i] = Control<Toggle>("Row Select " + i, t);
                // A row's tap is recorded after the toggle flips, as UR_RowOnOff expects.
                int r = i;
                // r is a copy for each pass; capturing i itself would leave every action holding
                // 6, past the last row.
                Release[bm.rowSel[i]] = () => bm.RowOnOff(r);
                bm.rowText[i] = Control<Text>("Row Text " + i, t);
            }
            string[] names = { "kickImg", "snareImg", "hatImg", "tomImg", "clapImg", "percImg", "synthImg", "toneImg", "vocalImg", "cymbalImg", "otherImg", "userImg", "errorImg" };
            // GetField without flags finds only public fields, so each name must be a public field
            // of BeatMachine. Field k gets a Sprite named SpriteNames[k], so both lists share one
            // order.
            for (int k = 0; k < names.Length; k++) typeof(BeatMachine).GetField(names[k]).SetValue(bm, new Sprite { name = SpriteNames[k] });

            // Both classes hold the same Slider, so they read one tempo.
            bm.tempoSli = gc.tempoSli = Slider("Tempo", t, 60, 200, 120, true);
            bm.levelSli = Slider("Level", t, 0, 1, 1);
            // -24 to 24 is the reach Augment.SliderRange gives when the scale is None.
            bm.pitchSli = Slider("Pitch", t, -24, 24, 0, true);
            bm.nudgeSli = Slider("Nudge", t, -0.05f, 0.05f, 0);
            bm.panSli = Slider("Pan", t, -1, 1, 0);
            bm.rollSli = Slider("Roll", t, 1, 8, 1, true);
            bm.lengthSli = Slider("Length", t, 1, 25, 25);
            bm.shiftSli = Slider("Shift", t, 0, 5, 0, true);
            bm.arrangeSli = Slider("Arrange", t, 0, 0, 0, true);
            bm.sampSli = Slider("Sample", t, 0, 0, 0, true);
            // Augment.Ratio compares these texts exactly; entry 0 takes its equal-tuning branch.
            bm.tuningDrop = Dropdown("Tuning", t, "Equal Tuning (default)", "Just Tuning", "Precise Tuning");
            // Notes store a scale as an index into these options, so their order matters.
            // Augment.SliderRange gives Pentatonic 10, Minor Blues and Whole Tone 12, and the rest
            // other than None 14.
            bm.scaleDrop = Dropdown("Scale", t, "None (scale)", "Major", "Minor", "Harmonic Minor", "Pentatonic Major", "Pentatonic Minor", "Minor Blues", "Whole Tone");
            bm.genreDrop = Dropdown("Genre", t, new[] { "Mixed Genre" }.Concat(Genres).Concat(new[] { "Other-None" }).ToArray());
            // The caption now shows entry 0, Mixed Genre.
            bm.genreDrop.RefreshShownValue();
            var speeds = Node("Roll Speeds", t).AddComponent<ToggleGroup>();
            // The three roll speed toggles share one ToggleGroup; the middle one, wired to
            // RollSpeed1, starts on.
            for (int k = 0; k < 3; k++) { bm.rollSpeedTogs[k] = Control<Toggle>("Roll Speed " + k, t); bm.rollSpeedTogs[k].group = speeds; }
            bm.rollSpeedTogs[1].isOn = true;
            bm.augmentation = Control<Toggle>("Augmentation", t);

            bm.sampButton = Control<Button>("Sample Button", t).gameObject;
            // As first sibling, the image is child 0 of the button, ahead of its other children.
            Node("Sample Image", bm.sampButton.transform).AddComponent<Image>().transform.SetAsFirstSibling();
            Wire(bm.sampButton.GetComponent<Button>(), bm, "PlaySample");
            bm.loadSoundTog = Control<Toggle>("Load Sound", t);
            Node("Checkmark", bm.loadSoundTog.graphic.transform).AddComponent<Image>();
            bm.playOnBut = Control<Button>("Play On", t);
            bm.playOnBut.GetComponentInChildren<Text>().text = "Off";
            Wire(bm.playOnBut, bm, "PlayOn");

            Wire(bm.tempoSli, bm, "Tempo");
            Wire(bm.levelSli, bm, "SliderLevel");
            Wire(bm.pitchSli, bm, "SliderPitch");
            Wire(bm.nudgeSli, bm, "SliderNudge");
            Wire(bm.panSli, bm, "SliderPan");
            Wire(bm.rollSli, bm, "SliderRoll");
            Wire(bm.lengthSli, bm, "SliderLength");
            Wire(bm.shiftSli, bm, "SliderShift");
            // Four dropdowns and sliders name a second method; tuning and scale share
            // PU_TuningDropDown.
            Wire(bm.arrangeSli, bm, "ArrangeSlider", "PU_SliderArrange");
            Wire(bm.sampSli, bm, "SampleSlider", "PU_SliderSamp");
            Wire(bm.tuningDrop, bm, "TuningDropdown", "PU_TuningDropDown");
            Wire(bm.scaleDrop, bm, "ScaleDropdown", "PU_TuningDropDown");
            Wire(bm.genreDrop, bm, "GenreDrop");
            // The pack view is on when the scene loads; start-up switches it to the sample types.
            bm.byPack = Control<Toggle>("By Pack", t);
            bm.byPack.isOn = true;
            Wire(bm.byPack, bm, "ByPackOrType", "PU_byPackOrType");
            Wire(bm.beatMachDrop = Control<Dropdown>("Pack", t), bm, "PackChoiceDropdown", "PU_PackChoiceDropDown");
            Wire(bm.rollSpeedTogs[0], bm, "RollSpeedPoint5");
            Wire(bm.rollSpeedTogs[1], bm, "RollSpeed1");
            Wire(bm.rollSpeedTogs[2], bm, "RollSpeed2");
            Wire(bm.scrollViewSlider = Control<Scrollbar>("Scroll View Slider", t), bm, "ExtendSlider");
            bm.sampSrc = Node("Sample Source", t).AddComponent<AudioSource>();
            // With playOnAwake off, the source stays silent when it is created.
            bm.sampSrc.playOnAwake = false;
        }
    }
}

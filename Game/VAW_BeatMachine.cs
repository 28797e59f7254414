/*
 * Runs a sixteen-step sample sequencer whose grid has one row per row toggle, keeping a list of
 * BM_Pattern objects indexed by p whose notes it edits, plays, saves and generates. Update hands
 * each step to the audio clock ahead of time with AudioSource.PlayScheduled and queues timed
 * events (toggle pulses, marker moves, note and roll cut-offs) that fire once the public time
 * value passes them, while FixedUpdate ramps cut sources down. UI handlers change the selected
 * notes, and most edits hand gc.UndoPush a before and an after string, often the whole pattern
 * from Pattern2String, which String2Pattern parses back. Generation draws rows from per-genre text
 * files in the GenData folder under persistentDataPath. Awake must size arr and mute before Start
 * fills arr from each row's children and builds the roll sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the grid state in parallel structures: arr mirrors the visible toggles, patList[p].noteArr
/// holds the notes, and mute and patList[p].shift hold per-row settings, indexed [row, step] or
/// [row]. Most public handlers act on patList[p] and on whichever toggles are switched on, so p
/// must point at the pattern shown in the grid.
/// </summary>
public class VAW_BeatMachine : MonoBehaviour
{
    /// <summary>
    /// The sample chosen with the pack dropdown and sample slider; every note creation copies it,
    /// and creation is skipped while its clip is null. SampleSlider replaces it with a Sample built
    /// from null when the slider index falls outside curList.
    /// </summary>
    public Sample samp = new Sample(null);
    public Record rec;
    public Files f;
    public GameObject sampButton;
    public Sprite kickImg;
    public Sprite snareImg;
    public Sprite hatImg;
    public Sprite tomImg;
    public Sprite clapImg;
    public Sprite percImg;
    public Sprite synthImg;
    public Sprite toneImg;
    public Sprite vocalImg;
    public Sprite cymbalImg;
    public Sprite otherImg;
    public Sprite userImg;
    public Sprite errorImg;
    /// <summary>
    /// List the sample slider indexes into; PackChoiceDropdown points it at a pack's samples or at
    /// one of the category lists and sets the slider's top to its last index.
    /// </summary>
    public List<Sample> curList;
    public Toggle byPack;
    public Dropdown beatMachDrop;
    public Slider sampSli;
    public AudioSource sampSrc;
    public Slider pitchSli;
    public Slider nudgeSli;
    public Slider levelSli;
    public Slider panSli;
    public Slider tempoSli;
    public Slider rollSli;
    public Slider lengthSli;
    public Slider shiftSli;
    /// <summary>
    /// DSP time, in seconds, at which step x will sound; Start and PlayPause put it 0.4 s ahead of
    /// the audio clock, and Update adds stepLength after scheduling each step.
    /// </summary>
    public double nextEventTime16;         //time for scheduled note
    /// <summary>
    /// Runs 0 to 15 and goes back to 0 after step 15 starts a pattern switch; with the glitch
    /// toggle on it jumps to a random step instead of advancing.
    /// </summary>
    private int x;                          //sixteenth note count
    public bool running;                   //play or pause

    /// <summary>
    /// Seconds per step, recomputed each running frame as 30 / bpm; at 120 bpm that is 0.25 s, so
    /// sixteen steps take 4 s.
    /// </summary>
    private float stepLength;
    private double delay;                  //for scheduled note time
    /// <summary>
    /// Index into patList of the pattern being shown, edited and played; time events copy it when
    /// made, so a later switch does not redirect them.
    /// </summary>
    private int p;                          //pattern number
    public Slider arrangeSli;
    public Toggle createModeTog;
    public Toggle loadSoundTog;
    /// <summary>
    /// Set by TogPointerDown and cleared either by TogFunc or by FalsePointer 0.5 s later; TogFunc
    /// takes different branches depending on whether it is still set.
    /// </summary>
    private bool pointerWasDown;
    /// <summary>
    /// Counts frames while load mode is on: the image turns gray at 20 and white again, with the
    /// count reset, once it passes 40.
    /// </summary>
    private int blinkCount;                    //for blinky loadSoundText
    public Button playOnBut;
    /// <summary>
    /// 0 leaves the pattern repeating, 1 plays through the arrangement once and 2 loops it; PlayOn
    /// cycles it and HandlePatternSwitch reads it at the end of each pattern.
    /// </summary>
    private int playChoice;
    public Toggle glitch;

    public GameObject[] row;                //array of the 16 gameObjects for each individual row (drumType)
    /// <summary>
    /// Sized rowSel.Length by 16 in Awake and filled in Start from the first sixteen children of
    /// each row object, so each row needs at least sixteen BM_Tog children in step order.
    /// </summary>
    private BM_Tog[,] arr;                  //toggles
    public Toggle[] rowSel;                 //array of the row toggles
    public Text[] rowText;
    /// <summary>
    /// Checked by Update before scheduling each row; it belongs to this component, not to a
    /// pattern, so it carries across pattern switches.
    /// </summary>
    private bool[] mute;                    //mute for each row
    //undo
    private float beforeTempo, beforeLevel, beforeRoll, beforeLength, beforePitch, beforeNudge, beforePan, beforeSamp, beforeArrange, beforeRollSpeed;
    /// <summary>
    /// copyPatternNum holds the index CopyPattern marked; -1 means none, and PastePattern does
    /// nothing while it is negative.
    /// </summary>
    private int beforePack, beforeTuning, beforeScale, copyPatternNum = -1;
    //channels for sounds
    public AudioSource[,] rolls = new AudioSource[6, 8];
    /// <summary>
    /// Roll count of the note being scheduled; as a float it makes i / rollCount a fractional
    /// division.
    /// </summary>
    private float rollCount;
    public GameObject rollSourcesObject;
    /// <summary>
    /// Next column of rolls to use; one index shared by every row and cycled 0 to 7, so the ninth
    /// roll copy reuses the first source.
    /// </summary>
    private int rollIndex;
    public Effects fx;

    /// <summary>
    /// One BM_Pattern per arrangement slot, indexed by the arrange slider's value. Start adds a
    /// first one when the list is empty; ArrangeSlider, UR_DeletePattern and OpenProject insert
    /// more, and DeletePattern removes one.
    /// </summary>
    private List<BM_Pattern> patList = new List<BM_Pattern>();
    /// <summary>
    /// Genre name taken from the genre dropdown's caption; it picks the GenData file, the
    /// bad-sample list and the training path.
    /// </summary>
    private string currentGenre = "Mixed Genre";

    public Toggle[] rollSpeedTogs = new Toggle[3];
    /// <summary>
    /// Roll spread factor, 0.5, 1 or 2 from the roll-speed toggles, given to new notes and to
    /// selected ones.
    /// </summary>
    private float rollSpeed = 1;
    public Dropdown genreDrop;
    public Toggle adjustTempoTog;
    public Toggle clearPreviousPatTog;
    public Toggle selectedRows;
    public Toggle augmentation;
    /// <summary>
    /// While false, the next load in SampleSlider sets it true instead of previewing, so that load
    /// is silent; RefreshPack clears it, and ByPackOrType restores it after rebuilding the
    /// dropdown.
    /// </summary>
    public bool firstTimeDrop = false;
    /// <summary>
    /// True from ExportHelper until HandlePatternSwitch reaches the last pattern in play-once mode,
    /// where the export is finished.
    /// </summary>
    [HideInInspector] public bool isExporting = false;
    /// <summary>
    /// Clock value Update compares with every queued event time; an event fires on the first frame
    /// this passes it.
    /// </summary>
    public double time;

    /// <summary>
    /// playChoice as it was before an export forced it to 1; put back when the export finishes.
    /// </summary>
    private int prevPlayChoice;

    public GameObject overlay;
    public GlobalControls gc;
    /// <summary>
    /// Scratch note SwapNotes copies the first note into before overwriting it.
    /// </summary>
    public BM_Note tempNote;

    public GameObject trainButton;
    private bool justTuning;
    public Dropdown scaleDrop;
    public Dropdown tuningDrop;
    public Text pitchHandleText;
    private string before;
    /// <summary>
    /// 0, 1 or 2; HasSynthOrTone reads it to decide which rows generation rejects.
    /// </summary>
    private int genType;

    /// <summary>
    /// Time events queued by Update: toggle pulses here, then note cut-offs, roll cut-offs and
    /// marker moves; each holds a time, a row, a step or roll column, and the pattern index.
    /// </summary>
    private List<BM_TimeEvent> eventScale = new List<BM_TimeEvent>();
    private List<BM_TimeEvent> eventKillNote = new List<BM_TimeEvent>();
    private List<BM_TimeEvent> eventKillRoll = new List<BM_TimeEvent>();
    private List<BM_TimeEvent> moveMarker = new List<BM_TimeEvent>();
    /// <summary>
    /// Sources FixedUpdate is ramping down, each with the volume to restore once it has stopped.
    /// </summary>
    private List<BM_Fade> fadingSources = new List<BM_Fade>();

    /// <summary>
    /// Tempo in beats per minute; Update derives stepLength and note lengths from it on every
    /// running frame.
    /// </summary>
    public float bpm = 120f;

    /// <summary>
    /// Stores the generation mode HasSynthOrTone reads.
    /// </summary>
    public void GenType(int x)
    {
        genType = x;
    }

    /// <summary>
    /// Sizes arr and mute from the number of row toggles; this has to run before Start, which fills
    /// arr, and before any handler reads mute.
    /// </summary>
    private void Awake()
    {
        arr = new BM_Tog[rowSel.Length, 16];
        mute = new bool[rowSel.Length];
    }

    /// <summary>
    /// Records the whole arrangement once: it does nothing when the current pattern is empty or rec
    /// is already recording; otherwise it stops playback, shows the overlay, forces play-once mode
    /// and rewinds to the first slot before ExportHelper starts playing. exportAs true makes the
    /// finish use the exportAs field's text as the name.
    /// </summary>
    public void Export(bool exportAs = false)
    {
        if (!IsPatternEmpty()) {
            if (exportAs) {
                exportNeedsName = true;
            }
            if (!rec.isRecording) {
                Stop();
                overlay.GetComponentInChildren<Text>().text = "Recording BeatMachine, please do not close the application. The recording is being exported to the recordings folder, which you can access in the applications files.";
                overlay.SetActive(true);
                // The user's play mode is kept here and put back by HandlePatternSwitch when the
                // export ends.
                prevPlayChoice = playChoice;
                playChoice = 1;
                // Rewinds the arrangement to slot 0; with playChoice 1, HandlePatternSwitch then
                // walks the slots until the last one ends the export.
                arrangeSli.value = 0;
                StartCoroutine(ExportHelper());
            }
        }
    }

    string copyRow = string.Empty;
    /// <summary>
    /// Waits one second, then in one frame starts playback, calls rec.ListenerStartStop and sets
    /// isExporting, which HandlePatternSwitch checks at the end of the last pattern.
    /// </summary>
    IEnumerator ExportHelper()
    {
        yield return new WaitForSeconds(1);
        PlayPause();
        rec.ListenerStartStop();
        isExporting = true;
    }
    /// <summary>
    /// Which way Solo goes next: true solos the selected rows, false unmutes every row.
    /// </summary>
    bool solo = true;

    /// <summary>
    /// Copies the current control values into the before-values that the release handlers pair with
    /// the new values; roll speed starts at 1 and pack at 0 whatever the controls show.
    /// </summary>
    public void InitUndoVar() {
        beforeTempo = tempoSli.value;
        beforeLevel = levelSli.value;
        beforePitch = pitchSli.value;
        beforeNudge = nudgeSli.value;
        beforePan = panSli.value;
        beforeSamp = sampSli.value;
        beforeRoll = rollSli.value;
        beforeLength = lengthSli.value;
        beforeRollSpeed = 1;
        beforePack = 0;
        beforeTuning = tuningDrop.value;
        beforeScale = scaleDrop.value;
    }

    /// <summary>
    /// Builds the cell table, makes sure a first pattern exists, puts the first step 0.4 s ahead of
    /// the DSP clock and creates the roll sources. Row j's roll sources go to fx.audioMixers[j], so
    /// that array needs an entry for each row.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < rowSel.Length; i++)
        {
            for (int j = 0; j < 16; j++)
            {
               arr[i, j] = row[i].transform.GetChild(j).GetComponent<BM_Tog>();
            }
        }
        if (patList.Count == 0) {
            // The first pattern is added to this same object, whereas later patterns each get a
            // new GameObject.
            patList.Add(gameObject.AddComponent<BM_Pattern>());
        }
        nextEventTime16 = AudioSettings.dspTime + 0.4f;
        InitUndoVar();
        //add rollSources
        for (int j = 0; j < rowSel.Length; j++)
        {
            for (int i = 0; i < 8; i++)
            {
                // Roll sources never play on their own; CopyAsrc gives them a clip and settings
                // just before each roll hit.
                rolls[j, i] = rollSourcesObject.AddComponent<AudioSource>();
                rolls[j, i].playOnAwake = false;
                rolls[j, i].spatialBlend = 0f;
                rolls[j, i].spatialize = false; //audiomixer can't be spatialized on asrcs
                rolls[j, i].loop = false;
                rolls[j, i].outputAudioMixerGroup = fx.audioMixers[j];
            }
        }
        // Size a cell shrinks to while its note sounds; UndoScale puts it back to Vector3.one 0.15
        // s later.
        scale = new Vector3(0.8f, 0.8f, 1);
    }

    /// <summary>
    /// Called every Update so the load-sound toggle blinks while it is on; one cycle is 41 frames,
    /// gray from frame 20 and white again at frame 41.
    /// </summary>
    private void LoadSoundColorToggle()
    {
        if (loadSoundTog.isOn)
        { //make loadSoundTog blink
            blinkCount++;
            //gray
            if (blinkCount == 20)
                loadSoundTog.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.gray;

            //reset
            else if (blinkCount > 40)
            {
                //white
                loadSoundTog.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                blinkCount = 0;
            }
        }
    }

    IEnumerator ColorSignal(GameObject g, Color c)
    {
        // A press during the flash's first colour leaves the running flash to end it.
        if (g.GetComponent<Image>().color == c) yield break;
        // Flashes g's image between c and its own colour twice, 0.2 s per phase, ending on the
        // original colour.
        Color original = g.GetComponent<Image>().color;
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
    }

    /// <summary>
    /// Copies clip, volume, pan and pitch onto a roll source and returns that same newSrc, so the
    /// roll hit sounds like its note as the note stands when it is scheduled.
    /// </summary>
    private AudioSource CopyAsrc(AudioSource current, AudioSource newSrc)
    {
        newSrc.clip = current.clip;
        newSrc.volume = current.volume;
        newSrc.panStereo = current.panStereo;
        newSrc.pitch = current.pitch;
        return newSrc;
    }

    /// <summary>
    /// Each fixed step lowers every fading source's volume by 0.2; one at 1.0 reaches zero after
    /// about five steps, then it is stopped and its saved volume put back so its next scheduled hit
    /// plays at its own level.
    /// </summary>
    void FixedUpdate()
    {
        //run through all the fadingSources and quickly turn down volume and stop. This prevents clipping
        for (int i = 0; i < fadingSources.Count; i++)
        {
            if (fadingSources[i].asrc.volume > 0)
            {
                fadingSources[i].asrc.volume -= 0.2f;
            }
            else {
                fadingSources[i].asrc.Stop();
                fadingSources[i].asrc.volume = fadingSources[i].returnVol;
                fadingSources.RemoveAt(i);
            }

        }
    }

    /// <summary>
    /// Set by Export(true) and cleared when the export finishes, choosing the exportAs text over
    /// the default name.
    /// </summary>
    bool exportNeedsName = false;
    /// <summary>
    /// Cut-off events fire on every frame even when stopped, so notes already sounding still end;
    /// scheduling and the pulse and marker events only run while playing. At most one step is
    /// scheduled per frame, as soon as time comes within 0.2 s of nextEventTime16.
    /// </summary>
    void Update()
    {
        // Each due cut-off fades the note's source back towards the note's vol; the saved pattern
        // index lets it reach a note after p has moved on.
        for (int i = 0; i < eventKillNote.Count; i++)
        {
            if (time > eventKillNote[i].time) {
                //stop correct note by searching indices from timeEvent that we saved
                CreateFade(patList[eventKillNote[i].p].noteArr[eventKillNote[i].i, eventKillNote[i].j].asrc, patList[eventKillNote[i].p].noteArr[eventKillNote[i].i, eventKillNote[i].j].vol);

                eventKillNote.RemoveAt(i);
            }
        }
        // Roll cut-offs name a row and a roll column and fade that roll source, restoring its
        // volume as it was when the fade began.
        for (int i = 0; i < eventKillRoll.Count; i++)
        {
            if (time > eventKillRoll[i].time) {
                //stop correct note by searching indices from timeEvent that we saved
                CreateFade(rolls[eventKillRoll[i].i, eventKillRoll[i].j], rolls[eventKillRoll[i].i, eventKillRoll[i].j].volume);

                eventKillRoll.RemoveAt(i);
            }
        }

        // Runs before the running check so the toggle also blinks while stopped.
        LoadSoundColorToggle();

        if (!running)
        {
            return;  //do nothing
        }

        stepLength = 30 / bpm;
        // With a 0.2 s look-ahead the step reaches the audio clock before it is due, and
        // PlayScheduled places it exactly at nextEventTime16 plus its offsets rather than at frame
        // time.
        if (time + 0.2f > nextEventTime16)
        { //for the 16th note
            // The marker event carries the step's start time, so the marker moves when the step
            // sounds, not when it is scheduled.
            CreateEventMoveMarker(nextEventTime16, x);

            for (int j = 0; j < rowSel.Length; j++)
            {
                if (patList[p].noteArr[j, x].asrc.clip != null && !mute[j])
                { //j is the row, x is the 16th. skips null ones
                    // Start time is the step time plus the row's shift as a fraction of a step
                    // plus the note's nudge in seconds; at 120 bpm a shift of 0.5 and a nudge of
                    // 0.01 start the note 0.135 s late.
                    patList[p].noteArr[j, x].asrc.PlayScheduled(nextEventTime16 + stepLength * (patList[p].shift[j]) + patList[p].noteArr[j, x].nudge);

                    // A length of 24.3 or more queues no cut-off, so the clip plays out. A shorter
                    // note is cut at its start offset plus length × 15 / bpm less 0.13 s: length 8
                    // at 120 bpm is 1 s, so the fade begins 0.87 s after the note starts.
                    if (patList[p].noteArr[j, x].length < 24.3) {
                        float length = stepLength * patList[p].shift[j] + patList[p].noteArr[j, x].nudge + patList[p].noteArr[j, x].length * (450f / 30) / bpm;
                        CreateEventKillNote(nextEventTime16 + length - 0.13f, j, x);
                    }
                    //Roll
                    rollCount = patList[p].noteArr[j, x].roll;
                    // A roll of n adds n − 1 extra hits, the i-th at i / n of a step times the
                    // roll speed after the main hit; roll 4 at speed 1 and 120 bpm gives hits
                    // 0.0625, 0.125 and 0.1875 s after it, and speed 2 spreads them over two
                    // steps.
                    if (rollCount > 1)
                    {
                        for (int i = 1; i < rollCount; i++)
                        {
                            // The note's current source settings are copied into this row's next
                            // spare source before it is scheduled.
                            AudioSource newAsrc = CopyAsrc(patList[p].noteArr[j, x].asrc, rolls[j, rollIndex]);
                            newAsrc.PlayScheduled(nextEventTime16 + stepLength * (i / rollCount) * patList[p].noteArr[j, x].rollSpeed + stepLength * (patList[p].shift[j]) + patList[p].noteArr[j, x].nudge);
                            if (patList[p].noteArr[j, x].length < 24.3) {
                                float length = stepLength * (i / rollCount) * patList[p].noteArr[j, x].rollSpeed + stepLength * patList[p].shift[j] + patList[p].noteArr[j, x].nudge + patList[p].noteArr[j, x].length * (450f / 30) / bpm;
                                // The cut-off is keyed by row and roll column rather than step,
                                // because that column's source plays this hit.
                                CreateEventKillRoll(nextEventTime16 + length - 0.13f, j, rollIndex);
                            }
                            rollIndex = (rollIndex < 7) ? rollIndex + 1 : 0;
                        }
                    }

                    // The pulse uses the note's own start time, shift and nudge included, so the
                    // cell shrinks when it is heard.
                    delay = nextEventTime16 + stepLength * (patList[p].shift[j]) + patList[p].noteArr[j, x].nudge;
                    CreateEventScale(delay, j, x);
                }
            }
            nextEventTime16 += stepLength; //update to next step delay

            // After step 15 the pattern switch runs and the count restarts. With glitch on the
            // next step is drawn from 0 to 15, so the switch only happens when a draw lands on 15.
            if (x > 14)
            {
                StartCoroutine(HandlePatternSwitch());
                x = 0;
            }
            else {
                if (glitch.isOn) {
                    x = Random.Range(0, 16);
                } else {
                    x++;
                }
            }
        }

        // Each due pulse shrinks its cell to scale and starts UndoScale to restore it.
        for (int i = 0; i < eventScale.Count; i++)
        {
            if (time > eventScale[i].time) {
                //for scale
                arr[eventScale[i].i, eventScale[i].j].transform.localScale = scale;
                StartCoroutine(UndoScale(eventScale[i].i, eventScale[i].j));
                eventScale.RemoveAt(i);
            }
        }

        // Only the earliest marker event is taken per frame; they are added in step order, so the
        // head is the oldest. The marker sits at x = 3 + 33.9 × step, so step 4 puts it at 138.6.
        if (moveMarker.Count > 0 && time > moveMarker[0].time) {
            timeMarker.anchoredPosition = new Vector2(3+(33.9f*moveMarker[0].j), -2);
            moveMarker.RemoveAt(0);
        }
    }

    public void CreateEventScale(double time, int i, int j)
    {
        // Each time-event factory stamps the current p, tying the event to the pattern that was
        // playing when it was made.
        BM_TimeEvent ev = new BM_TimeEvent(time, i, j, p);
        eventScale.Add(ev);
    }

    public void CreateEventMoveMarker(double time, int j) {
        BM_TimeEvent ev = new BM_TimeEvent(time, 0, j, p);
        moveMarker.Add(ev);
    }

    /// <summary>
    /// returnVol is the volume FixedUpdate puts back once the source has been stopped.
    /// </summary>
    public void CreateFade(AudioSource asrc, float returnVol) {
        BM_Fade fade = new BM_Fade(asrc, returnVol);
        fadingSources.Add(fade);
    }

    public void CreateEventKillNote(double time, int i, int j)
    {
        BM_TimeEvent ev = new BM_TimeEvent(time, i, j, p);
        eventKillNote.Add(ev);
    }

    public void CreateEventKillRoll(double time, int i, int j)
    {
        BM_TimeEvent ev = new BM_TimeEvent(time, i, j, p);
        eventKillRoll.Add(ev);
    }

    IEnumerator ClickFix(AudioSource src, float vol)
    {
        // Silences src 10 ms later by zeroing its volume before Stop, then sets vol back.
        yield return new WaitForSeconds(0.01f);
        src.volume = 0;
        src.Stop();
        src.volume = vol;
    }

    /// <summary>
    /// Runs at the end of each pattern. Play-once moves to the next slot until the last, where an
    /// export is finished; without an export the last pattern keeps repeating. Loop wraps from the
    /// last slot to 0, and other play modes leave p alone. p changes at once so the next step
    /// already plays the new pattern, and the slider follows 0.4 s later.
    /// </summary>
    IEnumerator HandlePatternSwitch() {
        if (playChoice == 1) { //play once
            if (arrangeSli.value == arrangeSli.maxValue) {
                //if exporting, then stop recording and export to filesystem
                if (isExporting) {
                    isExporting = false;
                    Stop();
                    // 0.8 s passes between stopping playback and calling rec.ListenerStopAndName.
                    yield return new WaitForSeconds(.8f);
                    if (exportNeedsName) {
                        exportNeedsName = false;
                        rec.ListenerStopAndName(exportAs.text);
                    } else {
                        // The default name joins "BeatMachine" with the tempo to no decimals, so
                        // 128 bpm gives "BeatMachine128".
                        rec.ListenerStopAndName("BeatMachine" + tempoSli.value.ToString("F0"));
                    }                  
                    playChoice = prevPlayChoice;
                    overlay.SetActive(false);
                    // Calls DockButton on the record window's WindowController when that
                    // controller is not active or gc's activeWindow is not "Record".
                    if (!rec.GetComponent<WindowController>().active || !gc.activeWindow.Equals("Record")) { //if record window isnt "docked", then dock it for the user
                        rec.GetComponent<WindowController>().DockButton();
                    }
                }
            } else {
                p = (int)arrangeSli.value + 1;
                yield return new WaitForSeconds(.4f);
                arrangeSli.value++;
            }
        } else if (playChoice == 2) { //loop
            if (arrangeSli.value < arrangeSli.maxValue) {
                p = (int)arrangeSli.value + 1;
                yield return new WaitForSeconds(.4f);
                arrangeSli.value++;
            } else {
                p = 0;
                yield return new WaitForSeconds(.4f);
                arrangeSli.value = 0;
            }
        }
    }
    
    /// <summary>
    /// Starting again puts the next step 0.4 s ahead of the audio clock and carries on from the
    /// current x; pausing only clears running, leaving queued events and x as they are.
    /// </summary>
    public void PlayPause()
    {
        if (!running)
        {
            nextEventTime16 = AudioSettings.dspTime + 0.4f; //change number for delay time
            running = true;
        }
        else
        {
            running = false;
        }
    }

    /// <summary>
    /// Unlike pausing, this puts the step back to 0, returns the marker to the start and drops
    /// pending marker and pulse events; note and roll cut-offs stay queued so sounding notes still
    /// end.
    /// </summary>
    public void Stop() {
        running = false;
        moveMarker.Clear();
        eventScale.Clear();
        timeMarker.anchoredPosition = new Vector2(3, -2);
        x = 0;
    }

    /// <summary>
    /// Pulses cell [i, j] after time seconds, then UndoScale restores it.
    /// </summary>
    IEnumerator Scale(int i, int j, float time) {
        yield return new WaitForSeconds(time);
        arr[i, j].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        StartCoroutine(UndoScale(i, j));
    }
    IEnumerator UndoScale(int i, int j) {
        yield return new WaitForSeconds(0.15f);
        arr[i, j].transform.localScale = Vector3.one;
    }
    
    /// <summary>
    /// arg is "True,i,j" or "False,i,j"; the toggle at [i, j] is switched on for "True" and off for
    /// anything else.
    /// </summary>
    public void UR_EditPointerDown(string arg)
    {
        string[] argInfo = arg.Split(',');
        if (argInfo[0].Equals("True"))
            arr[int.Parse(argInfo[1]), int.Parse(argInfo[2])].tog.isOn = true;                 
        else
            arr[int.Parse(argInfo[1]), int.Parse(argInfo[2])].tog.isOn = false;
    }

    /// <summary>
    /// Handles a click on a cell in one of three ways. In load mode it copies the clicked note's
    /// settings into the controls; in create mode it adds or removes the note; otherwise it pushes
    /// the selection change of a cell that holds a note.
    /// </summary>
    public void TogPointerClick(int i, int j)
    {
        if (!loadSoundTog.isOn)
        {
            if (createModeTog.isOn)
            { //if create mode
                CreateOrDeleteNote(i, j);
            }
            else
            {
                if (patList[p].noteArr[i, j].active)
                { //just select if there is a note here
                    // The pair is the toggle state when this runs and its negation, each followed
                    // by the cell, in the form UR_EditPointerDown parses.
                    gc.UndoPush(new UndoRedo.Function(UR_EditPointerDown), arr[i, j].tog.isOn + "," + i + "," + j, (!arr[i, j].tog.isOn) + "," + i + "," + j);             
                }
            }
        }
        else //we want to load the note degree on
        {
            // Load mode is one-shot: it is switched off even when the clicked cell is empty.
            loadSoundTog.isOn = false;

            if (patList[p].noteArr[i, j].active)
            { //only load a note sound if there already is a note
                // Ten comma-separated values in the order UR_LoadSound reads them: dropdown,
                // sample, pan, pitch, level, roll, roll speed, length, tuning, scale.
                string undoArg = beatMachDrop.value + "," + sampSli.value + "," + panSli.value + "," + pitchSli.value + "," + levelSli.value + "," + rollSli.value + "," + rollSpeed + "," + lengthSli.value + "," + tuningDrop.value + "," + scaleDrop.value;

                //load the values onto the knobs
                nudgeSli.value = patList[p].noteArr[i, j].nudge;
                panSli.value = patList[p].noteArr[i, j].asrc.panStereo;
                // Tuning and scale are set before the pitch slider; ScaleDropdown, when it runs
                // for a new scale, resets the pitch slider to 0 and changes its range, so the
                // pitch is only set after the scale.
                tuningDrop.value = patList[p].noteArr[i, j].tuning;
                scaleDrop.value = patList[p].noteArr[i, j].scale;
                levelSli.value = patList[p].noteArr[i, j].vol;
                rollSli.value = patList[p].noteArr[i, j].roll;
                SetRollSpeed(patList[p].noteArr[i, j].rollSpeed);
                lengthSli.value = patList[p].noteArr[i, j].length;

                // SetSample points the dropdown and sample slider at the list and index holding
                // the note's clip.
                SetSample(patList[p].noteArr[i, j]);

                // Notes with tuning, scale and stored slider all zero get the slider recovered
                // from the source pitch as a log base 1.05946, so a pitch of 1.12246 gives 2.0;
                // other notes use their stored slider value.
                if (patList[p].noteArr[i, j].tuning == 0 && patList[p].noteArr[i, j].scale == 0 && (int)patList[p].noteArr[i, j].pitchSli == 0)
                {
                    pitchSli.value = Mathf.Log(patList[p].noteArr[i, j].asrc.pitch) / Mathf.Log(1.05946f);
                }
                else {
                    pitchSli.value = patList[p].noteArr[i, j].pitchSli;
                }
                //change the sampBut
                sampButton.transform.GetChild(0).GetComponent<Image>().sprite = patList[p].noteArr[i, j].sprite;

                sampButton.GetComponent<Image>().color = GetHSV(pitchSli.value, levelSli.value);

                sampButton.transform.GetChild(1).GetComponent<Text>().text = patList[p].noteArr[i, j].asrc.clip.name;
                // The redo string reads the controls after loading; GetPan returns the pan
                // slider's value whatever row it is given.
                string redoArg = beatMachDrop.value + "," + sampSli.value + "," + GetPan(i) + "," + pitchSli.value + "," + levelSli.value + "," + rollSli.value + "," + rollSpeed + "," + lengthSli.value + "," + tuningDrop.value + "," + scaleDrop.value;
                gc.UndoPush(new UndoRedo.Function(UR_LoadSound), undoArg, redoArg); 
                sampSrc.Play();
                Debug.Log(sampSrc.clip.name);
            }
        }

    }

    /// <summary>
    /// Marks a press on a cell; TogFunc reads the flag and FalsePointer clears it 0.5 s later if
    /// TogFunc has not.
    /// </summary>
    public void TogPointerDown()
    {
        pointerWasDown = true;
        StartCoroutine(FalsePointer());
    }

    IEnumerator FalsePointer()
    {
        yield return new WaitForSeconds(0.5f);
        pointerWasDown = false;
    }

    /// <summary>
    /// Restores the ten control values written by TogPointerClick's load path, in the same order.
    /// </summary>
    public void UR_LoadSound(string arg)
    {
        string[] argInfo = arg.Split(',');

        beatMachDrop.value = int.Parse(argInfo[0]);
        sampSli.value = float.Parse(argInfo[1]);
        panSli.value = float.Parse(argInfo[2]);
        pitchSli.value = float.Parse(argInfo[3]);
        levelSli.value = float.Parse(argInfo[4]);
        rollSli.value = float.Parse(argInfo[5]);
        SetRollSpeed(float.Parse(argInfo[6]));
        lengthSli.value = float.Parse(argInfo[7]);
        tuningDrop.value = int.Parse(argInfo[8]);
        scaleDrop.value = int.Parse(argInfo[9]);
    }
    /// <summary>
    /// Switches to type mode and picks the category whose name matches the note sprite's, indices 0
    /// to 11 in the order ByPackOrType lists them, any other name counting as a user sample. It
    /// then sets the sample slider to the last index whose clip is the note's clip; with no match
    /// the slider keeps its value.
    /// </summary>
    public void SetSample(BM_Note note) { //note is the thing youre loading
        byPack.isOn = false;
        string s = note.sprite.name;
        List<Sample> list;
        
        if (s.Equals("Kick")) {
            list = f.kicks;
            beatMachDrop.value = 0;
        }
        else if (s.Equals("Snare")){
            list = f.snares;
            beatMachDrop.value = 1;
        }
        else if (s.Equals("Hat")){
            list = f.hats;
            beatMachDrop.value = 2;
        }
        else if (s.Equals("Tom")){
            list = f.toms;
            beatMachDrop.value = 3;
        }
        else if (s.Equals("Clap")){
            list = f.claps;
            beatMachDrop.value = 4;
        }
        else if (s.Equals("Perc")){
            list = f.percs;
            beatMachDrop.value = 5;
        }
        else if (s.Equals("Synth")){
            list = f.synths;
            beatMachDrop.value = 6;
        }
        else if (s.Equals("Tone")){
            list = f.tones;
            beatMachDrop.value = 7;
        }
        else if (s.Equals("Vocal")){
            list = f.vocals;
            beatMachDrop.value = 8;
        }
        else if (s.Equals("Cymbal")){
            list = f.cymbals;
            beatMachDrop.value = 9;
        }
        else if (s.Equals("Other")){
            list = f.others;
            beatMachDrop.value = 10;
        }
        else {
            list = f.users;
            beatMachDrop.value = 11;
        }
            

        for (int i = 0; i < list.Count; i++) {
            if (list[i].clip == note.asrc.clip) {
                sampSli.value = i;
            }
        }
    }

    /// <summary>
    /// Finds a sample from "clipName$Type": the part after '$' picks the category list and the part
    /// before is matched against clip names, the last match winning. Returns null when no clip has
    /// that name, and the pattern loaders skip such blocks.
    /// </summary>
    public Sample GetSample(string clipInfo) {
        string[] parts = clipInfo.Split('$');
        string type = parts[1];
        Sample s = null;
        List<Sample> list;
        if (type.Equals("Kick")) {           
            list = f.kicks;
        } else if (type.Equals("Snare")) {
            list = f.snares;
        } else if (type.Equals("Hat")) {
            list = f.hats;
        } else if (type.Equals("Tom")) {
            list = f.toms;
        } else if (type.Equals("Clap")) {
            list = f.claps;
        } else if (type.Equals("Perc")) {
            list = f.percs;
        } else if (type.Equals("Synth")) {
            list = f.synths;
        } else if (type.Equals("Tone")) {
            list = f.tones;
        } else if (type.Equals("Vocal")) {
            list = f.vocals;
        } else if (type.Equals("Cymbal")) {
            list = f.cymbals;
        } else if (type.Equals("Other")) {
            list = f.others;
        } else {
            list = f.users;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].clip.name == parts[0])
                s = list[i];
        }
        return s;
    }

    /// <summary>
    /// Runs for a cell toggle and only acts when it turns on. In create mode an unpressed cell is
    /// filled from the controls when empty or cleared when taken, and the toggle is switched off
    /// again, as create mode keeps no selection. Outside create mode an empty cell gets a note when
    /// a sample is chosen, and a press also pushes the whole pattern before and after.
    /// </summary>
    public void TogFunc(bool togOn, int i, int j)
    {
        if (togOn)
        {
            if (createModeTog.isOn) {
                if (!pointerWasDown)
                {
                    if (!patList[p].noteArr[i, j].active && samp.clip != null)//is the slot empty, and is there a selected sample (for pitch)
                    {
                        Color c = GetHSV(pitchSli.value, levelSli.value);
                        
                        arr[i, j].Set(c, samp.sprite);

                        patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, c, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
                    }
                    else
                    { //if the slot is taken
                        patList[p].noteArr[i, j].Delete();
                        arr[i, j].Reset();
                    }
                }
                else
                {
                    pointerWasDown = false;
                } //set off so it stays on if they dont swap create mode

                arr[i, j].tog.isOn = false;
            }
            else
            { //if not create mode
                if (pointerWasDown)
                {
                    if (!patList[p].noteArr[i, j].active && samp.clip != null && pointerWasDown == true)
                    {
                        string undoArg = Pattern2String();
                        CreateNote(i, j);
                        string redoArg = Pattern2String();
                        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
                    }
                }
                else
                {

                    if (!patList[p].noteArr[i, j].active && samp.clip != null)
                    {
                        CreateNote(i, j);
                    }
                }
                // The press flag is used up by this change whichever branch ran.
                pointerWasDown = false; 
            }
        }
    }

    /// <summary>
    /// Writes a note at [i, j] from the current controls: level, pan slider, pitch converted by
    /// GetCorrectPitch, nudge, roll, roll speed, length, tuning, scale and the raw pitch slider for
    /// later retuning, and colours the cell to match.
    /// </summary>
    public void CreateNote(int i, int j) {
        Color c = GetHSV(pitchSli.value, levelSli.value);
        arr[i, j].Set(c, samp.sprite);
        patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, c, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
    }

    /// <summary>
    /// Fills an empty cell or clears a taken one and pushes the whole pattern before and after for
    /// String2Pattern. An empty cell with no sample chosen takes the clearing branch.
    /// </summary>
    public void CreateOrDeleteNote(int i, int j) { 
        string undoArg, redoArg;
        if (!patList[p].noteArr[i, j].active && samp.clip != null)//is the slot empty, and is there a selected sample (for pitch)
        {
            undoArg = Pattern2String();
            Color c = GetHSV(pitchSli.value, levelSli.value);
            
            arr[i, j].Set(c, samp.sprite); 

            patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, c, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
        }
        else
        { //if the slot is taken
            undoArg = Pattern2String();
            patList[p].noteArr[i, j].Delete();
            arr[i, j].Reset();
        }
        redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
       
    }

    /// <summary>
    /// arg is "create,i,j", or any other first word for a delete. Outside create mode a create only
    /// switches the toggle on and a delete also switches it off; in create mode the note is built
    /// directly from the current controls.
    /// </summary>
    public void UR_CreateOrDeleteNote(string arg) //format: operation, i, j
    {
        string[] argInfo = arg.Split(',');
        int i = int.Parse(argInfo[1]);
        int j = int.Parse(argInfo[2]);
        if (argInfo[0].Equals("create"))
        {
            if (!createModeTog.isOn)
            {
                arr[i, j].tog.isOn = true;
            }
            else
            {
                Color c = GetHSV(pitchSli.value, levelSli.value);
                arr[i, j].Set(c, samp.sprite);

                patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, c, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
            }
        }
        else
        { //if the slot is taken
            patList[p].noteArr[i, j].Delete();
            arr[i, j].Reset();
            if (!createModeTog.isOn)
            {
                arr[i, j].tog.isOn = false;
            }
        }
    }


    /// <summary>
    /// Cycles playChoice 0, 1, 2, 0 and labels the button Off, Playing or Looping.
    /// </summary>
    public void PlayOn()
    { 
        playChoice = (playChoice < 2) ? playChoice = playChoice + 1 : 0;
        if (playChoice == 2)
        {
            playOnBut.GetComponentInChildren<Text>().text = "Looping";
        }
        else if (playChoice == 1) {
            playOnBut.GetComponentInChildren<Text>().text = "Playing";
        }
        else {
            playOnBut.GetComponentInChildren<Text>().text = "Off";
        }
    }
    
    /// <summary>
    /// Outside create mode the pattern is saved before this change is applied, so patternSave holds
    /// the state just before the latest slider step. The level goes to the preview source and to
    /// every selected cell holding a note, whose colour keeps its pitch hue and takes the level as
    /// alpha.
    /// </summary>
    public void SliderLevel(float input)
    {
        if (!createModeTog.isOn) {
            patternSave = Pattern2String();
        }
        sampButton.GetComponent<Image>().color = GetHSV(sampSrc.pitch, input, true);
        sampSrc.volume = input;
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn && patList[p].noteArr[tog.i, tog.j].active) {
                Color c = GetHSV(patList[p].noteArr[tog.i, tog.j].asrc.pitch, input, true);
                tog.GetComponent<Image>().color = c;
                patList[p].noteArr[tog.i, tog.j].Level(input, c);
            }
        }
    }

    /// <summary>
    /// Runs on release. Outside create mode both strings are "pattern^level" so UR_SliderLevel
    /// restores notes and slider; in create mode only the level numbers are passed, since no notes
    /// changed.
    /// </summary>
    public void PU_SliderLevel()
    {
        if (!createModeTog.isOn) {
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(UR_SliderLevel), patternSave + "^" + beforeLevel, redoArg + "^" + levelSli.value);
            beforeLevel = levelSli.value;
        }
        else {
            gc.UndoPush(new UndoRedo.Function(UR_SliderLevel), beforeLevel + "", levelSli.value + "");
            beforeLevel = levelSli.value;
        }
    }

    /// <summary>
    /// A '^' means the notes come back too. The slider is set first and String2Pattern runs after
    /// it, so whatever the slider change did to selected notes is replaced by the stored pattern.
    /// </summary>
    public void UR_SliderLevel(string arg)
    {
        string[] argInfo = arg.Split('^');
        if (argInfo.Length > 1) {
            levelSli.value = float.Parse(argInfo[1]);
            beforeLevel = levelSli.value;
            String2Pattern(argInfo[0]);
        } else {       
            levelSli.value = float.Parse(arg);
            beforeLevel = levelSli.value;
        }
        
    }

    /// <summary>
    /// Turns the slider step into a pitch ratio by the tuning dropdown's text: equal tuning maps
    /// the step through the scale and raises 1.05946 to it, just tuning maps it and calls
    /// GetJustPitch, and any other tuning raises 1.05946 to the raw, possibly fractional step. With
    /// Major, step 3 maps to 5 and gives about 1.335.
    /// </summary>
    public void SliderPitch(float num)
    {
        if (!createModeTog.isOn)
        {
            patternSave = Pattern2String();
        }
        float pitchSliVal = num;
        float pitchVal = CheckScales(num);
        if (tuningDrop.options[tuningDrop.value].text.Equals("Equal Tuning (default)"))
        {
            num = Mathf.Pow(1.05946f, pitchVal);
            pitchHandleText.text = pitchVal + "";
        }
        else if (tuningDrop.options[tuningDrop.value].text.Equals("Just Tuning"))
        { 
            num = GetJustPitch(pitchVal);
            pitchHandleText.text = pitchVal + "";
        } else
        {
            pitchHandleText.text = num.ToString("F1");
            num = Mathf.Pow(1.05946f, num);
            
        }

        // The sample button keeps its alpha, which holds the level, and only its hue follows the
        // pitch.
        sampButton.GetComponent<Image>().color = GetHSV(num, sampButton.GetComponent<Image>().color.a, true);
        sampSrc.pitch = num;

        // Each selected cell gets the ratio and a recoloured image keeping its alpha, and the raw
        // slider value is stored so TuningDropdown and note loading can recompute the pitch later.
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn) {
                Color c = GetHSV(num, patList[p].noteArr[tog.i, tog.j].color.a, true);
                tog.GetComponent<Image>().color = c;
                patList[p].noteArr[tog.i, tog.j].Pitch(num, c);
                patList[p].noteArr[tog.i, tog.j].pitchSli = pitchSliVal;
            }//keep alpha value, just change pitch
        }
    }

    /// <summary>
    /// Stores tuning index x on every selected note and recomputes its source pitch from the note's
    /// own scale and raw slider: just tuning through GetJustPitch, precise tuning as 1.05946 to the
    /// raw value, anything else through the scale table. Index 2 is treated as precise: the scale
    /// goes back to index 0 and the slider allows fractions with a smaller label.
    /// </summary>
    public void TuningDropdown(int x)
    {
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn)
            {
                //just store it for one note to keep it organized 
                patList[p].noteArr[tog.i, tog.j].tuning = x;
                if (tuningDrop.options[x].text.Equals("Just Tuning"))
                {
                    float valNote = CheckScalesPerNote(patList[p].noteArr[tog.i, tog.j].scale, patList[p].noteArr[tog.i, tog.j].pitchSli);
                    patList[p].noteArr[tog.i, tog.j].asrc.pitch = GetJustPitch(valNote);
                }
                else if (tuningDrop.options[x].text.Equals("Precise Tuning"))
                {
                    
                    patList[p].noteArr[tog.i, tog.j].asrc.pitch = Mathf.Pow(1.05946f, patList[p].noteArr[tog.i, tog.j].pitchSli);
                }
                else
                {
                    float valNote = CheckScalesPerNote(patList[p].noteArr[tog.i, tog.j].scale, patList[p].noteArr[tog.i, tog.j].pitchSli);
                    patList[p].noteArr[tog.i, tog.j].asrc.pitch = Mathf.Pow(1.05946f, valNote);
                }
            }
        }
        if (x == 2) //precise
        {
            scaleDrop.value = 0;
            pitchSli.wholeNumbers = false;
            pitchHandleText.fontSize = 8;
        }
        else {
            pitchSli.wholeNumbers = true;
            pitchHandleText.fontSize = 12;
        }
    }

    /// <summary>
    /// Starts the delayed push of the tuning and scale change.
    /// </summary>
    public void PU_TuningDropDown()
    {
        StartCoroutine(PU_Tuning());
    }

    IEnumerator PU_Tuning()
    {
        // Pushes "tuning,scale" before and after 0.5 s after the release, then keeps the after
        // values as the new before values.
        yield return new WaitForSeconds(0.5f);
        gc.UndoPush(new UndoRedo.Function(UR_TuningDropDown), beforeTuning + "," + beforeScale, tuningDrop.value + "," + scaleDrop.value);
        beforeTuning = tuningDrop.value;
        beforeScale = scaleDrop.value;
    }

    /// <summary>
    /// Restores both dropdowns from "tuning,scale" and keeps them as the new before values.
    /// </summary>
    public void UR_TuningDropDown(string arg)
    {
        string[] argInfo = arg.Split(',');
        tuningDrop.value = int.Parse(argInfo[0]);
        scaleDrop.value = int.Parse(argInfo[1]);
        beforeTuning = tuningDrop.value;
        beforeScale = scaleDrop.value;
    }

    /// <summary>
    /// Maps a slider step to an offset for the scale at index scaleVal; the None scale returns the
    /// input untouched, fractions included, and every other scale truncates it first. A step
    /// outside a table, or an unmatched scale name, comes back as the truncated step.
    /// </summary>
    public float CheckScalesPerNote(int scaleVal, float pitchSliVal)
    {
        if (scaleDrop.options[scaleVal].text.Equals("None (scale)")) { //just because of the pitchslider thing, whichever shouldve been saved, should keep it consistent with this
            return pitchSliVal;
        }

        int val = (int)pitchSliVal;
        // The tables cover ±14 steps for Major, Minor and Harmonic Minor, ±10 for the pentatonics
        // and ±12 for Minor Blues and Whole Tone, each end mapping to ±24.
        if (scaleDrop.options[scaleVal].text.Equals("Major")) //perfected major scale
        {
            // Major: steps 1 to 7 give 2, 4, 5, 7, 9, 11, 12 and steps 8 to 14 repeat that 12
            // higher; steps −1 to −7 give −1, −3, −5, −7, −8, −10, −12.
            if (val == -14)
                val = -24;
            else if (val == -13)
                val = -22;
            else if (val == -12)
                val = -20;
            else if (val == -11)
                val = -19;
            else if (val == -10)
                val = -17;
            else if (val == -9)
                val = -15;
            else if (val == -8)
                val = -13;
            else if (val == -7)
                val = -12;
            else if (val == -6)
                val = -10;
            else if (val == -5)
                val = -8;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -5;
            else if (val == -2)
                val = -3;
            else if (val == -1)
                val = -1;
            else if (val == 0)
                val = 0;
            else if (val == 14)
                val = 24;
            else if (val == 13)
                val = 23;
            else if (val == 12)
                val = 21;
            else if (val == 11)
                val = 19;
            else if (val == 10)
                val = 17;
            else if (val == 9)
                val = 16;
            else if (val == 8)
                val = 14;
            else if (val == 7)
                val = 12;
            else if (val == 6)
                val = 11;
            else if (val == 5)
                val = 9;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 5;
            else if (val == 2)
                val = 4;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleVal].text.Equals("Minor")) //perfected minor scale
        {
            // Minor: steps 1 to 7 give 2, 3, 5, 7, 8, 10, 12; steps −1 to −7 give −2, −4, −5, −7,
            // −9, −10, −12.
            if (val == -14)
                val = -24;
            else if (val == -13)
                val = -22;
            else if (val == -12)
                val = -21;
            else if (val == -11)
                val = -19;
            else if (val == -10)
                val = -17;
            else if (val == -9)
                val = -16;
            else if (val == -8)
                val = -14;
            else if (val == -7)
                val = -12;
            else if (val == -6)
                val = -10;
            else if (val == -5)
                val = -9;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -5;
            else if (val == -2)
                val = -4;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 14)
                val = 24;
            else if (val == 13)
                val = 22;
            else if (val == 12)
                val = 20;
            else if (val == 11)
                val = 19;
            else if (val == 10)
                val = 17;
            else if (val == 9)
                val = 15;
            else if (val == 8)
                val = 14;
            else if (val == 7)
                val = 12;
            else if (val == 6)
                val = 10;
            else if (val == 5)
                val = 8;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 5;
            else if (val == 2)
                val = 3;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleVal].text.Equals("Harmonic Minor")) //perfected harmonic minor scale
        { //(not necessarily harmonic minor scale)
            // Harmonic Minor: steps 1 to 7 give 2, 3, 5, 7, 8, 11, 12; steps −1 to −7 give −1, −4,
            // −5, −7, −9, −10, −12.
            if (val == -14)
                val = -24;
            else if (val == -13)
                val = -22;
            else if (val == -12)
                val = -21;
            else if (val == -11)
                val = -19;
            else if (val == -10)
                val = -17;
            else if (val == -9)
                val = -16;
            else if (val == -8)
                val = -13;
            else if (val == -7)
                val = -12;
            else if (val == -6)
                val = -10;
            else if (val == -5)
                val = -9;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -5;
            else if (val == -2)
                val = -4;
            else if (val == -1)
                val = -1;
            else if (val == 0)
                val = 0;
            else if (val == 14)
                val = 24;
            else if (val == 13)
                val = 23;
            else if (val == 12)
                val = 20;
            else if (val == 11)
                val = 19;
            else if (val == 10)
                val = 17;
            else if (val == 9)
                val = 15;
            else if (val == 8)
                val = 14;
            else if (val == 7)
                val = 12;
            else if (val == 6)
                val = 11;
            else if (val == 5)
                val = 8;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 5;
            else if (val == 2)
                val = 3;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleVal].text.Equals("Pentatonic Major")) //perfected Pentatonic Major scale
        {
            // Pentatonic Major: steps 1 to 5 give 2, 4, 7, 9, 12; steps −1 to −5 give −3, −5, −8,
            // −10, −12.
            if (val == -10)
                val = -24;
            else if (val == -9)
                val = -22;
            else if (val == -8)
                val = -20;
            else if (val == -7)
                val = -17;
            else if (val == -6)
                val = -15;
            else if (val == -5)
                val = -12;
            else if (val == -4)
                val = -10;
            else if (val == -3)
                val = -8;
            else if (val == -2)
                val = -5;
            else if (val == -1)
                val = -3;
            else if (val == 0)
                val = 0;
            else if (val == 10)
                val = 24;
            else if (val == 9)
                val = 21;
            else if (val == 8)
                val = 19;
            else if (val == 7)
                val = 16;
            else if (val == 6)
                val = 14;
            else if (val == 5)
                val = 12;
            else if (val == 4)
                val = 9;
            else if (val == 3)
                val = 7;
            else if (val == 2)
                val = 4;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleVal].text.Equals("Pentatonic Minor")) //perfected Pentatonic Minor scale
        {
            // Pentatonic Minor: steps 1 to 5 give 3, 5, 7, 10, 12; steps −1 to −5 give −2, −5, −7,
            // −9, −12.
            if (val == -10)
                val = -24;
            else if (val == -9)
                val = -21;
            else if (val == -8)
                val = -19;
            else if (val == -7)
                val = -17;
            else if (val == -6)
                val = -14;
            else if (val == -5)
                val = -12;
            else if (val == -4)
                val = -9;
            else if (val == -3)
                val = -7;
            else if (val == -2)
                val = -5;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 10)
                val = 24;
            else if (val == 9)
                val = 22;
            else if (val == 8)
                val = 19;
            else if (val == 7)
                val = 17;
            else if (val == 6)
                val = 15;
            else if (val == 5)
                val = 12;
            else if (val == 4)
                val = 10;
            else if (val == 3)
                val = 7;
            else if (val == 2)
                val = 5;
            else if (val == 1)
                val = 3;
        }
        else if (scaleDrop.options[scaleVal].text.Equals("Minor Blues")) //perfected Minor Blues scale 
        {
            // Minor Blues: steps 1 to 6 give 3, 5, 6, 7, 10, 12; steps −1 to −6 give −2, −5, −6,
            // −7, −9, −12.
            if (val == -12)
                val = -24;
            else if (val == -11)
                val = -21;
            else if (val == -10)
                val = -19;
            else if (val == -9)
                val = -18;
            else if (val == -8)
                val = -17;
            else if (val == -7)
                val = -14;
            else if (val == -6)
                val = -12;
            else if (val == -5)
                val = -9;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -6;
            else if (val == -2)
                val = -5;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 12)
                val = 24;
            else if (val == 11)
                val = 22;
            else if (val == 10)
                val = 19;
            else if (val == 9)
                val = 18;
            else if (val == 8)
                val = 17;
            else if (val == 7)
                val = 15;
            else if (val == 6)
                val = 12;
            else if (val == 5)
                val = 10;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 6;
            else if (val == 2)
                val = 5;
            else if (val == 1)
                val = 3;
        }
        else if (scaleDrop.options[scaleVal].text.Equals("Whole Tone")) //perfected whole tone scale 
        {
            // Whole Tone doubles the step, so step 5 gives 10 and step −12 gives −24.
            if (val == -12)
                val = -24;
            else if (val == -11)
                val = -22;
            else if (val == -10)
                val = -20;
            else if (val == -9)
                val = -18;
            else if (val == -8)
                val = -16;
            else if (val == -7)
                val = -14;
            else if (val == -6)
                val = -12;
            else if (val == -5)
                val = -10;
            else if (val == -4)
                val = -8;
            else if (val == -3)
                val = -6;
            else if (val == -2)
                val = -4;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 12)
                val = 24;
            else if (val == 11)
                val = 22;
            else if (val == 10)
                val = 20;
            else if (val == 9)
                val = 18;
            else if (val == 8)
                val = 16;
            else if (val == 7)
                val = 14;
            else if (val == 6)
                val = 12;
            else if (val == 5)
                val = 10;
            else if (val == 4)
                val = 8;
            else if (val == 3)
                val = 6;
            else if (val == 2)
                val = 4;
            else if (val == 1)
                val = 2;
        }

        // The integer result is returned as a float.
        return val;
    }

    /// <summary>
    /// Holds the same tables as CheckScalesPerNote but keys them by the scale dropdown's current
    /// value; the two must stay identical, or a note retuned later would land on another pitch than
    /// the one it was made with.
    /// </summary>
    public float CheckScales(float pitchSliVal) //this has to not effect the vfx pitch sliders
    {
        if (scaleDrop.options[scaleDrop.value].text.Equals("None (scale)"))
        { //just because of the pitchslider thing, whichever shouldve been saved, should keep it consistent with this
            return pitchSliVal;
        }

        int val = (int)pitchSliVal;
        if (scaleDrop.options[scaleDrop.value].text.Equals("Major")) //perfected major scale
        {
            // Same Major mapping as the per-note tables: step 5 gives 9 and step −5 gives −8.
            if (val == -14)
                val = -24;
            else if (val == -13)
                val = -22;
            else if (val == -12)
                val = -20;
            else if (val == -11)
                val = -19;
            else if (val == -10)
                val = -17;
            else if (val == -9)
                val = -15;
            else if (val == -8)
                val = -13;
            else if (val == -7)
                val = -12;
            else if (val == -6)
                val = -10;
            else if (val == -5)
                val = -8;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -5;
            else if (val == -2)
                val = -3;
            else if (val == -1)
                val = -1;
            else if (val == 0)
                val = 0;
            else if (val == 14)
                val = 24;
            else if (val == 13)
                val = 23;
            else if (val == 12)
                val = 21;
            else if (val == 11)
                val = 19;
            else if (val == 10)
                val = 17;
            else if (val == 9)
                val = 16;
            else if (val == 8)
                val = 14;
            else if (val == 7)
                val = 12;
            else if (val == 6)
                val = 11;
            else if (val == 5)
                val = 9;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 5;
            else if (val == 2)
                val = 4;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleDrop.value].text.Equals("Minor")) //perfected minor scale
        {
            // Minor: step 6 gives 10 and step −6 gives −10.
            if (val == -14)
                val = -24;
            else if (val == -13)
                val = -22;
            else if (val == -12)
                val = -21;
            else if (val == -11)
                val = -19;
            else if (val == -10)
                val = -17;
            else if (val == -9)
                val = -16;
            else if (val == -8)
                val = -14;
            else if (val == -7)
                val = -12;
            else if (val == -6)
                val = -10;
            else if (val == -5)
                val = -9;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -5;
            else if (val == -2)
                val = -4;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 14)
                val = 24;
            else if (val == 13)
                val = 22;
            else if (val == 12)
                val = 20;
            else if (val == 11)
                val = 19;
            else if (val == 10)
                val = 17;
            else if (val == 9)
                val = 15;
            else if (val == 8)
                val = 14;
            else if (val == 7)
                val = 12;
            else if (val == 6)
                val = 10;
            else if (val == 5)
                val = 8;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 5;
            else if (val == 2)
                val = 3;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleDrop.value].text.Equals("Harmonic Minor")) //perfected harmonic minor scale
        { //(not necessarily harmonic minor scale)
            // Harmonic Minor: step 6 gives 11 where Minor gives 10.
            if (val == -14)
                val = -24;
            else if (val == -13)
                val = -22;
            else if (val == -12)
                val = -21;
            else if (val == -11)
                val = -19;
            else if (val == -10)
                val = -17;
            else if (val == -9)
                val = -16;
            else if (val == -8)
                val = -13;
            else if (val == -7)
                val = -12;
            else if (val == -6)
                val = -10;
            else if (val == -5)
                val = -9;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -5;
            else if (val == -2)
                val = -4;
            else if (val == -1)
                val = -1;
            else if (val == 0)
                val = 0;
            else if (val == 14)
                val = 24;
            else if (val == 13)
                val = 23;
            else if (val == 12)
                val = 20;
            else if (val == 11)
                val = 19;
            else if (val == 10)
                val = 17;
            else if (val == 9)
                val = 15;
            else if (val == 8)
                val = 14;
            else if (val == 7)
                val = 12;
            else if (val == 6)
                val = 11;
            else if (val == 5)
                val = 8;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 5;
            else if (val == 2)
                val = 3;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleDrop.value].text.Equals("Pentatonic Major")) //perfected Pentatonic Major scale
        {
            // Pentatonic Major: step 3 gives 7 and step −3 gives −8.
            if (val == -10)
                val = -24;
            else if (val == -9)
                val = -22;
            else if (val == -8)
                val = -20;
            else if (val == -7)
                val = -17;
            else if (val == -6)
                val = -15;
            else if (val == -5)
                val = -12;
            else if (val == -4)
                val = -10;
            else if (val == -3)
                val = -8;
            else if (val == -2)
                val = -5;
            else if (val == -1)
                val = -3;
            else if (val == 0)
                val = 0;
            else if (val == 10)
                val = 24;
            else if (val == 9)
                val = 21;
            else if (val == 8)
                val = 19;
            else if (val == 7)
                val = 16;
            else if (val == 6)
                val = 14;
            else if (val == 5)
                val = 12;
            else if (val == 4)
                val = 9;
            else if (val == 3)
                val = 7;
            else if (val == 2)
                val = 4;
            else if (val == 1)
                val = 2;
        }
        else if (scaleDrop.options[scaleDrop.value].text.Equals("Pentatonic Minor")) //perfected Pentatonic Minor scale
        {
            // Pentatonic Minor: step 4 gives 10 and step −4 gives −9.
            if (val == -10)
                val = -24;
            else if (val == -9)
                val = -21;
            else if (val == -8)
                val = -19;
            else if (val == -7)
                val = -17;
            else if (val == -6)
                val = -14;
            else if (val == -5)
                val = -12;
            else if (val == -4)
                val = -9;
            else if (val == -3)
                val = -7;
            else if (val == -2)
                val = -5;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 10)
                val = 24;
            else if (val == 9)
                val = 22;
            else if (val == 8)
                val = 19;
            else if (val == 7)
                val = 17;
            else if (val == 6)
                val = 15;
            else if (val == 5)
                val = 12;
            else if (val == 4)
                val = 10;
            else if (val == 3)
                val = 7;
            else if (val == 2)
                val = 5;
            else if (val == 1)
                val = 3;
        }
        else if (scaleDrop.options[scaleDrop.value].text.Equals("Minor Blues")) //perfected Minor Blues scale 
        {
            // Minor Blues: steps 3 and 4 give the neighbouring 6 and 7.
            if (val == -12)
                val = -24;
            else if (val == -11)
                val = -21;
            else if (val == -10)
                val = -19;
            else if (val == -9)
                val = -18;
            else if (val == -8)
                val = -17;
            else if (val == -7)
                val = -14;
            else if (val == -6)
                val = -12;
            else if (val == -5)
                val = -9;
            else if (val == -4)
                val = -7;
            else if (val == -3)
                val = -6;
            else if (val == -2)
                val = -5;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 12)
                val = 24;
            else if (val == 11)
                val = 22;
            else if (val == 10)
                val = 19;
            else if (val == 9)
                val = 18;
            else if (val == 8)
                val = 17;
            else if (val == 7)
                val = 15;
            else if (val == 6)
                val = 12;
            else if (val == 5)
                val = 10;
            else if (val == 4)
                val = 7;
            else if (val == 3)
                val = 6;
            else if (val == 2)
                val = 5;
            else if (val == 1)
                val = 3;
        }
        else if (scaleDrop.options[scaleDrop.value].text.Equals("Whole Tone")) //perfected whole tone scale 
        {
            // Whole Tone: twice the step throughout.
            if (val == -12)
                val = -24;
            else if (val == -11)
                val = -22;
            else if (val == -10)
                val = -20;
            else if (val == -9)
                val = -18;
            else if (val == -8)
                val = -16;
            else if (val == -7)
                val = -14;
            else if (val == -6)
                val = -12;
            else if (val == -5)
                val = -10;
            else if (val == -4)
                val = -8;
            else if (val == -3)
                val = -6;
            else if (val == -2)
                val = -4;
            else if (val == -1)
                val = -2;
            else if (val == 0)
                val = 0;
            else if (val == 12)
                val = 24;
            else if (val == 11)
                val = 22;
            else if (val == 10)
                val = 20;
            else if (val == 9)
                val = 18;
            else if (val == 8)
                val = 16;
            else if (val == 7)
                val = 14;
            else if (val == 6)
                val = 12;
            else if (val == 5)
                val = 10;
            else if (val == 4)
                val = 8;
            else if (val == 3)
                val = 6;
            else if (val == 2)
                val = 4;
            else if (val == 1)
                val = 2;
        }

        return val;
    }

    /// <summary>
    /// Stores scale index x on the selected notes, then fits the pitch slider's range to that
    /// scale's table and puts it at 0: ±24 for None, ±14 for the seven-step scales, ±10 for the
    /// pentatonics and ±12 for Minor Blues and Whole Tone. Any scale other than None switches
    /// precise tuning back to index 0, since GetCorrectPitch ignores the tables under precise
    /// tuning.
    /// </summary>
    public void ScaleDropdown(int x)
    {
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn)
            {
                patList[p].noteArr[tog.i, tog.j].scale = x;
            }
        }
        if (scaleDrop.options[x].text.Equals("None (scale)"))
        {
            pitchSli.minValue = -24;
            pitchSli.maxValue = 24;
            pitchSli.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Major"))
        {
            pitchSli.minValue = -14;
            pitchSli.maxValue = 14;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Minor"))
        {
            pitchSli.minValue = -14;
            pitchSli.maxValue = 14;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Harmonic Minor"))
        {
            pitchSli.minValue = -14;
            pitchSli.maxValue = 14;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Pentatonic Major"))
        {
            pitchSli.minValue = -10;
            pitchSli.maxValue = 10;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Pentatonic Minor"))
        {
            pitchSli.minValue = -10;
            pitchSli.maxValue = 10;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Minor Blues"))
        {
            pitchSli.minValue = -12;
            pitchSli.maxValue = 12;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
        else if (scaleDrop.options[x].text.Equals("Whole Tone"))
        {
            pitchSli.minValue = -12;
            pitchSli.maxValue = 12;
            pitchSli.value = 0;
            if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
                tuningDrop.value = 0;
        }
    }

    /// <summary>
    /// Gives a just ratio for offset val from −24 to 24. It picks an octave factor and folds val
    /// into 0 to 11: above 11 it uses 2 and subtracts 12, 0 to 11 uses 1, −12 to −1 uses 0.5 and
    /// adds 12, lower uses 0.25 and adds 24; then it multiplies by the note's ratio. Val 7 gives
    /// 1.5, 19 gives 3.0, −5 folds to 7 and gives 0.75, and 24 folds to 12 and gives 4.
    /// </summary>
    public float GetJustPitch(float val) //(main scale) perfected just
    {

        float oct;
        if (val > 11)
        {
            oct = 2; 
            val -= 12; //from the center octave
        }
        else if (val > -1)
            oct = 1;
        else if (val > -13)
        {
            oct = 1 / 2f;
            val += 12;
        }
        else
        {
            oct = 1 / 4f;
            val += 24;
        }

        // A fractional val matches no case and returns the bare octave factor.
        if (val == 0)
        { //C
        }
        else if (val == 1)
        { //D- (minor 2nd)
            oct *= 1.0417f;
        }
        else if (val == 2)
        { //D (major 2nd)
            oct *= 9 / 8f;
        }
        else if (val == 3)
        { //E- (minor 3rd)
            oct *= 6 / 5f;
        }
        else if (val == 4)
        { //E
            oct *= 5 / 4f;
        }
        else if (val == 5)
        { //F
            oct *= 1.3333f;
        }
        else if (val == 6)
        { //F+ (tritone) or G-
            oct *= 1.4063f;
        }
        else if (val == 7)
        { //G
            oct *= 3 / 2f;
        }
        else if (val == 8)
        { //A-
            oct *= 8 / 5f;
        }
        else if (val == 9)
        { //A
            oct *= 1.6667f;
        }
        else if (val == 10)
        { //B-
            oct *= 9 / 5f;
        }
        else if (val == 11)
        { //B
            oct *= 15 / 8f;
        }
        else if (val == 12)
        { //C
            oct *= 2;
        }

        return oct;
    }

    /// <summary>
    /// Previews the sample on release, only in create mode.
    /// </summary>
    public void PU_SampPlay()
    { 
        if (createModeTog.isOn) {
            sampSrc.Play();
        }
    }

    /// <summary>
    /// Same two forms as PU_SliderLevel: "pattern^pitch" outside create mode, plain numbers in it.
    /// </summary>
    public void PU_SliderPitch()
    {
        if (!createModeTog.isOn) {
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(UR_SliderPitch), patternSave + "^" + beforePitch, redoArg + "^" + pitchSli.value);
            beforePitch = pitchSli.value;
        } else {
            gc.UndoPush(new UndoRedo.Function(UR_SliderPitch), beforePitch + "", pitchSli.value + "");
            beforePitch = pitchSli.value;
        }
    }

    /// <summary>
    /// Restores the pitch slider and, for the '^' form, the stored pattern after it, so the
    /// pattern's notes win over what the slider change did.
    /// </summary>
    public void UR_SliderPitch(string arg)
    {
        string[] argInfo = arg.Split('^');
        if (argInfo.Length > 1) {
            pitchSli.value = float.Parse(argInfo[1]);
            beforePitch = pitchSli.value;
            String2Pattern(argInfo[0]);
        } else {
            pitchSli.value = float.Parse(arg);
            beforePitch = pitchSli.value;
        }
    }

    /// <summary>
    /// Saves the pattern outside create mode, then sets the roll count on every selected cell;
    /// Update plays count − 1 extra hits when it is above 1.
    /// </summary>
    public void SliderRoll(float num) 
    {
        if (!createModeTog.isOn) {
            patternSave = Pattern2String();
        }
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn) {
                patList[p].noteArr[tog.i, tog.j].roll = num; //add to note
            }
        }
    }
    /// <summary>
    /// Pushes "pattern^roll" outside create mode or the plain roll values in it, as for level.
    /// </summary>
    public void PU_SliderRoll() {
        if (!createModeTog.isOn) {
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(UR_SliderRoll), patternSave + "^" + beforeRoll, redoArg + "^" + rollSli.value);
            beforeRoll = rollSli.value;
        } else {
            gc.UndoPush(new UndoRedo.Function(UR_SliderRoll), beforeRoll + "", rollSli.value + "");
            beforeRoll = rollSli.value;
        }
    }

    /// <summary>
    /// Restores the roll slider, then the pattern for the '^' form.
    /// </summary>
    public void UR_SliderRoll(string arg)
    {
        string[] argInfo = arg.Split('^');
        if (argInfo.Length > 1) {
            rollSli.value = float.Parse(argInfo[1]);
            beforeRoll = rollSli.value;
            String2Pattern(argInfo[0]);
        } else {
            rollSli.value = float.Parse(arg);
            beforeRoll = rollSli.value;
        }
    }

    /// <summary>
    /// Sets the length on every selected cell; Update cuts a note at length × 15 / bpm seconds
    /// unless it is 24.3 or more.
    /// </summary>
    public void SliderLength(float num) 
    {
        if (!createModeTog.isOn) {
            patternSave = Pattern2String();
        }
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn) {
                patList[p].noteArr[tog.i, tog.j].length = num; //add to note
            }
        }
    }

    /// <summary>
    /// Pushes "pattern^length" outside create mode or the plain values in it.
    /// </summary>
    public void PU_SliderLength()
    {
        if (!createModeTog.isOn)
        {
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(UR_SliderLength), patternSave + "^" + beforeLength, redoArg + "^" + lengthSli.value);
            beforeLength = lengthSli.value;
        }
        else
        {
            gc.UndoPush(new UndoRedo.Function(UR_SliderLength), beforeLength + "", lengthSli.value + "");
            beforeLength = lengthSli.value;
        }
    }

    /// <summary>
    /// Restores the length slider, then the pattern for the '^' form.
    /// </summary>
    public void UR_SliderLength(string arg)
    {
        string[] argInfo = arg.Split('^');
        if (argInfo.Length > 1)
        {
            lengthSli.value = float.Parse(argInfo[1]);
            beforeLength = lengthSli.value;
            String2Pattern(argInfo[0]);
        }
        else
        {
            lengthSli.value = float.Parse(arg);
            beforeLength = lengthSli.value;
        }
    }
    /// <summary>
    /// Converts a pitch slider value to a playback ratio under the current tuning and scale: just
    /// and equal tuning truncate it and map it through CheckScales, precise tuning uses it whole.
    /// With equal tuning, no scale and value −12 the ratio is about 0.5.
    /// </summary>
    public float GetCorrectPitch(float pitch) {
        
        if (tuningDrop.options[tuningDrop.value].text.Equals("Just Tuning"))
        {
            float pitchVal = CheckScales((int)pitch);
            pitch = GetJustPitch(pitchVal);
        }
        else if (tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning"))
        {
            pitch = Mathf.Pow(1.05946f, pitch);
        }
        else
        {
            float pitchVal = CheckScales((int)pitch);
            pitch = Mathf.Pow(1.05946f, pitchVal);
        }
        return pitch;
    }

    /// <summary>
    /// Colors a note by pitch and volume. The hue is the pitch ratio divided by 4, so ratio 1 gives
    /// hue 0.25, and alpha is the level. Pass noConvert when pitch is already a ratio.
    /// </summary>
    public Color GetHSV(float pitch, float l, bool noConvert = false) {
        if (!noConvert)
        {
            // A slider value depends on the current tuning and scale dropdowns; stored notes pass
            // noConvert and use their own ratio instead.
            pitch = GetCorrectPitch(pitch);
        }
        // Saturation 0.18 and value 1 give pale tints; a ratio of 2 gives hue 0.5.
        Color c = Color.HSVToRGB(pitch/4, 0.18f, 1);
        c.a = l;
        return c;
    }
    
    /// <summary>
    /// Nudge is in seconds and is added to every start and cut-off time Update computes for the
    /// note.
    /// </summary>
    public void SliderNudge(float input)
    {
        if (!createModeTog.isOn) {
            patternSave = Pattern2String();
        }
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn) {
                patList[p].noteArr[tog.i, tog.j].nudge = input;
            }
        }
    }


    /// <summary>
    /// Pushes "pattern^nudge" outside create mode or the plain values in it.
    /// </summary>
    public void PU_SliderNudge()
    {
        if (!createModeTog.isOn) {
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(UR_SliderNudge), patternSave + "^" + beforeNudge, redoArg + "^" + nudgeSli.value);
            beforeNudge = nudgeSli.value;
        } else {
            gc.UndoPush(new UndoRedo.Function(UR_SliderNudge), beforeNudge + "", nudgeSli.value + "");
            beforeNudge = nudgeSli.value;
        }
    }

    /// <summary>
    /// Restores the nudge slider, then the pattern for the '^' form.
    /// </summary>
    public void UR_SliderNudge(string arg)
    {
        string[] argInfo = arg.Split('^');
        if (argInfo.Length > 1) {
            nudgeSli.value = float.Parse(argInfo[1]);
            beforeNudge = nudgeSli.value;
            String2Pattern(argInfo[0]);
        } else {
            nudgeSli.value = float.Parse(arg);
            beforeNudge = nudgeSli.value;
        }
    }

    /// <summary>
    /// Pan is written straight to each selected note's source, where Pattern2String later reads it.
    /// </summary>
    public void SliderPan(float input)
    {
        if (!createModeTog.isOn) {
            patternSave = Pattern2String();
        }
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn) {
                patList[p].noteArr[tog.i, tog.j].asrc.panStereo = input;
            }
        }
    }

    /// <summary>
    /// Pushes "pattern^pan" outside create mode or the plain values in it.
    /// </summary>
    public void PU_SliderPan()
    {
        if (!createModeTog.isOn) {
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(UR_SliderPan), patternSave + "^" + beforePan, redoArg + "^" + panSli.value);
            beforePan = panSli.value;
        } else {
            gc.UndoPush(new UndoRedo.Function(UR_SliderPan), beforePan + "", panSli.value + "");
            beforePan = panSli.value;
        }
    }

    /// <summary>
    /// Restores the pan slider, then the pattern for the '^' form.
    /// </summary>
    public void UR_SliderPan(string arg)
    {
        string[] argInfo = arg.Split('^');
        if (argInfo.Length > 1) {
            panSli.value = float.Parse(argInfo[1]);
            beforePan = panSli.value;
            String2Pattern(argInfo[0]);
        } else {
            panSli.value = float.Parse(arg);
            beforePan = panSli.value;
        }
    }

    /// <summary>
    /// Previews the current sample when it has a clip. Outside create mode it also gives that
    /// sample to every selected note and its cell icon, pushing the pattern before and after only
    /// if some note changed.
    /// </summary>
    public void PlaySample()
    {
        if (sampSrc.clip != null)
            sampSrc.Play(); //repeated code but better than -1 checks with eventual replacement
        if (!createModeTog.isOn) {
            bool wasChanged = false;
            string undoArg = Pattern2String();
            foreach (BM_Tog tog in arr)
            {
                if (tog.tog.isOn && patList[p].noteArr[tog.i, tog.j].active) {  
                    patList[p].noteArr[tog.i, tog.j].Sample(samp);
                    arr[tog.i, tog.j].transform.GetChild(0).GetComponent<Image>().sprite = samp.sprite;
                    wasChanged = true;
                }
            }
            if (wasChanged) {
                string redoArg = Pattern2String();
                gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
            }
        }
    }

    /// <summary>
    /// Steps the sample slider up one and pushes value − 1 and value, both read after the step;
    /// beforeSamp follows so a later release pairs with the new value.
    /// </summary>
    public void NextSample()
    {
        beforeSamp = ++sampSli.value;
        gc.UndoPush(new UndoRedo.Function(UR_SliderSamp), sampSli.value - 1 + "", sampSli.value + "");
    }

    /// <summary>
    /// Steps the sample slider down one and pushes value + 1 and value.
    /// </summary>
    public void PreviousSample()
    {
        beforeSamp = --sampSli.value;
        gc.UndoPush(new UndoRedo.Function(UR_SliderSamp), sampSli.value + 1 + "", sampSli.value + "");
    }

    /// <summary>
    /// Rebuilds the dropdown as pack names when x is true or as the twelve fixed categories
    /// otherwise, in the order PackChoiceDropdown and SetSample use as indices 0 to 11. The caption
    /// text is set by hand, firstTimeDrop is restored once the dropdown has been reset and rebuilt,
    /// and the first entry is then loaded.
    /// </summary>
    public void ByPackOrType(bool x)
    {
        bool savedFirstTimeDrop = firstTimeDrop;
        beatMachDrop.value = 0;
        if (x)
        {

            beatMachDrop.ClearOptions();
            for (int i = 0; i < f.packs.Count; i++)
            {
                beatMachDrop.options.Add(new Dropdown.OptionData { text = f.packs[i].name });
            }
            beatMachDrop.transform.GetChild(0).GetComponent<Text>().text = beatMachDrop.options[0].text;
        }
        else
        {
            beatMachDrop.ClearOptions();
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Kicks" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Snares" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Hats" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Toms" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Claps" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Percs" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Synths" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Tones" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Vocals" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Cymbals" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "Others" });
            beatMachDrop.options.Add(new Dropdown.OptionData { text = "User's" });
            beatMachDrop.transform.GetChild(0).GetComponent<Text>().text = beatMachDrop.options[0].text;
        }
        firstTimeDrop = savedFirstTimeDrop;
        PackChoiceDropdown(0);
    }

    /// <summary>
    /// Each roll-speed toggle acts only when it turns on: it sets rollSpeed, gives it to every
    /// selected cell and pushes the change 0.5 s later.
    /// </summary>
    public void RollSpeedPoint5(bool x)
    {
        if (x)
        {
            rollSpeed = 0.5f;
            StartCoroutine(PU_RollSpeedHelper());
            foreach (BM_Tog tog in arr)
            {
                if (tog.tog.isOn)
                {
                    patList[p].noteArr[tog.i, tog.j].rollSpeed = rollSpeed;
                }
            }
        }
    }
    /// <summary>
    /// Speed 1 spreads a roll's hits over one step.
    /// </summary>
    public void RollSpeed1(bool x)
    {
        if (x)
        {
            rollSpeed = 1;
            StartCoroutine(PU_RollSpeedHelper());
            foreach (BM_Tog tog in arr)
            {
                if (tog.tog.isOn)
                {
                    patList[p].noteArr[tog.i, tog.j].rollSpeed = rollSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Speed 2 spreads a roll's hits over two steps.
    /// </summary>
    public void RollSpeed2(bool x)
    {
        if (x)
        {
            rollSpeed = 2;
            StartCoroutine(PU_RollSpeedHelper());
            foreach (BM_Tog tog in arr)
            {
                if (tog.tog.isOn)
                {
                    patList[p].noteArr[tog.i, tog.j].rollSpeed = rollSpeed;
                }
            }
        }
    }

    IEnumerator PU_RollSpeedHelper()
    {
        // Pushes the previous and current roll speed after 0.5 s, then makes the current one the
        // previous.
        yield return new WaitForSeconds(0.5f);
        gc.UndoPush(new UndoRedo.Function(UR_RollSpeed), beforeRollSpeed + "", rollSpeed + "");
        beforeRollSpeed = rollSpeed;
    }

    /// <summary>
    /// Sets the speed and its toggle from arg and gives it to the selected cells.
    /// </summary>
    public void UR_RollSpeed(string arg)
    {
        SetRollSpeed(float.Parse(arg));
        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn)
            {
                patList[p].noteArr[tog.i, tog.j].rollSpeed = rollSpeed;
            }
        }
        beforeRollSpeed = rollSpeed;
    }

    /// <summary>
    /// Picks the toggle by threshold: above 1.9 the third, above 0.9 the second, above 0.4 the
    /// first; 0.4 or less switches none on.
    /// </summary>
    void SetRollSpeed(float val)
    {
        rollSpeed = val;
        if (val > 1.9f)
            rollSpeedTogs[2].isOn = true;
        else if (val > 0.9f)
            rollSpeedTogs[1].isOn = true;
        else if (val > 0.4f)
            rollSpeedTogs[0].isOn = true;
    }


    /// <summary>
    /// Starts the delayed push of a pack or type switch.
    /// </summary>
    public void PU_byPackOrType() {
        StartCoroutine(PU_ByPackOrTypeHelper());
    }

    IEnumerator PU_ByPackOrTypeHelper() {
        yield return new WaitForSeconds(0.5f);
        // The after value records pack index 0, since ByPackOrType resets the dropdown to its
        // first entry.
        gc.UndoPush(new UndoRedo.Function(UR_ByPackOrType), beforePack + "," + beforeSamp, 0 + "," + sampSli.value);       
        beforePack = beatMachDrop.value;
        beforeSamp = sampSli.value;
    }

    /// <summary>
    /// Flips the mode whichever way it stands, because undo and redo each reverse one switch, then
    /// restores dropdown and sample from "pack,sample".
    /// </summary>
    public void UR_ByPackOrType(string arg) {
        byPack.isOn = !byPack.isOn;
        string[] argInfo = arg.Split(',');
        beatMachDrop.value = int.Parse(argInfo[0]);
        sampSli.value = int.Parse(argInfo[1]);
        beforePack = beatMachDrop.value;
        beforeSamp = sampSli.value;
    }

    /// <summary>
    /// Randomises category or pack, sample, pan, pitch and level within their slider ranges, level
    /// at least 0.2, and pushes the five values before and after.
    /// </summary>
    public void QuickPick() {
        string undoArg = beatMachDrop.value + "," + sampSli.value + "," + panSli.value + "," + pitchSli.value + "," + levelSli.value;
        beatMachDrop.value = Random.Range(0, beatMachDrop.options.Count);
        sampSli.value = Random.Range(sampSli.minValue, sampSli.maxValue);
        panSli.value = Random.Range(panSli.minValue, panSli.maxValue);
        pitchSli.value = Random.Range(pitchSli.minValue, pitchSli.maxValue);
        levelSli.value = Random.Range(0.2f, levelSli.maxValue);
        string redoArg = beatMachDrop.value + "," + sampSli.value + "," + panSli.value + "," + pitchSli.value + "," + levelSli.value;
        gc.UndoPush(new UndoRedo.Function(UR_QuickPick), undoArg, redoArg);
    }

    /// <summary>
    /// Restores the five values in QuickPick's order.
    /// </summary>
    public void UR_QuickPick(string arg) {
        string[] argInfo = arg.Split(',');
        beatMachDrop.value = int.Parse(argInfo[0]);
        sampSli.value = float.Parse(argInfo[1]);
        panSli.value = float.Parse(argInfo[2]);
        pitchSli.value = float.Parse(argInfo[3]);
        levelSli.value = float.Parse(argInfo[4]);
    }

    /// <summary>
    /// Step 0 always gets a kick, other even steps with chance 0.6 (1 − 0.8 × 0.5) and odd steps
    /// with chance 0.2.
    /// </summary>
    public bool KickProb(int j) {
        if (Random.Range(0, 5) == 0 || (j % 2 == 0 && Random.Range(0, 2) == 0 || j == 0)) {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Points curList at the chosen pack, or at category val 0 to 11, then sets the sample slider's
    /// top to the list's last index, or 0 for an empty list. In type mode a val above 11 keeps the
    /// previous list.
    /// </summary>
    public void PackChoiceDropdown(int val)
    {
        float tempVal = sampSli.value;
        if (byPack.isOn)
            curList = f.packs[val].samps;
        else if (val == 0)
            curList = f.kicks;
        else if (val == 1)
            curList = f.snares;
        else if (val == 2)
            curList = f.hats;
        else if (val == 3)
            curList = f.toms;
        else if (val == 4)
            curList = f.claps;
        else if (val == 5)
            curList = f.percs;
        else if (val == 6)
            curList = f.synths;
        else if (val == 7)
            curList = f.tones;
        else if (val == 8)
            curList = f.vocals;
        else if (val == 9)
            curList = f.cymbals;
        else if (val == 10)
            curList = f.others;
        else if (val == 11)
            curList = f.users;

        if (curList.Count > 0)
            sampSli.maxValue = curList.Count - 1;
        else
            sampSli.maxValue = 0;
     
        // When the range change left the slider value as it was, SampleSlider is called directly
        // so the sample at that index of the new list is loaded.
        if (tempVal == sampSli.value) //updated?
            SampleSlider(tempVal); //nothing is being done to update the numbers on the pack drum pad (unless another actually does change)
    }

    /// <summary>
    /// Starts the delayed push of a pack choice.
    /// </summary>
    public void PU_PackChoiceDropDown() {
        StartCoroutine(PU_PackChoice());
    }

    IEnumerator PU_PackChoice() {
        // Pushes "pack,sample" before and after 0.5 s after the choice, then keeps them as the
        // before values.
        yield return new WaitForSeconds(0.5f);
        gc.UndoPush(new UndoRedo.Function(UR_PackChoiceDropDown), beforePack + "," + beforeSamp, beatMachDrop.value + "," + sampSli.value);
        beforePack = beatMachDrop.value;
        beforeSamp = sampSli.value;
    }

    /// <summary>
    /// Restores dropdown and sample slider from "pack,sample".
    /// </summary>
    public void UR_PackChoiceDropDown(string arg) {
        string[] argInfo = arg.Split(',');
        beatMachDrop.value = int.Parse(argInfo[0]);
        sampSli.value = int.Parse(argInfo[1]);
        beforePack = beatMachDrop.value;
        beforeSamp = sampSli.value;
    }

    /// <summary>
    /// Loads entry x of curList, truncated, as the current sample and updates the sample button,
    /// previewing unless firstTimeDrop was false. An index past the list, or no list, gives a
    /// placeholder with the error icon and the name None. Either result is given to every selected
    /// cell holding a note.
    /// </summary>
    public void SampleSlider(float x)
    { 
        int num = (int)x;
        if (curList != null && num < curList.Count) { 
            samp = curList[num];
            sampSrc.clip = samp.clip;
            sampButton.transform.GetChild(0).GetComponent<Image>().sprite = samp.sprite;
            sampButton.GetComponent<Image>().color = GetHSV(pitchSli.value, levelSli.value);
            sampButton.transform.GetChild(1).GetComponent<Text>().text = samp.clip.name;

            if (firstTimeDrop)
            {
                sampSrc.Play();
            }
            else
            {
                firstTimeDrop = true;
            }
        }
        else
        { 
            samp = new Sample(null);
            sampSrc.clip = null;
            sampButton.transform.GetChild(0).GetComponent<Image>().sprite = errorImg;
            sampButton.GetComponent<Image>().color = Color.white;
            sampButton.transform.GetChild(1).GetComponent<Text>().text = "None";
            
        }

        foreach (BM_Tog tog in arr)
        {
            if (tog.tog.isOn && patList[p].noteArr[tog.i, tog.j].active)
            {
                patList[p].noteArr[tog.i, tog.j].Sample(samp);
                arr[tog.i, tog.j].transform.GetChild(0).GetComponent<Image>().sprite = samp.sprite;
            }
        }
    }

    /// <summary>
    /// Clears firstTimeDrop so reloading the slider's sample plays no preview, then fits the slider
    /// to curList as PackChoiceDropdown does.
    /// </summary>
    public void RefreshPack() { //called when more are downloaded so an empty pack can now play sound
        
        firstTimeDrop = false;
        float tempVal = sampSli.value;
        if (curList.Count > 0)
            sampSli.maxValue = curList.Count - 1;
        else
            sampSli.maxValue = 0;
        if (tempVal == sampSli.value) //updated?
            SampleSlider(tempVal); //nothing is being done to update the numbers on the pack drum pad (unless another actually does change)

    }

    /// <summary>
    /// Pushes the sample slider's before and current value on release.
    /// </summary>
    public void PU_SliderSamp()
    {
        gc.UndoPush(new UndoRedo.Function(UR_SliderSamp), beforeSamp + "", sampSli.value + "");
        beforeSamp = sampSli.value;
    }

    /// <summary>
    /// Setting the slider reloads through SampleSlider, which handles an index beyond the list.
    /// </summary>
    public void UR_SliderSamp(string arg)
    {  //works for bandaging because already calls samp which checks for empty lists
        sampSli.value = float.Parse(arg);
        beforeSamp = sampSli.value;
    }

    /// <summary>
    /// Snapshots every row's shift, then sets each selected row's shift from the truncated value: 0
    /// gives 0, 1 gives 1/4, 2 gives 1/3, 3 gives 1/2, 4 gives 2/3 and 5 gives 3/4 of a step, with
    /// a matching label unless the row is muted. Both strings are comma lists with a trailing
    /// comma, e.g. "0,0.5,0,0,0,0," for six rows.
    /// </summary>
    public void SliderShift(float num) { //when selecting the row, shift the orientation of the note
        string undoShift = string.Empty;
        for (int i = 0; i < rowSel.Length; i++)
        {
            undoShift = undoShift + patList[p].shift[i] + ",";
        }
        int val = (int)num;
        for (int i = 0; i < rowSel.Length; i++)
        {       
            if (rowSel[i].isOn)
            {
                if (val == 0)
                {
                    patList[p].shift[i] = 0;
                    rowText[i].text = (mute[i]) ? "M" : string.Empty;

                }
                else if (val == 1)
                {
                    patList[p].shift[i] = 0.25f;
                    rowText[i].text = (mute[i]) ? "M" : "+1/4";

                }
                else if (val == 2)
                {
                    patList[p].shift[i] = 1f / 3f;
                    rowText[i].text = (mute[i]) ? "M" : "+1/3";
                }
                else if (val == 3)
                {
                    patList[p].shift[i] = 0.5f;
                    rowText[i].text = (mute[i]) ? "M" : "+1/2";
                }
                else if (val == 4)
                {
                    patList[p].shift[i] = 2f / 3f;
                    rowText[i].text = (mute[i]) ? "M" : "+2/3";
                }
                else if (val == 5)
                {
                    patList[p].shift[i] = 0.75f;
                    rowText[i].text = (mute[i]) ? "M" : "+3/4";
                }
            }
        }
        string redoShift = string.Empty;
        for (int i = 0; i < rowSel.Length; i++)
        {
            redoShift = redoShift + patList[p].shift[i] + ",";
        }
        gc.UndoPush(new UndoRedo.Function(UR_SliderShift), undoShift, redoShift);   
    }

    /// <summary>
    /// Reads one shift per row back and relabels it by thresholds; here a muted row also gets the
    /// shift label rather than M.
    /// </summary>
    public void UR_SliderShift(string arg) {
        string[] argInfo = arg.Split(',');
        for (int i = 0; i < rowSel.Length; i++)
        {
            patList[p].shift[i] = float.Parse(argInfo[i]);

            // A shift above 0.98 is forced to 0.5; the thresholds sit just under 3/4, 2/3, 1/2,
            // 1/3 and 1/4, so 0.6666667 shows "+2/3".
            if (patList[p].shift[i] > 0.98f) {
                patList[p].shift[i] = 0.5f;
                rowText[i].text = "+1/2";
            } else if (patList[p].shift[i] > 0.74f) {
                rowText[i].text = "+3/4";
            } else if (patList[p].shift[i] > 0.65f) {
                rowText[i].text = "+2/3";
            } else if (patList[p].shift[i] > 0.49f) {
                rowText[i].text = "+1/2";
            } else if (patList[p].shift[i] > 0.32f) {
                rowText[i].text = "+1/3";
            } else if (patList[p].shift[i] > 0.24f) {
                rowText[i].text = "+1/4";
            } else {
                rowText[i].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Flips mute on each selected row, bringing back the shift label when unmuting, and pushes the
    /// list of row indices as both undo and redo, since UR_Mute flips every listed row again.
    /// </summary>
    public void Mute() {
        List<string> arg = new List<string>();
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (rowSel[i].isOn)
            {
                arg.Add(i + "");
                if (mute[i])
                {
                    mute[i] = false;
                    if (patList[p].shift[i] > 0.98f)
                    {
                        patList[p].shift[i] = 0.5f;
                        rowText[i].text = "+1/2";
                    }
                    else if (patList[p].shift[i] > 0.74f)
                    {
                        rowText[i].text = "+3/4";
                    }
                    else if (patList[p].shift[i] > 0.65f)
                    {
                        rowText[i].text = "+2/3";
                    }
                    else if (patList[p].shift[i] > 0.49f)
                    {
                        rowText[i].text = "+1/2";
                    }
                    else if (patList[p].shift[i] > 0.32f)
                    {
                        rowText[i].text = "+1/3";
                    }
                    else if (patList[p].shift[i] > 0.24f)
                    {
                        rowText[i].text = "+1/4";
                    }
                    else
                    {
                        rowText[i].text = string.Empty;
                    }
                }
                else
                {
                    mute[i] = true;
                    rowText[i].text = "M";
                }
            } 
        }
        if (arg.Count > 0) {
            gc.UndoPush(new UndoRedo.Function(UR_Mute), string.Join(",", arg.ToArray()), string.Join(",", arg.ToArray()));
        }
    }

    /// <summary>
    /// Setting i to the length ends the loop at the first selected row.
    /// </summary>
    public bool IsAnyRowSelected() {
        bool anySelected = false;
        for (int i = 0; i < rowSel.Length; i++) {
            if (rowSel[i].isOn) {
                anySelected = true;
                i = rowSel.Length;
            }
        }
        return anySelected;
    }

    /// <summary>
    /// When solo is true and a row is selected, the selected rows are unmuted and every other row
    /// is muted and listed; otherwise every muted row is unmuted and listed. The list goes to
    /// UR_Mute for both directions and the button text names the next action.
    /// </summary>
    public void Solo() {
        List<string> arg = new List<string>();
        if (solo && IsAnyRowSelected())
        {
            solo = false;
            for (int i = 0; i < rowSel.Length; i++)
            {
                if (rowSel[i].isOn)
                {
                    mute[i] = false;
                    if (patList[p].shift[i] > 0.98f)
                    {
                        patList[p].shift[i] = 0.5f;
                        rowText[i].text = "+1/2";
                    }
                    else if (patList[p].shift[i] > 0.74f)
                    {
                        rowText[i].text = "+3/4";
                    }
                    else if (patList[p].shift[i] > 0.65f)
                    {
                        rowText[i].text = "+2/3";
                    }
                    else if (patList[p].shift[i] > 0.49f)
                    {
                        rowText[i].text = "+1/2";
                    }
                    else if (patList[p].shift[i] > 0.32f)
                    {
                        rowText[i].text = "+1/3";
                    }
                    else if (patList[p].shift[i] > 0.24f)
                    {
                        rowText[i].text = "+1/4";
                    }
                    else
                    {
                        rowText[i].text = string.Empty;
                    }
                }
                else {
                    arg.Add(i + "");
                    mute[i] = true;
                    rowText[i].text = "M";
                }
            }
            soloButtonText.text = "Un-Mute\nAll";
            if (arg.Count > 0) {
                gc.UndoPush(new UndoRedo.Function(UR_Mute), string.Join(",", arg.ToArray()), string.Join(",", arg.ToArray()));
            }
        }
        else {
            solo = true;
            for (int i = 0; i < rowSel.Length; i++)
            {
                if (mute[i])
                {
                    mute[i] = false;
                    if (patList[p].shift[i] > 0.98f)
                    {
                        patList[p].shift[i] = 0.5f;
                        rowText[i].text = "+1/2";
                    }
                    else if (patList[p].shift[i] > 0.74f)
                    {
                        rowText[i].text = "+3/4";
                    }
                    else if (patList[p].shift[i] > 0.65f)
                    {
                        rowText[i].text = "+2/3";
                    }
                    else if (patList[p].shift[i] > 0.49f)
                    {
                        rowText[i].text = "+1/2";
                    }
                    else if (patList[p].shift[i] > 0.32f)
                    {
                        rowText[i].text = "+1/3";
                    }
                    else if (patList[p].shift[i] > 0.24f)
                    {
                        rowText[i].text = "+1/4";
                    }
                    else
                    {
                        rowText[i].text = string.Empty;
                    }
                    arg.Add(i + "");
                }

            }
            soloButtonText.text = "Solo\nRow";
            if (arg.Count > 0) {
                gc.UndoPush(new UndoRedo.Function(UR_Mute), string.Join(",", arg.ToArray()), string.Join(",", arg.ToArray()));
            }
        }
    }

    /// <summary>
    /// Flips mute on row i, showing M or the row's shift label.
    /// </summary>
    public void MuteOrUnmuteRow(int i) {
        if (mute[i])
        {
            mute[i] = false;
            if (patList[p].shift[i] > 0.98f)
            {
                patList[p].shift[i] = 0.5f;
                rowText[i].text = "+1/2";
            }
            else if (patList[p].shift[i] > 0.74f)
            {
                rowText[i].text = "+3/4";
            }
            else if (patList[p].shift[i] > 0.65f)
            {
                rowText[i].text = "+2/3";
            }
            else if (patList[p].shift[i] > 0.49f)
            {
                rowText[i].text = "+1/2";
            }
            else if (patList[p].shift[i] > 0.32f)
            {
                rowText[i].text = "+1/3";
            }
            else if (patList[p].shift[i] > 0.24f)
            {
                rowText[i].text = "+1/4";
            }
            else
            {
                rowText[i].text = string.Empty;
            }
        }
        else {
            mute[i] = true;
            rowText[i].text = "M";
        }
    }

    /// <summary>
    /// Mutes row i without touching the others.
    /// </summary>
    public void MuteRow(int i) {
        mute[i] = true;
        rowText[i].text = "M";
    }

    /// <summary>
    /// Unmutes row i and brings back its shift label; the other rows are left as they are.
    /// </summary>
    public void SoloRow(int i) {
        mute[i] = false;
        if (patList[p].shift[i] > 0.98f) {
            patList[p].shift[i] = 0.5f;
            rowText[i].text = "+1/2";
        } else if (patList[p].shift[i] > 0.74f) {
            rowText[i].text = "+3/4";
        } else if (patList[p].shift[i] > 0.65f) {
            rowText[i].text = "+2/3";
        } else if (patList[p].shift[i] > 0.49f) {
            rowText[i].text = "+1/2";
        } else if (patList[p].shift[i] > 0.32f) {
            rowText[i].text = "+1/3";
        } else if (patList[p].shift[i] > 0.24f) {
            rowText[i].text = "+1/4";
        } else {
            rowText[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Flips mute on every row index in the comma list, so one list serves to undo and redo a mute,
    /// solo or unmute-all.
    /// </summary>
    public void UR_Mute(string arg) {
        string[] argInfo = arg.Split(',');
        for (int i = 0; i < argInfo.Length; i++) {
            int tempi = int.Parse(argInfo[i]);
            if (mute[tempi]) {
                mute[tempi] = false;
                if (patList[p].shift[tempi] > 0.98f) {
                    patList[p].shift[tempi] = 0.5f;
                    rowText[tempi].text = "+1/2";
                } else if (patList[p].shift[tempi] > 0.74f) {
                    rowText[tempi].text = "+3/4";
                } else if (patList[p].shift[tempi] > 0.65f) {
                    rowText[tempi].text = "+2/3";
                } else if (patList[p].shift[tempi] > 0.49f) {
                    rowText[tempi].text = "+1/2";
                } else if (patList[p].shift[tempi] > 0.32f) {
                    rowText[tempi].text = "+1/3";
                } else if (patList[p].shift[tempi] > 0.24f) {
                    rowText[tempi].text = "+1/4";
                } else {
                    rowText[tempi].text = string.Empty;
                }
            } else {
                mute[tempi] = true;
                rowText[tempi].text = "M";
            }
        }
    }

    public void SelectActive() {
        // The cells this selects, as "i,j,i,j..."; pattern strings hold no selection.
        List<string> cells = new List<string>();
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (rowSel[i].isOn) {
                for (int j = 0; j < 16; j++) {
                    if (patList[p].noteArr[i, j].active) {
                        if (!arr[i, j].tog.isOn) cells.Add(i + "," + j);
                        arr[i, j].tog.isOn = true;
                    }
                }
            }
        }
        // Only cells that were off are listed, with "-wasOff" and "-wasOn" added for the two
        // directions.
        if (cells.Count > 0) {
            gc.UndoPush(new UndoRedo.Function(UR_SelectActive), string.Join(",", cells.ToArray()) + "-wasOff", string.Join(",", cells.ToArray()) + "-wasOn");
        }
    }


    /// <summary>
    /// In create mode the listed cells are switched on either way; otherwise "wasOff" switches them
    /// off and any other suffix on.
    /// </summary>
    public void UR_SelectActive(string arg) {
        string[] argsInfo = arg.Split('-');
        string[] cells = argsInfo[0].Split(',');
        if (createModeTog.isOn)
        {
            for (int j = 0; j < cells.Length; j += 2)
            {
                this.arr[int.Parse(cells[j]), int.Parse(cells[j + 1])].tog.isOn = true;
            }
        }
        else {
            if (argsInfo[1].Equals("wasOff")) {
                for (int j = 0; j < cells.Length; j += 2)
                {
                    this.arr[int.Parse(cells[j]), int.Parse(cells[j + 1])].tog.isOn = false;
                }
            } else {
                for (int j = 0; j < cells.Length; j += 2)
                {
                    this.arr[int.Parse(cells[j]), int.Parse(cells[j + 1])].tog.isOn = true;
                }
            }
        }
    }

    /// <summary>
    /// Switches on every empty cell in the selected rows, with the pattern before and after pushed.
    /// </summary>
    public void SelectEmpty()
    {
        string undoArg = Pattern2String();
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (rowSel[i].isOn)
            {              
                for (int j = 0; j < 16; j++)
                {
                    if (!patList[p].noteArr[i, j].active)
                    {
                        arr[i, j].tog.isOn = true;
                    }
                }
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// In each selected row picks cells with chance 4 in 15: empty cells in create mode, cells
    /// holding notes otherwise.
    /// </summary>
    public void SelectRandom() {
        string undoArg = Pattern2String();
        for (int i = 0; i < rowSel.Length; i++) {
            if (rowSel[i].isOn) {         
                for (int j = 0; j < 16; j++) {
                    if (createModeTog.isOn)
                    {
                        if (!patList[p].noteArr[i, j].active && Random.Range(0, 15) < 4)
                        {
                            arr[i, j].tog.isOn = true;
                        }
                    }
                    else { 
                        if (patList[p].noteArr[i, j].active && Random.Range(0, 15) < 4) {
                            arr[i, j].tog.isOn = true;
                        }
                    }
                }
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// arg is "i,j,i,j…-delete" to delete those notes and clear their cells, or the same list with
    /// any other suffix to switch the cells on.
    /// </summary>
    public void UR_UndoSelector(string arg) {
        string[] argsInfo = arg.Split('-');
        string[] cells = argsInfo[0].Split(',');
        if (argsInfo[1].Equals("delete"))
        {
            for (int j = 0; j < cells.Length; j += 2)
            {
                int tempI = int.Parse(cells[j]), tempJ = int.Parse(cells[j+1]);
                patList[p].noteArr[tempI, tempJ].Delete();
                this.arr[tempI, tempJ].Reset();
                this.arr[tempI, tempJ].tog.isOn = false;
            }
        }
        else { //wasOn/all
            for (int j = 0; j < cells.Length; j += 2) {
                this.arr[int.Parse(cells[j]), int.Parse(cells[j + 1])].tog.isOn = true;
            }
        }
    }

    /// <summary>
    /// Deletes every selected cell in all rows, whether or not the row is selected, and pushes the
    /// pattern before and after.
    /// </summary>
    public void DeleteNotes() {        
        string undoArg = Pattern2String();
        for (int i = 0; i < rowSel.Length; i++) {

            for (int j = 0; j < 16; j++) {
                if (arr[i, j].tog.isOn) {
                    patList[p].noteArr[i, j].Delete();
                    arr[i, j].Reset();
                    arr[i, j].tog.isOn = false; //should be false already
                }
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// Empties the current pattern: every note, cell and row shift, showing M only on muted rows.
    /// It pushes nothing itself; callers take snapshots around it.
    /// </summary>
    public void Clear() {
        for (int i = 0; i < rowSel.Length; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                patList[p].noteArr[i, j].Delete();
                arr[i, j].Reset();
                arr[i, j].tog.isOn = false;
                patList[p].shift[i] = 0;
                rowText[i].text = (mute[i] ? "M" : string.Empty);
            }
        }
    }

    /// <summary>
    /// Redraws every cell from patList[p]'s notes; called after p changes.
    /// </summary>
    public void SwitchPattern() {
        for (int i = 0; i < rowSel.Length; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                arr[i, j].Set(patList[p].noteArr[i, j].color, patList[p].noteArr[i, j].sprite);
            }
        }
    }
    
    /// <summary>
    /// Inside the range it moves one slot on and pushes the old and new slot. At the last slot it
    /// raises the slider's top by one and moves there, since ArrangeSlider inserts a new pattern
    /// for an index equal to patList.Count, and pushes "undo"/"redo" for UR_NextPattern.
    /// </summary>
    public void NextPattern() {
        if (arrangeSli.value < arrangeSli.maxValue) { //just move ahead
            beforeArrange = ++arrangeSli.value;
            gc.UndoPush(new UndoRedo.Function(UR_SliderArrange), arrangeSli.value - 1 + "", arrangeSli.value + "");
        } else { //create new one
            
            arrangeSli.maxValue++;
            beforeArrange = ++arrangeSli.value;
            gc.UndoPush(new UndoRedo.Function(UR_NextPattern), "undo", "redo");
        }
    }

    /// <summary>
    /// Undo lowers the slider's top by one and moves to it; redo raises it again; the BM_Pattern
    /// objects stay in patList.
    /// </summary>
    public void UR_NextPattern(string arg) {
        if (arg.Equals("undo")) {
            arrangeSli.value = --arrangeSli.maxValue; //dont have to use ui functions like deletepattern because its at the end so no need to account for merging
        } else {
            arrangeSli.value = ++arrangeSli.maxValue;
        }
        beforeArrange = arrangeSli.value;
    }

    public void PrevPattern() {
        
        if (arrangeSli.value > 0) {
            beforeArrange = --arrangeSli.value;
            gc.UndoPush(new UndoRedo.Function(UR_SliderArrange), arrangeSli.value + 1 + "", arrangeSli.value + "");
        }
    }

    /// <summary>
    /// Pattern string the Slider* handlers save before each change and pair with the after state on
    /// release.
    /// </summary>
    string patternSave;
    /// <summary>
    /// Joins the row strings of the selected rows with "xR", then drops the separator left at the
    /// end.
    /// </summary>
    public void CopyRow() {
        copyRow = string.Empty;
        for (int i = 0; i < rowSel.Length; i++) {
            if (rowSel[i].isOn) {
                copyRow = copyRow + Pattern2StringRow(i) + "xR";
            }
        }
        // Takes off the final "xR" separator.
        if (copyRow.Length >= 2) {
            copyRow = copyRow.Remove(copyRow.Length - 2);
        }
    }

    /// <summary>
    /// Pastes the copied rows in order into the selected rows, top to bottom; selected rows beyond
    /// the copied count are untouched. With nothing copied the split yields one empty string, and
    /// the first selected row is only cleared.
    /// </summary>
    public void PasteRow() {
        string undoArg = Pattern2String();
        string[] rowArr = copyRow.Split(new string[]{ "xR" }, System.StringSplitOptions.None);
        Debug.Log(rowArr.Length);
        int paste = 0;
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (rowSel[i].isOn && paste < rowArr.Length) {
                String2PatternRow(rowArr[paste], i);
                paste++;
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// Marks the current pattern's index for PastePattern, pushing the old and new index; the
    /// contents are read at paste time, not now.
    /// </summary>
    public void CopyPattern() {
        gc.UndoPush(new UndoRedo.Function(UR_CopyPattern), copyPatternNum + "", p + "");
        copyPatternNum = p; 
    }

    public void UR_CopyPattern (string arg) {
        copyPatternNum = int.Parse(arg);
    }

    /// <summary>
    /// Copies every note and row shift from the marked pattern into the current one, redraws cells
    /// and labels, and pushes the pattern before and after.
    /// </summary>
    public void PastePattern() {
        if (copyPatternNum >= 0) {
            string undoArg = Pattern2String();
            for (int i = 0; i < rowSel.Length; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    patList[p].noteArr[i, j].Assign(patList[copyPatternNum].noteArr[i, j]);
                    arr[i, j].Set(patList[p].noteArr[i, j].color, patList[p].noteArr[i, j].sprite);
                }
                patList[p].shift[i] = patList[copyPatternNum].shift[i];
            }
            UpdateShiftText();
            string redoArg = Pattern2String();
            gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
        }
    }

    /// <summary>
    /// Relabels every row from its shift; muted rows show M whatever the shift.
    /// </summary>
    public void UpdateShiftText() {
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (patList[p].shift[i] > 0.98f)
            {
                patList[p].shift[i] = 0.5f;
                rowText[i].text = (mute[i]) ? "M" : "+1/2";
            }
            else if (patList[p].shift[i] > 0.74f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+3/4";
            }
            else if (patList[p].shift[i] > 0.65f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+2/3";
            }
            else if (patList[p].shift[i] > 0.49f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+1/2";
            }
            else if (patList[p].shift[i] > 0.32f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+1/3";
            }
            else if (patList[p].shift[i] > 0.24f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+1/4";
            }
            else
            {
                rowText[i].text = (mute[i]) ? "M" : string.Empty;
            }
        }
    }

    /// <summary>
    /// "undo" copies the current pattern's notes and shifts into the marked pattern; anything else
    /// copies the marked one into the current pattern as PastePattern does.
    /// </summary>
    public void UR_PastePattern(string arg) {
        if (arg.Equals("undo")) {
            for (int i = 0; i < rowSel.Length; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    patList[copyPatternNum].noteArr[i, j].Assign(patList[p].noteArr[i, j]);
                    arr[i, j].Set(patList[copyPatternNum].noteArr[i, j].color, patList[copyPatternNum].noteArr[i, j].sprite);
                }
                patList[copyPatternNum].shift[i] = patList[p].shift[i];
            }
        } else { 
            for (int i = 0; i < rowSel.Length; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    patList[p].noteArr[i, j].Assign(patList[copyPatternNum].noteArr[i, j]);
                    arr[i, j].Set(patList[p].noteArr[i, j].color, patList[p].noteArr[i, j].sprite);
                }
                patList[p].shift[i] = patList[copyPatternNum].shift[i];
            }
        }
        UpdateShiftText();
    }

    /// <summary>
    /// Removes the current pattern. Pending cut-offs hold pattern indices that shift once an entry
    /// is removed, so they and the fades are dropped first. With a single slot the pattern is only
    /// cleared. If a slot follows, the slider keeps its value and ArrangeSlider shows the pattern
    /// that moved into it. The pushed strings are "undo+pattern+index+max" and "redo+…".
    /// </summary>
    public void DeletePattern() {
        eventKillNote.Clear();
        eventKillRoll.Clear();
        fadingSources.Clear();
        string undoArg = Pattern2String();
        int currP = p;
        float max = arrangeSli.maxValue;
        if (arrangeSli.maxValue > 0) {
            Clear();
            patList[p].Delete(); //has to be known in this game object to delete from patList list
            patList.RemoveAt(p);
            if (arrangeSli.value < arrangeSli.maxValue) {
                arrangeSli.maxValue--;
                ArrangeSlider(arrangeSli.value);
            } else {
                arrangeSli.maxValue--;
            }
        }
        else {
            Clear();
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(UR_DeletePattern), "undo+" + undoArg + "+" + currP + "+" + max, "redo+" + redoArg + "+" + currP + "+" + max);
    }

    /// <summary>
    /// "redo+…" repeats the deletion. Otherwise a new BM_Pattern on its own GameObject is inserted
    /// at the saved index and, 0.4 s later, the slider's range and position and the saved notes are
    /// restored.
    /// </summary>
    public void UR_DeletePattern(string arg) {
        eventKillNote.Clear();
        eventKillRoll.Clear();
        fadingSources.Clear();
        string[] argInfo = arg.Split('+');
        if (argInfo[0].Equals("redo")) { //bandage next line is because the delayed switch coroutine previously confirmed that the pattern existed (less than size)
            if (arrangeSli.maxValue > 0) { //because shouldnt have been able to delete
                Clear();
                patList[p].Delete(); //has to be known in this game object to delete from patList list
                patList.RemoveAt(p);
                if (arrangeSli.value < arrangeSli.maxValue) {
                    arrangeSli.maxValue--;
                    ArrangeSlider(arrangeSli.value);
                } else {
                    arrangeSli.maxValue--;
                }
            } else {
                Clear();
            }
        } else {
            GameObject g = new GameObject();
            patList.Insert(int.Parse(argInfo[2]), g.AddComponent<BM_Pattern>());
            StartCoroutine(DelayedPatternCreate(argInfo[1], float.Parse(argInfo[3]), float.Parse(argInfo[2])));
        }
    }

    /// <summary>
    /// Restores the slider's top and value, then loads s into patList[p], so p must point at the
    /// reinserted slot when the wait ends.
    /// </summary>
    IEnumerator DelayedPatternCreate(string s, float max, float val) {
        yield return new WaitForSeconds(0.4f);
        arrangeSli.maxValue = max;
        arrangeSli.value = val;
        String2Pattern(s);
    }

    /// <summary>
    /// True while a new pattern is being switched to, so a second slider move cannot insert
    /// another.
    /// </summary>
    private bool busyProcessing = false;

    /// <summary>
    /// An index inside patList switches to that pattern: grid and labels are redrawn, the pattern
    /// and its neighbours are enabled (the previous one only when p is above 1) and those two away
    /// disabled. An index equal to patList.Count inserts a new pattern on its own GameObject and
    /// switches to it 0.4 s later; larger indices do nothing.
    /// </summary>
    public void ArrangeSlider(float input)
    {
        int num = (int)input;
        if (num < patList.Count) //just switch 
        {
            p = num;
            patList[p].Enable(true); //show the pattern we're on
            SwitchPattern();
            UpdateShiftText();

            if (p > 1)
                patList[p - 1].Enable(true);
            if (p < patList.Count - 1)
                patList[p + 1].Enable(true);

            if (p > 2)
                patList[p - 2].Enable(false);
            if (p < patList.Count - 2)
                patList[p + 2].Enable(false);
        }
        else if (!busyProcessing && num <= patList.Count) //is move to new so go to new pattern once it loads
        {
            busyProcessing = true; //bandaging
            // Pending cut-offs and fades are dropped because their pattern indices shift after the
            // insert.
            eventKillNote.Clear();
            eventKillRoll.Clear();
            fadingSources.Clear();
            GameObject g = new GameObject();
            patList.Insert(num, g.AddComponent<BM_Pattern>());
            StartCoroutine(DelayedPatternSwitch(num)); //step 2 in create new
        }
    }

    /// <summary>
    /// Pushes the arrange slider's before and current value on release.
    /// </summary>
    public void PU_SliderArrange() {
        gc.UndoPush(new UndoRedo.Function(UR_SliderArrange), beforeArrange + "", arrangeSli.value + "");
        beforeArrange = arrangeSli.value;
    }

    /// <summary>
    /// Restores the arrange slider and keeps it as the before value.
    /// </summary>
    public void UR_SliderArrange(string arg) {
        arrangeSli.value = float.Parse(arg);
        beforeArrange = arrangeSli.value;
    }

    /// <summary>
    /// Switches p after 0.4 s, redraws and updates the enabled patterns as ArrangeSlider does, then
    /// allows the next insert.
    /// </summary>
    IEnumerator DelayedPatternSwitch(int nextP) {
        yield return new WaitForSeconds(0.4f); //make sure the pattern is loaded in case there is a new one
        p = nextP;
        SwitchPattern();
        UpdateShiftText();
        patList[p].Enable(true);  //show the pattern we're on
        if (p > 1)
            patList[p - 1].Enable(true);
        if (p < patList.Count - 1)
            patList[p + 1].Enable(true);

        if (p > 2)
            patList[p - 2].Enable(false);
        if (p < patList.Count - 2)
            patList[p + 2].Enable(false);
        busyProcessing = false;
    }

    /// <summary>
    /// Switches off every selected cell, pushing "i,j,…" as undo and "none" as redo.
    /// </summary>
    public void SelectNone() {
        List<string> arg = new List<string>();
        for (int i = 0; i < rowSel.Length; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                if (arr[i, j].tog.isOn)
                {
                    arg.Add(i + "," + j);
                    arr[i, j].tog.isOn = false;
                }
            }
        }
        if (arg.Count > 0) {
            gc.UndoPush(new UndoRedo.Function(UR_SelectNone), string.Join(",", arg.ToArray()), "none");
        }
    }
    
    /// <summary>
    /// "none" switches every cell off; a list switches those cells back on.
    /// </summary>
    public void UR_SelectNone(string arg) {
        if (arg.Equals("none"))
        {
            for (int i = 0; i < rowSel.Length; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    if (arr[i, j].tog.isOn)
                    {
                        arr[i, j].tog.isOn = false;
                    }
                }
            }
        }
        else { //redo
            string[] argInfo = arg.Split(',');
            for (int i = 0; i < argInfo.Length; i+=2) {
                arr[int.Parse(argInfo[i]), int.Parse(argInfo[i+1])].tog.isOn = true;
            }
        }
    }

    /// <summary>
    /// Selects every fourth step starting at num in the selected rows; num 1 gives steps 1, 5, 9
    /// and 13.
    /// </summary>
    public void SelectSteps(int num) //0, 1, 2, 3
    {
        string undoArg = Pattern2String();
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (rowSel[i].isOn)
            {              
                for (int j = num; j < 16; j += 4)
                {
                    arr[i, j].tog.isOn = true;
                }
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// arg is "after,num" or "cells,num" with cells as "i-j-i-j". "after" selects the steps again;
    /// otherwise create mode also selects them, and other modes switch them off and delete the
    /// notes at the listed cells.
    /// </summary>
    public void UR_SelectSteps(string arg) {
        string[] argInfo = arg.Split(',');
        int num = int.Parse(argInfo[1]);
        if (argInfo[0].Equals("after"))
        {
            for (int i = 0; i < rowSel.Length; i++)
            {
                if (rowSel[i].isOn)
                {
                    for (int j = num; j < 16; j += 4)
                    {
                        arr[i, j].tog.isOn = true;
                    }
                }
            }
        }
        else if (createModeTog.isOn)
        {
            for (int i = 0; i < rowSel.Length; i++)
            {
                if (rowSel[i].isOn)
                {
                    for (int j = num; j < 16; j += 4)
                    {
                        arr[i, j].tog.isOn = true;
                    }
                }
            }
        }
        else {
            for (int i = 0; i < rowSel.Length; i++)
            {
                if (rowSel[i].isOn)
                {
                    for (int j = num; j < 16; j += 4)
                    {
                        arr[i, j].tog.isOn = false; //turn off whatever is in the column
                    }
                }
            }

            if (!argInfo[0].Equals(string.Empty))
            {
                string[] cells = argInfo[0].Split('-');
                for (int i = 0; i < cells.Length; i += 2)
                {
                    patList[p].noteArr[int.Parse(cells[i]), int.Parse(cells[i + 1])].Delete();
                    this.arr[int.Parse(cells[i]), int.Parse(cells[i + 1])].Reset();
                }
            }
        }
    }

    /// <summary>
    /// Pushes the row toggle's current state and its negation. UR_RowOnOff sets the opposite of the
    /// value it gets, so the pair restores the right states only if this runs after the toggle has
    /// changed.
    /// </summary>
    public void RowOnOff(int x)
    {
        gc.UndoPush(new UndoRedo.Function(UR_RowOnOff), rowSel[x].isOn + "," + x, !rowSel[x].isOn + "," + x);
    }

    public void UR_RowOnOff(string arg)
    {
        string[] argInfo = arg.Split(',');
        rowSel[int.Parse(argInfo[1])].isOn = argInfo[0].Equals("True") ? false : true;
    }

    /// <summary>
    /// Pushes empty strings; UR_CreateMode flips the toggle in either direction.
    /// </summary>
    public void CreateMode() {
        gc.UndoPush(new UndoRedo.Function(UR_CreateMode), string.Empty, string.Empty);
    }

    public void UR_CreateMode(string arg) {
        createModeTog.isOn = !createModeTog.isOn;
    }

    /// <summary>
    /// Gives each note in the selected rows random offsets (nudge ±0.006 s, volume ±0.07 through
    /// Volume, pitch ratio ±0.006), recolours it, and pushes the pattern before and after.
    /// </summary>
    public void Humanize() {
        string undoArg = Pattern2String();
        for (int j = 0; j < rowSel.Length; j++) {
            if (rowSel[j].isOn) {   //loop through selected rows
                for (int i = 0; i < 16; i++) {
                    if (patList[p].noteArr[j, i].active) {
                        patList[p].noteArr[j, i].nudge += Random.Range(-0.006f, 0.006f);
                        patList[p].noteArr[j, i].Volume(patList[p].noteArr[j, i].vol + Random.Range(-0.07f, 0.07f));
                        patList[p].noteArr[j, i].asrc.pitch += Random.Range(-0.006f, 0.006f);
                        arr[j, i].GetComponent<Image>().color = GetHSV(patList[p].noteArr[j, i].asrc.pitch, patList[p].noteArr[j, i].vol, true);
                    }                 
                }
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// For "Other-None" the current pattern is saved straight into its training file; any other
    /// genre calls messages.TrainBarrierOpen instead.
    /// </summary>
    public void CheckTrain() {
        if (currentGenre.Equals("Other-None")) {
            SaveGenPattern(currentGenre);
        } else {
            messages.TrainBarrierOpen();
        }
        
    }

    /// <summary>
    /// Saves the current pattern into the current genre's file without the genre check.
    /// </summary>
    public void Train() {
        SaveGenPattern(currentGenre);
    }


    /// <summary>
    /// Serialises patList[p] for undo and project saving. Each row is its shift, then for each
    /// distinct "clip$Sprite" in step order "#clip$Sprite," followed by its notes joined by '_',
    /// and a closing ']'. The tempo without decimals follows the last ']'.
    /// </summary>
    public string Pattern2String() {
        List<string>[] rowArr = new List<string>[rowSel.Length];
        for (int j = 0; j < rowArr.Length; j++) {
            rowArr[j] = new List<string>();
        }
        for (int i = 0; i < rowSel.Length; i++) { 
            for (int j = 0; j < 16; j++) {
                // Distinct samples are gathered first so a row lists each sample once with all its
                // steps.
                if (patList[p].noteArr[i, j].active && !rowArr[i].Contains(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name))
                {
                    rowArr[i].Add(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name);
                }
            }
        }
        string rowInfo = string.Empty;
        for (int i = 0; i < rowSel.Length; i++) {
            if (rowArr[i].Count > 0)
            {
                rowInfo = rowInfo + patList[p].shift[i] + "";  
                for (int j = 0; j < rowArr[i].Count; j++)
                {
                    rowInfo = rowInfo + "#" + rowArr[i][j] + ",";
                    for (int k = 0; k < 16; k++) {
                        if (patList[p].noteArr[i, k].active && rowArr[i][j].Equals((patList[p].noteArr[i, k].asrc.clip.name + "$" + patList[p].noteArr[i, k].sprite.name)))
                        {
                            // Eleven ':' fields per note: step, nudge, pan, volume, pitch, roll,
                            // roll speed, length, tuning, scale and stored slider, the form
                            // String2Pattern takes in its 11-field branch.
                            rowInfo = rowInfo + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i, k].asrc.panStereo).ToString("F3") + ":" + patList[p].noteArr[i, k].vol.ToString("F3") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0") + ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1") + ":" + patList[p].noteArr[i, k].length.ToString("F0") + ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
                        }
                    }
                    rowInfo = rowInfo.TrimEnd(new char[] { '_' });
                }
                rowInfo += "]";
            }
            else
            {
                // A row with no notes is only its shift, e.g. "0]".
                rowInfo = rowInfo + patList[p].shift[i] + "]";
            }
            
        }
        // Splitting the result on ']' leaves the tempo as the last element, which is where
        // String2Pattern reads it.
        rowInfo = rowInfo + tempoSli.value.ToString("F0"); //adds tempo at the end
        return rowInfo;
    }

    /// <summary>
    /// Same row format as Pattern2String but without ']' or tempo; CopyRow joins these and
    /// String2PatternRow reads them.
    /// </summary>
    public string Pattern2StringRow(int i) {
        List<string> newRow = new List<string>();
        for (int j = 0; j < 16; j++) {
            if (patList[p].noteArr[i, j].active && !newRow.Contains(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name))
            {
                newRow.Add(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name);
            }
        }
        string rowInfo = string.Empty;
        if (newRow.Count > 0)
        {
            rowInfo = rowInfo + patList[p].shift[i] + "";
            for (int j = 0; j < newRow.Count; j++)
            {
                rowInfo = rowInfo + "#" + newRow[j] + ",";
                for (int k = 0; k < 16; k++) {
                    if (patList[p].noteArr[i, k].active && newRow[j].Equals((patList[p].noteArr[i, k].asrc.clip.name + "$" + patList[p].noteArr[i, k].sprite.name)))
                        rowInfo = rowInfo + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i, k].asrc.panStereo).ToString("F3") + ":" + patList[p].noteArr[i, k].vol.ToString("F3") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0") + ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1") + ":" + patList[p].noteArr[i, k].length.ToString("F0") + ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
                }
                rowInfo = rowInfo.TrimEnd(new char[] { '_' });
            }
        }
        else {
            rowInfo = rowInfo + patList[p].shift[i] + "";
        }
        return rowInfo;
    }

    /// <summary>
    /// Writes "BM-" plus the number of slots, then one Pattern2String line per slot, moving p
    /// through each and restoring it; three slots give the header "BM-3".
    /// </summary>
    public List<string> SaveProject() {
        List<string> lines = new List<string>();
        int currentPattern = p; //save this and switch back after save
        lines.Add("BM-" + (arrangeSli.maxValue+1));
        for (int i = 0; i < arrangeSli.maxValue+1; i++) {
            p = i;
            lines.Add(Pattern2String());
        }
        p = currentPattern;
        return lines;
    }
   
    /// <summary>
    /// Clears row i and refills it from a Pattern2StringRow string; an empty string leaves it
    /// cleared with its shift as it was. Blocks whose sample is no longer found are skipped.
    /// </summary>
    public void String2PatternRow(string input, int i) {
        ClearRow(i);
        if (!input.Equals(string.Empty)) //if its not the cleared row
        {
            string[] fields = input.Split('#');
            patList[p].shift[i] = float.Parse(fields[0]);
            for (int j = 1; j < fields.Length; j++)
            {
                string[] helper = fields[j].Split(',');
                string[] info = helper[1].Split('_');
                Sample s = GetSample(helper[0]);
                // A sample no longer in the packs leaves its notes out; the rest still loads.
                if (s == null) continue;
                for (int k = 0; k < info.Length; k++)
                {
                    // Note entries may have 5, 8 or 11 fields. The shorter forms get roll 1, speed
                    // 1 and length 25, which is above 24.3 so they are never cut, and tuning,
                    // scale and stored slider 0.
                    string[] ndv = info[k].Split(':');
                    // The colour comes from the stored pitch ratio, so no tuning lookup is needed.
                    Color c = GetHSV(float.Parse(ndv[4]), float.Parse(ndv[3]), true);
                    this.arr[i, int.Parse(ndv[0])].Set(c, s.sprite);
                    if (ndv.Length == 5) { // Nudge : Pan : Volume : Pitch
                        patList[p].noteArr[i, int.Parse(ndv[0])].Create(s, float.Parse(ndv[3]), CheckPanVal(i, float.Parse(ndv[2])), float.Parse(ndv[4]), float.Parse(ndv[1]), c, 1, 1, 25, 0, 0, 0);
                    }
                    else if (ndv.Length == 8) { // Nudge : Pan : Volume : Pitch : Roll : RollSpeed : Length
                        patList[p].noteArr[i, int.Parse(ndv[0])].Create(s, float.Parse(ndv[3]), CheckPanVal(i, float.Parse(ndv[2])), float.Parse(ndv[4]), float.Parse(ndv[1]), c, float.Parse(ndv[5]), float.Parse(ndv[6]), float.Parse(ndv[7]), 0, 0, 0);
                    }
                    else if (ndv.Length == 11) { // Nudge : Pan : Volume : Pitch : Roll : RollSpeed : Length : Tuning : ScaleVal : PitchSli
                        patList[p].noteArr[i, int.Parse(ndv[0])].Create(s, float.Parse(ndv[3]), CheckPanVal(i, float.Parse(ndv[2])), float.Parse(ndv[4]), float.Parse(ndv[1]), c, float.Parse(ndv[5]), float.Parse(ndv[6]), float.Parse(ndv[7]), int.Parse(ndv[8]), int.Parse(ndv[9]), float.Parse(ndv[10]));
                    }
                }
            }
            if (patList[p].shift[i] > 0.98f)
            {
                patList[p].shift[i] = 0.5f;
                rowText[i].text = (mute[i]) ? "M" : "+1/2";
            }
            else if (patList[p].shift[i] > 0.74f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+3/4";
            }
            else if (patList[p].shift[i] > 0.65f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+2/3";
            }
            else if (patList[p].shift[i] > 0.49f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+1/2";
            }
            else if (patList[p].shift[i] > 0.32f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+1/3";
            }
            else if (patList[p].shift[i] > 0.24f)
            {
                rowText[i].text = (mute[i]) ? "M" : "+1/4";
            }
            else
            {
                rowText[i].text = (mute[i]) ? "M" : string.Empty;
            }

        }
    }


    /// <summary>
    /// Clears the current pattern, then rebuilds it from a Pattern2String string; an empty string
    /// leaves it empty with the tempo as it was. The string must hold one ']'-ended part per row
    /// toggle, with the tempo after the last.
    /// </summary>
    public void String2Pattern(string input) {
        Clear();
        
        if (!input.Equals(string.Empty)) 
        {
            string[] rows = input.Split(']');

            // The tempo is set before any notes are built.
            tempoSli.value = float.Parse(rows[rows.Length - 1]);
            for (int i = 0; i < rowSel.Length; i++)
            {
                string[] fields = rows[i].Split('#');
                patList[p].shift[i] = float.Parse(fields[0]);
                for (int j = 1; j < fields.Length; j++)
                {
                    string[] helper = fields[j].Split(',');
                    string[] info = helper[1].Split('_');
                    Sample s = GetSample(helper[0]);
                    // A sample no longer in the packs leaves its notes out; the rest still loads.
                    if (s == null) continue;
                        for (int k = 0; k < info.Length; k++) {
                        string[] ndv = info[k].Split(':');
                        Color c = GetHSV(float.Parse(ndv[4]), float.Parse(ndv[3]), true);
                        this.arr[i, int.Parse(ndv[0])].Set(c, s.sprite);
                        if (ndv.Length == 5) { // Nudge : Pan : Volume : Pitch
                            patList[p].noteArr[i, int.Parse(ndv[0])].Create(s, float.Parse(ndv[3]), CheckPanVal(i, float.Parse(ndv[2])), float.Parse(ndv[4]), float.Parse(ndv[1]), c, 1, 1, 25, 0, 0, 0);
                        }
                        else if (ndv.Length == 8) { // Nudge : Pan : Volume : Pitch : Roll : RollSpeed : Length
                            patList[p].noteArr[i, int.Parse(ndv[0])].Create(s, float.Parse(ndv[3]), CheckPanVal(i, float.Parse(ndv[2])), float.Parse(ndv[4]), float.Parse(ndv[1]), c, float.Parse(ndv[5]), float.Parse(ndv[6]), float.Parse(ndv[7]), 0, 0, 0);
                        }
                        else if (ndv.Length == 11) {
                            patList[p].noteArr[i, int.Parse(ndv[0])].Create(s, float.Parse(ndv[3]), CheckPanVal(i, float.Parse(ndv[2])), float.Parse(ndv[4]), float.Parse(ndv[1]), c, float.Parse(ndv[5]), float.Parse(ndv[6]), float.Parse(ndv[7]), int.Parse(ndv[8]), int.Parse(ndv[9]), float.Parse(ndv[10]));
                        }
                    }
                }
                if (patList[p].shift[i] > 0.98f)
                {
                    patList[p].shift[i] = 0.5f;
                    rowText[i].text = (mute[i]) ? "M" : "+1/2";
                }
                else if (patList[p].shift[i] > 0.74f)
                {
                    rowText[i].text = (mute[i]) ? "M" : "+3/4";
                }
                else if (patList[p].shift[i] > 0.65f)
                {
                    rowText[i].text = (mute[i]) ? "M" : "+2/3";
                }
                else if (patList[p].shift[i] > 0.49f)
                {
                    rowText[i].text = (mute[i]) ? "M" : "+1/2";
                }
                else if (patList[p].shift[i] > 0.32f)
                {
                    rowText[i].text = (mute[i]) ? "M" : "+1/3";
                }
                else if (patList[p].shift[i] > 0.24f)
                {
                    rowText[i].text = (mute[i]) ? "M" : "+1/4";
                }
                else
                {
                    rowText[i].text = (mute[i]) ? "M" : string.Empty;
                }

            }
            
        }
    }

    /// <summary>
    /// Serialises row i alone. With generation true each sample block is just its type, so random
    /// samples can be drawn later; with false it is "clip$Type" so AugmentRow can find the same
    /// sample. The row starts with tempo and shift, pan and volume have one decimal here, and a row
    /// without notes is "blank".
    /// </summary>
    public string GetRowInfo(int i, bool generation = true)
    {
        List<string> newRow = new List<string>();
        for (int j = 0; j < 16; j++)
        {
            if (patList[p].noteArr[i, j].active && !newRow.Contains(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name))
            {
                newRow.Add(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name);
            }
        }
        string rowInfo = string.Empty;
        if (newRow.Count > 0)
        {
            // The tempo is written as the slider holds it, e.g. "120#0.5"; SaveGenPattern writes
            // it without decimals.
            rowInfo = rowInfo + tempoSli.value + "#" + patList[p].shift[i] +"";
            for (int j = 0; j < newRow.Count; j++)
            {
                string[] parse = newRow[j].Split(',');
                if (generation)
                {
                    rowInfo = rowInfo + "#" + parse[1] + ",";
                }
                else { //if were just saving the row
                    rowInfo = rowInfo + "#" + parse[0] + "$" + parse[1] + ",";
                }
                
                for (int k = 0; k < 16; k++)
                {
                    if (patList[p].noteArr[i, k].active && newRow[j].Equals((patList[p].noteArr[i, k].asrc.clip.name + "," + patList[p].noteArr[i, k].sprite.name)))
                        rowInfo = rowInfo + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i, k].asrc.panStereo).ToString("F1") + ":" + patList[p].noteArr[i, k].vol.ToString("F1") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0") + ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1") + ":" + patList[p].noteArr[i, k].length.ToString("F0") + ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
                }
                rowInfo = rowInfo.TrimEnd(new char[] { '_' });
            }
        }
        else {//if its empty only print blank
            rowInfo += "blank";
        }
       
        return rowInfo;
    }

    /// <summary>
    /// Compares the rows' strings joined together with "blank" repeated once per row; only an
    /// all-blank pattern matches, since any row with notes starts with the tempo.
    /// </summary>
    public bool IsPatternEmpty() {
        string rows = string.Empty;
        string blanks = string.Empty;
        bool isEmpty = false;
        for (int i = 0; i < row.Length; i++) {
            rows += GetRowInfo(i, true);
            blanks += "blank";
        }
        if (rows.Equals(blanks))
        {
            isEmpty = true;
        }
        return isEmpty;
    }

    /// <summary>
    /// Appends the current pattern's rows to GenData/&lt;genre&gt;.txt, creating the file when it
    /// is missing; the GenData folder must already exist. Each row with notes becomes
    /// "tempo#shift#Type,notes…", without blocks whose sprite is "User". A row is written only if
    /// its text after the tempo is not already in the file, and each written row adds one to the
    /// PlayerPrefs count "&lt;genre&gt;-lineCount".
    /// </summary>
    public void SaveGenPattern(string genre)
    {     
        if (!System.IO.File.Exists(Application.persistentDataPath + "/GenData/" + genre + ".txt"))
        {
            using (System.IO.File.CreateText(Application.persistentDataPath + "/GenData/" + genre + ".txt"))
            {
            }
        }

        List<string>[] rowArr = new List<string>[rowSel.Length];
        for (int j = 0; j < rowArr.Length; j++)
        {
            rowArr[j] = new List<string>();
        }
        for (int i = 0; i < rowSel.Length; i++)
        {
            for (int j = 0; j < 16; j++)
            {
                if (patList[p].noteArr[i, j].active && !rowArr[i].Contains(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name))
                {
                    rowArr[i].Add(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name);
                }
            }
        }

        string[] rowInfo = new string[rowSel.Length];
        for (int i = 0; i < rowSel.Length; i++)
        {
            if (rowArr[i].Count > 0)
            {
                rowInfo[i] = tempoSli.value.ToString("F0") + "#" + patList[p].shift[i];
                for (int j = 0; j < rowArr[i].Count; j++)
                {
                    string[] parse = rowArr[i][j].Split(',');
                    if (!parse[1].Equals("User")) {
                        rowInfo[i] = rowInfo[i] + "#" + parse[1] + ",";
                        for (int k = 0; k < 16; k++)
                        {
                            if (patList[p].noteArr[i, k].active && rowArr[i][j].Equals((patList[p].noteArr[i, k].asrc.clip.name + "," + patList[p].noteArr[i, k].sprite.name)))
                                rowInfo[i] = rowInfo[i] + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i, k].asrc.panStereo).ToString("F1") + ":" + patList[p].noteArr[i, k].vol.ToString("F1") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0") + ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1") + ":" + patList[p].noteArr[i, k].length.ToString("F0") + ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
                        }
                        rowInfo[i] = rowInfo[i].TrimEnd(new char[] { '_' });
                    }
                }
                // Dropping the tempo makes the same loop at another tempo count as already
                // present.
                string[] newRowSplit = rowInfo[i].Split(new string[] { "#" }, System.StringSplitOptions.None);
                string newNotesStr = string.Empty;
                for (int j = 1; j < newRowSplit.Length; j++) { //clump all notes together without the tempo
                    newNotesStr = newNotesStr + "#" + newRowSplit[j];
                }
                if (!System.IO.File.ReadAllText(Application.persistentDataPath + "/GenData/" + genre + ".txt").Contains(newNotesStr)) { //if the same loop exists, ignore
                    using (System.IO.StreamWriter file = System.IO.File.AppendText(Application.persistentDataPath + "/GenData/" + genre + ".txt"))
                    {
                        file.WriteLine(rowInfo[i]);
                    }
                    Debug.Log("Saved Row: " + i);
                    Debug.Log(newNotesStr);
                    int oldCount = PlayerPrefs.GetInt(genre + "-lineCount");
                    PlayerPrefs.SetInt(genre + "-lineCount", oldCount+1);
                }
            }
        }
        // The train button flashes green once the rows have been handled.
        StartCoroutine(ColorSignal(trainButton, Color.green));
    }

    /// <summary>
    /// Reads the genre from the dropdown's caption text; index 0 hides the train button.
    /// </summary>
    public void GenreDrop()
    {
        currentGenre = genreDrop.gameObject.GetComponentInChildren<Text>().text.ToString();
        if (genreDrop.value == 0)
        {
            trainButton.SetActive(false);
        }
        else
            trainButton.SetActive(true);
    }

    /// <summary>
    /// Generates into the current pattern and pushes the pattern before and after.
    /// </summary>
    public void GenerateButton() {
        string undoArg = Pattern2String();
        Generate(currentGenre);
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// Prefixes every line of the genre file with a random tempo from that genre's range, e.g. 85
    /// to 120 for HipHop, or 120 for a genre without one, then rewrites the file: CreateText
    /// empties it and each line is appended.
    /// </summary>
    public void AddTempoToGenre(string genre) {
        string[] lines = System.IO.File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genre + ".txt");
        float tempo = 120f;
        for (int i = 0; i < lines.Length; i++) {
            if (genre.Equals("HipHop")) {
                tempo = Random.Range(85f, 120f);
            }
            else if (genre.Equals("House")) {
                tempo = Random.Range(110f, 130f);
            }
            else if (genre.Equals("Trap")) {
                tempo = Random.Range(110f, 150f);
            }
            else if (genre.Equals("IDM")) {
                tempo = Random.Range(90f, 190f);
            }
            else if (genre.Equals("Footwork")) {
                tempo = Random.Range(145f, 165f);
            }
            else if (genre.Equals("Drum & Bass")) {
                tempo = Random.Range(160f, 195f);
            }
            else if (genre.Equals("Random"))
            {
                tempo = Random.Range(80f, 200f);
            }
           
            lines[i] = tempo.ToString("F0") + "#" + lines[i];
        }
        using (System.IO.File.CreateText(Application.persistentDataPath + "/GenData/" + genre + ".txt")) //write empty file
        {
        }

        for (int i = 0; i < lines.Length; i++) {
            using (System.IO.StreamWriter file = System.IO.File.AppendText(Application.persistentDataPath + "/GenData/" + genre + ".txt"))
            {
                file.WriteLine(lines[i]);
            }
        }
    }

    /// <summary>
    /// Deletes the notes in row i and clears their cells; empty cells are left alone.
    /// </summary>
    public void ClearRow(int i)
    {
        for (int j = 0; j < 16; j++)
        {
            if (patList[p].noteArr[i, j].active)
            {
                patList[p].noteArr[i, j].Delete();
                arr[i, j].Reset();
                arr[i, j].tog.isOn = false;
            }
        }
    }

    /// <summary>
    /// Clears every selected row, pushing the pattern before and after.
    /// </summary>
    public void ClearSelectedRows()
    {
        string undoArg = Pattern2String();
        for (int i = 0; i < row.Length; i++)
        {
            if (rowSel[i].isOn)
            {
                ClearRow(i);
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// Clears the current pattern with a before and after snapshot pushed around it.
    /// </summary>
    public void ClearAllButton()
    {
        string undoArg = Pattern2String();
        Clear();
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
    }

    /// <summary>
    /// Clears each pattern up to the slider's top, then goes back to slot 0 with a top of 0; the
    /// pattern objects stay in patList.
    /// </summary>
    public void ClearAll()
    {
        for (int i = 0; i < arrangeSli.maxValue+1; i++) {
            p = i;
            Clear();
        }
        p = 0;
        arrangeSli.maxValue = 0;
    }

    /// <summary>
    /// Loads a project's pattern strings: trims slots above the new count, clears everything, adds
    /// patterns until patList has one per string, sets the slider's top to count − 1 and loads the
    /// strings after one second.
    /// </summary>
    public void OpenProject(string[] patterns) {
        while (arrangeSli.maxValue > patterns.Length) {
            patList[(int)arrangeSli.maxValue].Delete();
            arrangeSli.maxValue--;
        }
        ClearAll();
        for (int i = 1; i <= patterns.Length; i++) {
            if (patList.Count < i) {
                GameObject g = new GameObject();
                patList.Insert(i - 1, g.AddComponent<BM_Pattern>());
            }
        }
        arrangeSli.maxValue = patterns.Length-1;
        StartCoroutine(FinishOpeningProject(patterns));
    }

    /// <summary>
    /// Loads each string into its slot by moving p, then restores p, which ClearAll left at 0, and
    /// redraws the grid.
    /// </summary>
    IEnumerator FinishOpeningProject(string[] patterns) {
        yield return new WaitForSeconds(1);
        int savePage = p;
        for (int i = 0; i < patterns.Length; i++) {
            p = i;
            String2Pattern(patterns[i]);
        }
        p = savePage;
        SwitchPattern();
    }

    /// <summary>
    /// Judges two generation rows ("tempo#shift#Type,notes#…") too alike for one pattern. A missing
    /// or blank previous row is never similar, and the same shift with the same first block, notes
    /// included, always is. Otherwise it scores one for the same shift and one per type in next
    /// also found in prev, and more than one point is similar: different shifts but both holding
    /// Kick and Hat score 2.
    /// </summary>
    public bool Rows2Similar(string next, string prev = null) {
        if (prev == null || prev.Equals("blank")) {
            return false;
        } else {
            List<string> tempNext = new List<string>();
            List<string> tempPrev = new List<string>();
            int counter = 0;
            string[] infoPrev = prev.Split(new string[] { "#" }, System.StringSplitOptions.None);  //contents of previous row
            string[] infoNext = next.Split(new string[] { "#" }, System.StringSplitOptions.None);  //contents of next row

            // Joining fields 1 and 2 compares the shift and the whole first block, type and notes
            // together.
            if ((infoNext[1] + infoNext[2]).Equals(infoPrev[1] + infoPrev[2])) { //exact sample on same step
                return true;
            }
                
            if (infoPrev[1].Equals(infoNext[1])) //if the shifts are the same shift
                counter++;
            

            for (int i = 2; i < infoPrev.Length; i++) { //kick and noteinfo
                string[] helper = infoPrev[i].Split(','); //make pattern without nudge/vol/pitch info
                tempPrev.Add(helper[0]);
            }
            for (int i = 2; i < infoNext.Length; i++)
            {
                string[] helper = infoNext[i].Split(',');
                tempNext.Add(helper[0]);
            }
            foreach (string s in tempNext) {
                if (tempPrev.Contains(s)) {
                    counter++;
                }
            }
            if (counter > 1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// With genType 1 it rejects rows containing Synth or Tone, and with genType 2 rows containing
    /// drums. With genType 0 nothing is rejected.
    /// </summary>
    public bool HasSynthOrTone(string pattern) {
        if (genType == 0)
            return false;
        List<string> types = new List<string>();
        string[] info = pattern.Split(new string[] { "#" }, System.StringSplitOptions.None);

        // Sample types are the text before ',' in each block from field 2 on.
        for (int i = 2; i < info.Length; i++)
        { //kick and noteinfo
            string[] helper = info[i].Split(','); //make pattern without nudge/vol/pitch info
            types.Add(helper[0]);
        }
        if (genType == 1) //melodic
        {
            foreach (string s in types)
            {
                if (s.Equals("Synth") || s.Equals("Tone"))
                {
                    return true;
                }
            }
        } else { //drums
            foreach (string s in types)
            {
                if (s.Equals("Kick") || s.Equals("Snare") || s.Equals("Hat") || s.Equals("Tom") || s.Equals("Clap") || s.Equals("Perc") || s.Equals("Vocal") || s.Equals("Cymbal") || s.Equals("Other") || s.Equals("User"))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fills rows from lines of genre files and restarts playback. All rows, or only the selected
    /// ones when that toggle is on, get a random line drawn until it passes HasSynthOrTone and is
    /// not like other rows; each line is applied through AugmentRow when augmentation is on or as
    /// it stands otherwise. With tempo adjustment on, the tempo of the last applied row is used.
    /// </summary>
    public void Generate(string genre)  
    {
        // With every genre file empty, Mixed Genre has no line to draw and would look forever.
        if (genre.Equals("Mixed Genre") && genreDrop.options.FindIndex(1, o => System.IO.File.ReadAllLines(Application.persistentDataPath + "/GenData/" + o.text + ".txt").Length > 0) < 0) {
            return;
        }
        // gc.Stop(false) is called before any row is replaced and gc.Play after the last.
        gc.Stop(false);
        string[] lines = new string[0];
        if (!genre.Equals("Mixed Genre")) {         
            lines = System.IO.File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genre + ".txt");
            // A single genre needs at least six lines; with fewer, messages.GenUpgradeOpen or
            // f.UpdateGenerationFiles(true) is called, depending on a PlayerPrefs key, and nothing
            // is generated.
            if (lines.Length < 6) {
                if (!PlayerPrefs.HasKey(f.iap.product_generation_upgrade_01)) { //bandaging
                    messages.GenUpgradeOpen();
                } else {
                    f.UpdateGenerationFiles(true);
                }
                return;
            }
        }
        string[] newRow = new string[rowSel.Length];
        float tempo = 120;
        if (!selectedRows.isOn)
        {
            for (int i = 0; i < rowSel.Length; i++)
            {
                // Mixed Genre picks a random genre file for each row, skipping dropdown index 0
                // and retrying until a file has lines; the check at the top makes sure one has.
                if (genre.Equals("Mixed Genre"))
                {
                    do
                    {
                        lines = System.IO.File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genreDrop.options[Random.Range(1, genreDrop.options.Count)].text + ".txt");
                    } while (lines.Length == 0);
                }
                // With this toggle off the new notes are laid over whatever the row already holds.
                if (clearPreviousPatTog.isOn)
                {
                    ClearRow(i);
                }

                // Up to 750 draws, each compared with up to five rows before it; if every draw is
                // rejected the last one is used anyway.
                int count = 0;
                do
                {
                    newRow[i] = lines[Random.Range(0, lines.Length)];
                    count++;
                } while (count < 750 && (HasSynthOrTone(newRow[i]) || i > 0 && Rows2Similar(newRow[i], newRow[i - 1]) || i > 1 && (Rows2Similar(newRow[i], newRow[i - 1]) || Rows2Similar(newRow[i], newRow[i - 2])) || i > 2 && (Rows2Similar(newRow[i], newRow[i - 1]) || Rows2Similar(newRow[i], newRow[i - 2]) || Rows2Similar(newRow[i], newRow[i - 3])) || i > 3 && (Rows2Similar(newRow[i], newRow[i - 1]) || Rows2Similar(newRow[i], newRow[i - 2]) || Rows2Similar(newRow[i], newRow[i - 3]) || Rows2Similar(newRow[i], newRow[i - 4])) || i > 4 && (Rows2Similar(newRow[i], newRow[i - 1]) || Rows2Similar(newRow[i], newRow[i - 2]) || Rows2Similar(newRow[i], newRow[i - 3]) || Rows2Similar(newRow[i], newRow[i - 4]) || Rows2Similar(newRow[i], newRow[i - 5]))));

                if (augmentation.isOn)
                {
                    tempo = AugmentRow(newRow[i], i, true);
                }
                else {
                    tempo = ApplyString2Row4Generation(newRow[i], i);
                }
            }
            // Only the tempo returned by the last row reaches the slider.
            if (adjustTempoTog.isOn) {
                tempoSli.value = tempo;
            }
        }
        else
        {
            // The current rows are read after any clearing, so new rows are compared with what
            // stays in the grid.
            string[] rowsGot = new string[rowSel.Length];

            for (int i = 0; i < rowSel.Length; i++)
            {
                if (clearPreviousPatTog.isOn && rowSel[i].isOn)
                {
                    ClearRow(i);
                }
                rowsGot[i] = GetRowInfo(i, true);
            }

            for (int i = 0; i < rowSel.Length; i++)
            {
                if (rowSel[i].isOn)
                {
                    if (genre.Equals("Mixed Genre"))
                    {
                        Debug.Log("Row: " + i);
                        do
                        {
                            lines = System.IO.File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genreDrop.options[Random.Range(1, genreDrop.options.Count)].text + ".txt");
                        } while (lines.Length == 0);
                    }
                    // Up to 1500 draws, each compared with rowsGot[0] to rowsGot[5], so this path
                    // needs at least six rows.
                    int count = 0;
                    do
                    {
                        newRow[i] = lines[Random.Range(0, lines.Length)];
                        count++;
                    } while (count < 1500 && (HasSynthOrTone(newRow[i]) || Rows2Similar(newRow[i], rowsGot[0]) || Rows2Similar(newRow[i], rowsGot[1]) || Rows2Similar(newRow[i], rowsGot[2]) || Rows2Similar(newRow[i], rowsGot[3]) || Rows2Similar(newRow[i], rowsGot[4]) || Rows2Similar(newRow[i], rowsGot[5])));

                    rowsGot[i] = newRow[i]; //so it doesnt generate the same row twice

                    if (augmentation.isOn)
                    {
                        tempo = AugmentRow(newRow[i], i, true);
                    }
                    else {
                        tempo = ApplyString2Row4Generation(newRow[i], i);
                    }
                }
            }
            if (adjustTempoTog.isOn) {
                tempoSli.value = tempo;
            }
        }
        gc.Play();
    }

    /// <summary>
    /// Writes a generation line into row i without clearing it: field 1 is the shift, each later
    /// block gets a random sample of its type, and notes with 5, 8 or 11 fields are built as in
    /// String2Pattern. Returns the tempo in field 0.
    /// </summary>
    public float ApplyString2Row4Generation(string newRow, int i)
    {
         string[] fields = newRow.Split(new string[] { "#" }, System.StringSplitOptions.None);
          patList[p].shift[i] = float.Parse(fields[1]);
           for (int j = 2; j < fields.Length; j++)
           {
               string[] helper = fields[j].Split(',');
               string[] info = helper[1].Split('_');
               Sample s = GetRandomSampleFromType(helper[0]);
               for (int k = 0; k < info.Length; k++)
               {
                   string[] ndv = info[k].Split(':');
                   if (ndv.Length == 5)
                   {
                       int step = int.Parse(ndv[0]);
                       float nudge = float.Parse(ndv[1]), pan = float.Parse(ndv[2]), vol = float.Parse(ndv[3]), pitch = float.Parse(ndv[4]);
                       Color col = GetHSV(pitch, vol, true);
                       this.arr[i, step].Set(col, s.sprite);
                       patList[p].noteArr[i, step].Create(s, vol, CheckPanVal(i, pan), pitch, nudge, col, 1, 1, 25, 0, 0, 0);
                   }
                   else if (ndv.Length == 8)
                   {
                       int step = int.Parse(ndv[0]);
                       float nudge = float.Parse(ndv[1]), pan = float.Parse(ndv[2]), vol = float.Parse(ndv[3]), pitch = float.Parse(ndv[4]), roll = float.Parse(ndv[5]), speed = float.Parse(ndv[6]), length = float.Parse(ndv[7]);
                       Color col = GetHSV(pitch, vol, true);
                       this.arr[i, step].Set(col, s.sprite);
                       patList[p].noteArr[i, step].Create(s, vol, CheckPanVal(i, pan), pitch, nudge, col, roll, speed, length, 0, 0, 0);
                   }
                   else if (ndv.Length == 11)
                   {
                       int step = int.Parse(ndv[0]), tuning = int.Parse(ndv[8]), scaleVal = int.Parse(ndv[9]);
                       float nudge = float.Parse(ndv[1]), pan = float.Parse(ndv[2]), vol = float.Parse(ndv[3]), pitch = float.Parse(ndv[4]), roll = float.Parse(ndv[5]), speed = float.Parse(ndv[6]), length = float.Parse(ndv[7]), pitchSliVal = float.Parse(ndv[10]);
                       Color col = GetHSV(pitch, vol, true);
                       this.arr[i, step].Set(col, s.sprite);
                       patList[p].noteArr[i, step].Create(s, vol, CheckPanVal(i, pan), pitch, nudge, col, roll, speed, length, tuning, scaleVal, pitchSliVal);
                   }
               }
           }
           if (patList[p].shift[i] > 0.98f)
           {
               patList[p].shift[i] = 0.5f;
               rowText[i].text = (mute[i]) ? "M" : "+1/2";
           }
           else if (patList[p].shift[i] > 0.74f)
           {
               rowText[i].text = (mute[i]) ? "M" : "+3/4";
           }
           else if (patList[p].shift[i] > 0.65f)
           {
               rowText[i].text = (mute[i]) ? "M" : "+2/3";
           }
           else if (patList[p].shift[i] > 0.49f)
           {
               rowText[i].text = (mute[i]) ? "M" : "+1/2";
           }
           else if (patList[p].shift[i] > 0.32f)
           {
               rowText[i].text = (mute[i]) ? "M" : "+1/3";
           }
           else if (patList[p].shift[i] > 0.24f)
           {
               rowText[i].text = (mute[i]) ? "M" : "+1/4";
           }
           else
           {
               rowText[i].text = (mute[i]) ? "M" : string.Empty;
           }
        return float.Parse(fields[0]);
    }

    /// <summary>
    /// Reworks each selected row in place: it is serialised with its exact samples, cleared and
    /// rebuilt by AugmentRow without drawing new samples. Playback is stopped around it and the
    /// pattern before and after is pushed.
    /// </summary>
    public void Modify() {
        gc.Stop(false);
        string undoArg = Pattern2String();
        for (int i = 0; i < row.Length; i++) {
            if (rowSel[i].isOn) {
                string newRow = GetRowInfo(i, false);
                ClearRow(i);
                if (!newRow.Equals("blank")) {
                    AugmentRow(newRow, i, false);
                }
            }
        }
        string redoArg = Pattern2String();
        gc.UndoPush(new UndoRedo.Function(String2Pattern), undoArg, redoArg);
        gc.Play();
    }

    /// <summary>
    /// Swaps two notes through tempNote and redraws both cells.
    /// </summary>
    public void SwapNotes(int i1, int j1, int i2, int j2) {
        tempNote.Assign(patList[p].noteArr[i1, j1]);
        patList[p].noteArr[i1, j1].Assign(patList[p].noteArr[i2, j2]);
        arr[i1, j1].Set(patList[p].noteArr[i2, j2].color, patList[p].noteArr[i2, j2].sprite);
        patList[p].noteArr[i2, j2].Assign(tempNote);
        arr[i2, j2].Set(tempNote.color, tempNote.sprite);
    }

    /// <summary>
    /// Draws a random sample of the given type, drawing again while its clip is on a bad list, ten
    /// draws at most, the tenth kept even if listed. Any other type draws from user samples when
    /// there are any and from others otherwise.
    /// </summary>
    public Sample GetRandomSampleFromType(string type)
    { int count = 0;
        Sample s;
        do {
            count++;
            if (type.Equals("Kick"))
            {
                s = f.kicks[Random.Range(0, f.kicks.Count)];
            }
            else if (type.Equals("Snare"))
            {
                s = f.snares[Random.Range(0, f.snares.Count)];
            }
            else if (type.Equals("Hat"))
            {
                s = f.hats[Random.Range(0, f.hats.Count)];
            }
            else if (type.Equals("Tom"))
            {
                s = f.toms[Random.Range(0, f.toms.Count)];
            }
            else if (type.Equals("Clap"))
            {
                s = f.claps[Random.Range(0, f.claps.Count)];
            }
            else if (type.Equals("Perc"))
            {
                s = f.percs[Random.Range(0, f.percs.Count)];
            }
            else if (type.Equals("Synth"))
            {
                s = f.synths[Random.Range(0, f.synths.Count)];
            }
            else if (type.Equals("Tone"))
            {
                s = f.tones[Random.Range(0, f.tones.Count)];
            }
            else if (type.Equals("Vocal"))
            {
                s = f.vocals[Random.Range(0, f.vocals.Count)];
            }
            else if (type.Equals("Cymbal"))
            {
                s = f.cymbals[Random.Range(0, f.cymbals.Count)];
            }
            else if (type.Equals("Other"))
            {
                s = f.others[Random.Range(0, f.others.Count)];
            }
            else if (f.users.Count > 0)
            {
                s = f.users[Random.Range(0, f.users.Count)];
            }
            else
            { //for cases of removing users
                s = f.others[Random.Range(0, f.others.Count)];
            }
        } while (CheckSampleBadList(s.clip.name) && count < 10);
        return s;
    }

    /// <summary>
    /// Clip names generation avoids: generalBad for every genre but Other-None, the rest for one
    /// genre each.
    /// </summary>
    public string[] generalBad;
    public string[] houseTechBad;
    public string[] hipHopBad;
    public string[] trapBad;
    public string[] drumBassBad;
    public string[] IDMBad;
    public string[] jukeFootBad;
    public string[] downtempBad;
    public string[] dubDubBad;
    public string[] garageBad;
    public string[] moombahBad;
    public string[] tranceBad;
    public string[] hardcoreBad;

    /// <summary>
    /// Other-None accepts every clip; any other genre rejects clips in generalBad, Mixed Genre
    /// stops there, and the named genres also check their own list.
    /// </summary>
    private bool CheckSampleBadList(string name) {
        if (currentGenre.Equals("Other-None"))
        {
            return false;
        }
        for (int i = 0; i < generalBad.Length; i++)
        {
            if (generalBad[i].Equals(name)) { 
                return true;
            }
        }
        string[] badlist = null;
        if (currentGenre.Equals("Mixed Genre")) {
            return false;
        }
        else if (currentGenre.Equals("House-Techno"))
        {
            badlist = houseTechBad;
        }
        else if (currentGenre.Equals("HipHop"))
        {
            badlist = hipHopBad;
        }
        else if (currentGenre.Equals("Trap"))
        {
            badlist = trapBad;
        }
        else if (currentGenre.Equals("Drum & Bass"))
        {
            badlist = drumBassBad;
        }
        else if (currentGenre.Equals("IDM"))
        {
            badlist = IDMBad;
        }
        else if (currentGenre.Equals("Juke-Footwork"))
        {
            badlist = jukeFootBad;
        }
        else if (currentGenre.Equals("Downtempo"))
        {
            badlist = downtempBad;
        }
        else if (currentGenre.Equals("Dub-Dubstep"))
        {
            badlist = dubDubBad;
        }
        else if (currentGenre.Equals("Garage"))
        {
            badlist = garageBad;
        }
        else if (currentGenre.Equals("Moombahton"))
        {
            badlist = moombahBad;
        }
        else if (currentGenre.Equals("Trance"))
        {
            badlist = tranceBad;
        }
        else if (currentGenre.Equals("Hardcore"))
        {
            badlist = hardcoreBad;
        }

        for (int i= 0; i < badlist.Length; i++)
        {
            if (badlist[i].Equals(name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the pan of all sixteen sources in the row, with or without notes.
    /// </summary>
    public void PanRow(int row, float val) {
        for (int i = 0; i < 16; i++) {
            patList[p].noteArr[row, i].asrc.panStereo = val;
        }
    }

    /// <summary>
    /// Returns the pan slider's value; row is not used.
    /// </summary>
    public float GetPan(int row) {
        return panSli.value;
    }

    /// <summary>
    /// Returns val unchanged; every loader passes the stored pan through here.
    /// </summary>
    public float CheckPanVal(int row, float val) {
        return val;
    }

    /// <summary>
    /// Returns val unchanged; every serialiser passes the source pan through here.
    /// </summary>
    public float SaveGetPan(float val) {
        return val;
    }

    /// <summary>
    /// Rebuilds row i from a GetRowInfo-style string, varying it through augment. With generation
    /// true each block gets a random sample of its type; otherwise its "clip$Type" finds the exact
    /// sample and the type is taken after '$'. The notes are read into lists, which augment may
    /// replace, then built at the listed positions. Returns the tempo in field 0.
    /// </summary>
    public float AugmentRow(string input, int i, bool generation = true) {
        Debug.Log("AugementRow " + i);
        string[] fields = input.Split(new string[] { "#" }, System.StringSplitOptions.None);
        // fields[1] is the shift field here; the tempo in fields[0] is returned at the end.
        patList[p].shift[i] = float.Parse(fields[1]);
        for (int j = 2; j < fields.Length; j++)
        {
            List<int> posList = new List<int>();
            List<float> nudgeList = new List<float>();
            List<float> panList = new List<float>();
            List<float> volList = new List<float>();
            List<float> pitchList = new List<float>();

            List<float> rollList = new List<float>();
            List<float> rollSpeedList = new List<float>();
            List<float> lengthList = new List<float>();

            List<int> tuningList = new List<int>();
            List<int> scaleList = new List<int>();
            List<float> pitchSliList = new List<float>();

            string[] helper = fields[j].Split(',');
            string sampleType = helper[0];

            Sample s;
            if (generation)
            {
                s = GetRandomSampleFromType(sampleType);
            }
            else {
                s = GetSample(sampleType);
                string[] args = sampleType.Split('$');
                sampleType = args[1];
            }

            string[] info = helper[1].Split('_');
            for (int k = 0; k < info.Length; k++)
            {
                string[] ndv = info[k].Split(':');
                posList.Add(int.Parse(ndv[0]));
                nudgeList.Add(float.Parse(ndv[1]));
                panList.Add(float.Parse(ndv[2]));
                volList.Add(float.Parse(ndv[3]));
                pitchList.Add(float.Parse(ndv[4]));
                if (ndv.Length > 5) {
                    rollList.Add(float.Parse(ndv[5]));
                    rollSpeedList.Add(float.Parse(ndv[6]));
                    lengthList.Add(float.Parse(ndv[7]));
                }
                if (ndv.Length > 8) {
                    tuningList.Add(int.Parse(ndv[8]));
                    scaleList.Add(int.Parse(ndv[9]));
                    pitchSliList.Add(float.Parse(ndv[10]));
                    // Rolled once for each 11-field note with chance 30 in 100; a hit passes the
                    // lists read so far to augment.PitchAndPitchSli and keeps the lists it
                    // returns.
                    if (Random.Range(0, 100) < 30) { //probability for changing all the notes in one row at the same tune/octave
                        List<float>[] temp = augment.PitchAndPitchSli(pitchList, tuningList, scaleList, pitchSliList, sampleType);
                        pitchList = temp[0];
                        pitchSliList = temp[1];
                    }
                }
            }
            Debug.Log("Sample: " + j + " Name: " + s.clip.name);

            // Positions and volumes are each replaced with chance 30 in 100 per block, by
            // augment.Position and augment.Volume.
            if (Random.Range(0, 100) < 30) {
                posList = augment.Position(posList, sampleType);
            }
            if (Random.Range(0, 100) < 30) {
                volList = augment.Volume(volList, sampleType);
            }
            
            // Notes are built at posList[k], so a replaced position list moves them; the field
            // count of the original entry still picks which values are used.
            for (int k = 0; k < info.Length; k++)
            {
                string[] ndv = info[k].Split(':');
                Color c = GetHSV(pitchList[k], volList[k], true);
                this.arr[i, posList[k]].Set(c, s.sprite);
                if (ndv.Length == 5)
                { // Nudge : Pan : Volume : Pitch
                    patList[p].noteArr[i, posList[k]].Create(s, volList[k], CheckPanVal(i, panList[k]), pitchList[k], nudgeList[k], c, 1, 1, 25, 0, 0, 0);
                }
                else if (ndv.Length == 8)
                { // Nudge : Pan : Volume : Pitch : Roll : RollSpeed : Length
                    patList[p].noteArr[i, posList[k]].Create(s, volList[k], CheckPanVal(i, panList[k]), pitchList[k], nudgeList[k], c, rollList[k], rollSpeedList[k], lengthList[k], 0, 0, 0);
                }
                else if (ndv.Length == 11)
                { // Nudge : Pan : Volume : Pitch : Roll : RollSpeed : Length : Tuning : ScaleVal : PitchSli
                    patList[p].noteArr[i, posList[k]].Create(s, volList[k], CheckPanVal(i, panList[k]), pitchList[k], nudgeList[k], c, rollList[k], rollSpeedList[k], lengthList[k], tuningList[k], scaleList[k], pitchSliList[k]);
                }
            }

        }
        if (patList[p].shift[i] > 0.98f)
        {
            patList[p].shift[i] = 0.5f;
            rowText[i].text = (mute[i]) ? "M" : "+1/2";
        }
        else if (patList[p].shift[i] > 0.74f)
        {
            rowText[i].text = (mute[i]) ? "M" : "+3/4";
        }
        else if (patList[p].shift[i] > 0.65f)
        {
            rowText[i].text = (mute[i]) ? "M" : "+2/3";
        }
        else if (patList[p].shift[i] > 0.49f)
        {
            rowText[i].text = (mute[i]) ? "M" : "+1/2";
        }
        else if (patList[p].shift[i] > 0.32f)
        {
            rowText[i].text = (mute[i]) ? "M" : "+1/3";
        }
        else if (patList[p].shift[i] > 0.24f)
        {
            rowText[i].text = (mute[i]) ? "M" : "+1/4";
        }
        else
        {
            rowText[i].text = (mute[i]) ? "M" : string.Empty;
        }
        return float.Parse(fields[0]);
    }

    /// <summary>
    /// Whether Extend has enlarged the scroll view.
    /// </summary>
    bool extended = false;

    public Augment augment;
    
    public RectTransform scrollView;

    /// <summary>
    /// Toggles the enlarged view: extending lowers the scroll view's bottom by 70, flips the arrow
    /// image and resets the scroll content and slider; collapsing puts the offset and image back.
    /// </summary>
    public void Extend() {
        if (!extended) {
            extended = true;
            scrollView.offsetMin = new Vector2(0, -70);
            extendedImage.transform.rotation = new Quaternion(180, 0, 0, 0);
            scrollViewContent.anchoredPosition = Vector2.zero;
            scrollViewSlider.size = 1;
            scrollViewSlider.value = 0;
        } else {
            extended = false;
            scrollView.offsetMin = new Vector2(0, 0);
            extendedImage.transform.rotation = Quaternion.identity;     
        }
    }
    /// <summary>
    /// Update moves it to x = 3 + 33.9 × step; Stop puts it back at 3.
    /// </summary>
    public RectTransform timeMarker;
    private Vector3 scale;
    public Image extendedImage;

    public GameObject extendedButton;
    /// <summary>
    /// Collapsed, the extend button shows only while the scroll slider is below 0.01; extended, the
    /// slider is held at value 0 and size 1.
    /// </summary>
    public void ExtendSlider(float val)
    {
        if (!extended)
        {
            if (val < 0.01f)
                extendedButton.SetActive(true);
            else
                extendedButton.SetActive(false);
        } else{
            scrollViewSlider.value = 0;
            scrollViewSlider.size = 1;
        }
    }
    public Message messages;

    public InputField exportAs;
    /// <summary>
    /// Clears the selection when the create-mode toggle turns on.
    /// </summary>
    public void SelectNoneForCreateMode(bool x) {
        if (x) {
            SelectNone();
        }
    }

    public Text soloButtonText;
    public Scrollbar scrollViewSlider;
    public RectTransform scrollViewContent;
}

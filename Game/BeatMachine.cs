/*
 * Runs a 16-step sequencer grid on Unity's DSP audio clock. Update schedules each step's notes,
 * roll repeats and note-end fades slightly ahead of time from patList[p], while UI callbacks edit
 * the notes of the cells whose toggles are on. Patterns live as BM_Pattern objects chosen by the
 * arrange slider, and are turned into and out of delimited strings (Pattern2String,
 * String2Pattern) for saving, copying and undo. Nearly every edit passes a before/after string
 * pair to gc.UndoPush together with a UR_ method that parses such a string back into controls or
 * notes. Generation draws stored rows from per-genre text files under persistentDataPath/GenData,
 * gives each group a random sample of the same type, and can vary them through augment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class BeatMachine : MonoBehaviour {

	public Record rec;
	public Files f;

	public GameObject sampButton;
	public Sprite kickImg, snareImg, hatImg, tomImg, clapImg, percImg, synthImg, toneImg, vocalImg, cymbalImg, otherImg, userImg, errorImg;
	/// <summary>
	/// Sample list the sample slider indexes into; PackChoiceDropdown points it at one pack's
	/// samples or at one type list.
	/// </summary>
	public List<Sample> curList;
	/// <summary>
	/// Sample given to new notes and applied to selected notes by PlaySample and SampleSlider; a
	/// Sample with a null clip means none is loaded, and note creation checks samp.clip first.
	/// </summary>
	public Sample samp = new Sample(null);
	public Toggle byPack;
	public Dropdown beatMachDrop;
	public Slider sampSli;
	public AudioSource sampSrc;
	
	public Slider pitchSli, nudgeSli, levelSli, panSli, tempoSli, rollSli, lengthSli, shiftSli;
	/// <summary>
	/// DSP time at which step x will sound; Update schedules that step once the clock is within 0.2
	/// s of it, then moves this forward by one step length.
	/// </summary>
	private double nextEventTime16;
	/// <summary>
	/// Step column, 0 to 15, that Update schedules next; Stop puts it back to 0.
	/// </summary>
	private int x;
	private float bpm = 120f;
	public bool running;
	/// <summary>
	/// Seconds per step, recomputed as 30 / bpm at every step: 120 bpm gives 0.25 s, so one 16-step
	/// pattern lasts 4 s.
	/// </summary>
	private float stepLength;
	private double delay;

	/// <summary>
	/// Index into patList of the pattern shown on the grid; edits, saving and parsing all read
	/// patList[p], and SaveProject, IsSongEmpty, ClearAll and FinishOpeningProject point it at each
	/// pattern in turn.
	/// </summary>
	private int p;
	/// <summary>
	/// Pattern index stored by CopyPattern; -1 means nothing has been copied yet, and PastePattern
	/// then does nothing.
	/// </summary>
	private int copyPatternNum = -1;
	public Slider arrangeSli;
	/// <summary>
	/// One BM_Pattern per arrangement slot, slot index equal to the arrange slider value; Awake
	/// adds the first one.
	/// </summary>
	private List<BM_Pattern> patList = new List<BM_Pattern>();

	public Toggle createModeTog;
	public Toggle loadSoundTog;
	/// <summary>
	/// Set by TogPointerDown and cleared 0.5 s later or by TogFunc; TogFunc uses it to tell a
	/// pressed toggle change from one made in code.
	/// </summary>
	private bool pointerWasDown;
	/// <summary>
	/// Frame counter for the load-sound blink in LoadSoundColorToggle.
	/// </summary>
	private int blinkCount;
	public Button playOnBut;
	/// <summary>
	/// What happens when the grid wraps past step 15: 0 repeats the pattern, 1 advances through the
	/// arrangement once, 2 loops back to pattern 0; PlayOn cycles it.
	/// </summary>
	private int playChoice;
	public Toggle glitch;




	/// <summary>
	/// Row objects whose first 16 children hold the BM_Tog cells; Awake reads them into arr.
	/// </summary>
	public GameObject[] row;
	/// <summary>
	/// Grid cell controls indexed [row, step], filled in Awake; t.i and t.j of each cell index the
	/// same note in noteArr.
	/// </summary>
	private BM_Tog[,] arr;
	public Toggle[] rowSel;
	public Text[] rowText;
	/// <summary>
	/// Per-row mute flags; Update skips muted rows, and row labels show M instead of the shift text
	/// while set.
	/// </summary>
	private bool[] mute;

	/// <summary>
	/// Last committed control values: each PU_ method pushes its old value from here and then
	/// stores the new one, and each UR_ method refreshes it after applying a value.
	/// </summary>
	private float beforeTempo, beforeLevel, beforeRoll, beforeLength, beforePitch, beforeNudge, beforePan, beforeSamp, 
	beforeArrange, beforeRollSpeed;
	private int beforePack, beforeTuning, beforeScale;

	public Dropdown genreDrop;
	public Toggle adjustTempoTog, clearPreviousPatTog, selectedRows, augmentation;
	private string currentGenre = "Mixed Genre";
	public bool firstTimeDrop;

	[HideInInspector]
	public bool isExporting;
	/// <summary>
	/// playChoice saved by Export and put back when HandlePatternSwitch finishes the export.
	/// </summary>
	private int prevPlayChoice;
	public GameObject overlay;
	public GlobalControls gc;
	/// <summary>
	/// Scratch note that SwapNotes copies through.
	/// </summary>
	public BM_Note tempNote;

	/// <summary>
	/// Repeat count of the note being scheduled in Update.
	/// </summary>
	float rollCount;
	public GameObject rollSourcesObject;
	/// <summary>
	/// Eight extra sources per row for roll repeats, taken in turn through rollIndex; the fixed
	/// first dimension of 6 limits how many rows Awake can fill.
	/// </summary>
	public AudioSource[,] rolls = new AudioSource[6,8];
	public Effects fx;
	/// <summary>
	/// Next column of rolls to take, cycling 0 to 7; it is one counter shared by all rows.
	/// </summary>
	int rollIndex;

	private double time;
	string copyRow = "";
	private string patternSave;
	private string before;

	/// <summary>
	/// Pending timed events, each compared against the DSP clock in Update and removed once its
	/// time has passed.
	/// </summary>
	private List<BM_TimeEvent> eventScale = new List<BM_TimeEvent>();
	private List<BM_TimeEvent> eventKillNote = new List<BM_TimeEvent>();
	private List<BM_TimeEvent> eventKillRoll = new List<BM_TimeEvent>();
	private List<BM_TimeEvent> moveMarker = new List<BM_TimeEvent>();
	/// <summary>
	/// Sources being faded down by FixedUpdate, each with the volume to restore when it reaches
	/// zero.
	/// </summary>
	private List<BM_Fade> fadingSources = new List<BM_Fade>();

	/// <summary>
	/// True while the Solo button will solo the selected rows; false while its next press unmutes
	/// every row.
	/// </summary>
	private bool solo = true;
	public GameObject trainButton;
	private bool justTuning;
	public Dropdown scaleDrop, tuningDrop;
	public Text pitchHandleText;
	/// <summary>
	/// Set while ArrangeSlider's delayed insertion of a new pattern is pending, so a second slider
	/// change cannot insert another one meanwhile.
	/// </summary>
	private bool busyProcessing;

	public Augment augment;
	public RectTransform scrollView, helpDocsScrollView;
	private bool extended;
	public Image extendedImage;
	public GameObject extendedButton;
	public RectTransform timeMarker;
	/// <summary>
	/// Size a cell shrinks to for 0.15 s when its note sounds.
	/// </summary>
	private Vector3 scale;
	public Toggle[] rollSpeedTogs = new Toggle[3];
	/// <summary>
	/// Roll speed for new notes and for the speed toggles: 0.5, 1 or 2.
	/// </summary>
	private float rollSpeed = 1f;

	public Message messages;

	// BadLists
	public string[] generalBad, houseTechBad, hipHopBad, trapBad, drumBassBad, IDMBad, jukeFootBad, downtempBad, dubDubBad, garageBad, moombahBad, tranceBad, hardcoreBad;

	public InputField exportAs;
	private bool exportNeedsName;
	/// <summary>
	/// Set by GenType; HasSynthOrTone treats 0 as no filter, 1 as rejecting rows with Synth or
	/// Tone, and any other value as rejecting rows with any other type.
	/// </summary>
	private int genType;

	public Text soloButtonText;

	public Scrollbar scrollViewSlider;
	public RectTransform scrollViewContent;

	public WindowController editTools4CreateMode;
	
	public void GenType(int x) {
		genType = x;
	}

	// Use this for initialization
	void Awake () {
		// Both arrays are sized from rowSel, so row must have at least as many entries, and each
		// row object at least 16 children carrying a BM_Tog.
		arr = new BM_Tog[rowSel.Length, 16];
		mute = new bool[rowSel.Length];
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				arr[i,j] = row[i].transform.GetChild(j).GetComponent<BM_Tog>();
			}
		}

		// Index 0 must exist before Update or any edit reads patList[p]; each pattern gets its own
		// new GameObject to hold the component.
		if(patList.Count == 0) {
			GameObject go = new GameObject();
			go.name = "BM_Pattern";
			patList.Add(go.AddComponent<BM_Pattern>());
		}

		// The first step is set 0.4 s ahead of the DSP clock, leaving time for it to be scheduled.
		nextEventTime16 = AudioSettings.dspTime + 0.4f;
		InitUndoVar();

		for(int row = 0; row < rowSel.Length; row++) {
			for(int i = 0; i < 8; i++) { // we need 8 separate audio sources to avoid weird problems with rolls
				// Each roll source is added to rollSourcesObject, kept 2D and non-looping, and
				// routed to the row's entry of fx.audioMixers, so that array needs at least
				// rowSel.Length entries.
				rolls[row,i] = rollSourcesObject.AddComponent<AudioSource>();
				rolls[row,i].playOnAwake = false;
				rolls[row,i].spatialBlend = 0;
				rolls[row,i].spatialize = false;
				rolls[row,i].loop = false;
				rolls[row,i].outputAudioMixerGroup = fx.audioMixers[row];
			}
		}


		scale = new Vector3(0.8f, 0.8f, 1f);
	}

	/// <summary>
	/// Records the whole arrangement when the shown pattern has notes and no recording is running:
	/// it stops playback, forces play mode 1 so HandlePatternSwitch steps through each pattern
	/// once, rewinds the arrange slider to 0 and starts ExportHelper. An empty shown pattern does
	/// nothing even if other patterns hold notes. The bool parameter hides the exportAs input field
	/// inside this method and only marks that the typed name must be used at the end.
	/// </summary>
	public void Export(bool exportAs = false) {
		if(!IsPatternEmpty()) {
			if(exportAs) {
				exportNeedsName = true;
			}
			if(!rec.isRecording) {
			 	Stop();
			
				overlay.GetComponentInChildren<Text>().text = "Recording BeatMachine, please do not close the application. The recording is being exported to the recordings folder, which you can access in the applications files.";
				// Sibling index 99 draws the overlay above its siblings for the length of the
				// export; HandlePatternSwitch moves it back to index 0.
				overlay.transform.SetSiblingIndex(99);
				prevPlayChoice = playChoice;
				playChoice = 1;
				arrangeSli.value = 0;
				StartCoroutine(ExportHelper());
			}
		}
	}

	IEnumerator ExportHelper() {
		// Playback and the listener recording start 1 s after Export, and isExporting is set only
		// then, so HandlePatternSwitch cannot finish an export before it has begun.
		yield return new WaitForSeconds(1f);
		PlayPause();
		rec.ListenerStartStop();
		isExporting = true;
	}

	// Use this so that we can set non-zero, non-default settings
	public void InitUndoVar() {
		// Seeds each before value from its control so the first push from every PU_ method carries
		// the right old value; pack index and roll speed start at 0 and 1 instead of being read.
		beforeTempo = tempoSli.value;
		beforeLevel = levelSli.value;
		beforePitch = pitchSli.value;
		beforeNudge = nudgeSli.value;
		beforePan = panSli.value;
		beforeSamp = sampSli.value;
		beforeRoll = rollSli.value;
		beforeLength = lengthSli.value;
		beforeRollSpeed = 1f;
		beforePack = 0;
		beforeTuning = tuningDrop.value;
		beforeScale = scaleDrop.value;
	}

	public void Tempo(float val) {
		// Only bpm changes here; Update recomputes stepLength from it at the next step, so a tempo
		// change takes effect from the following step.
		bpm = val;
	}

	void LoadSoundColorToggle() {
		// Runs every frame from Update while load-sound mode is on: the check image turns gray at
		// count 20 and white again at 41, then the count restarts, a 41-frame blink; with the
		// toggle off, count and colour stay as they were.
		if(loadSoundTog.isOn) {
			blinkCount++;
			if(blinkCount == 20) {
				loadSoundTog.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.gray;
			} else if(blinkCount > 40) {
				loadSoundTog.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
				blinkCount = 0;
			}
		} 
	}


	IEnumerator ColorSignal(GameObject g, Color c) {
		// A press during the flash's first colour leaves the running flash to end it.
		if(g.GetComponent<Image>().color == c) yield break;
		// The colour from before the flash is restored after each 0.2 s, so the sequence is flash,
		// restore, flash, restore over 0.6 s.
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
	/// Copies only clip, volume, pan and pitch onto a roll source; its mixer group and other
	/// settings stay as Awake set them.
	/// </summary>
	AudioSource CopyAsrc(AudioSource current, AudioSource newSrc) {
		newSrc.clip = current.clip;
		newSrc.volume = current.volume;
		newSrc.panStereo = current.panStereo;
		newSrc.pitch = current.pitch;
		return newSrc;
	}


	void FixedUpdate() {
		// Each fading source loses 0.2 volume per fixed step; at zero or below it is stopped and
		// set back to returnVol, so its next scheduled play is at the normal level. From volume 1
		// this takes five or six fixed steps.
		for(int i = 0; i < fadingSources.Count; i++) {
			if(fadingSources[i].asrc.volume > 0f) {
				fadingSources[i].asrc.volume -= 0.2f;
			} else {
				fadingSources[i].asrc.Stop();
				fadingSources[i].asrc.volume = fadingSources[i].returnVol;
				fadingSources.RemoveAt(i);
			}
		}
	}

	void Update() {
		// One clock reading per frame; every event list below compares against it, and it is the
		// same DSP clock PlayScheduled works on.
		time = AudioSettings.dspTime;

		// Note-end events fade the note's own source; each event carries the pattern and cell it
		// was made for, so a note that ends after a pattern switch still fades the right source.
		for(int i = 0; i < eventKillNote.Count; i++) {
			if(time > eventKillNote[i].time) {
				CreateFade(patList[eventKillNote[i].p].noteArr[eventKillNote[i].i, eventKillNote[i].j].asrc, patList[eventKillNote[i].p].noteArr[eventKillNote[i].i, eventKillNote[i].j].vol);
				eventKillNote.RemoveAt(i);
			}
		}

		// Roll-end events fade one of the shared roll sources, restoring its current volume
		// afterwards.
		for(int i = 0; i < eventKillRoll.Count; i++) {
			if(time > eventKillRoll[i].time) {
				CreateFade(rolls[eventKillRoll[i].i, eventKillRoll[i].j], rolls[eventKillRoll[i].i, eventKillRoll[i].j].volume);
				eventKillRoll.RemoveAt(i);
			}
		}

		LoadSoundColorToggle();

		// While stopped, fades and kills already queued still run above, but no new step is
		// scheduled and cell flashes and the marker below stay put.
		if(!running) {
			return;
		}

		// Look-ahead: a step is scheduled once the clock is within 0.2 s of its time, at most one
		// per frame, and PlayScheduled then starts it on nextEventTime16 whatever the frame rate.
		if(time + 0.2f > nextEventTime16) {
			CreateEventMoveMarker(nextEventTime16, x);
			stepLength = 30f / bpm;
			for(int i = 0; i < rowSel.Length; i++) {
				if(patList[p].noteArr[i, x].asrc.clip != null && !mute[i]) {
					// Start time adds the row's shift as a fraction of a step and the note's nudge
					// in seconds: shift 0.5 and nudge 0.01 at 120 bpm starts the note 0.125 + 0.01
					// s after the step time.
					patList[p].noteArr[i, x].asrc.PlayScheduled(nextEventTime16 + stepLength * patList[p].shift[i] + patList[p].noteArr[i, x].nudge);
					// Lengths of 24.3 and above get no kill event, so the sample plays to its end;
					// the 5-field note format loads as length 25 and falls in this case.
					if(patList[p].noteArr[i, x].length < 24.3f) {
						// Length counts in units of 15 / bpm seconds, half a step: length 4 at 120
						// bpm ends 0.5 s, two steps, after the note starts.
						float killTime = stepLength * patList[p].shift[i] 
						+ patList[p].noteArr[i, x].nudge + patList[p].noteArr[i, x].length * 15 / bpm;
						// Queued 0.13 s early, so the FixedUpdate fade begins that long before the
						// computed end.
						CreateEventKillNote(nextEventTime16 + killTime - 0.13f, i, x);
					}
					// A roll value r plays the note r times within the span: repeat j starts (j /
					// r) × stepLength × rollSpeed after the main hit. Example: r 4, speed 1, 120
					// bpm puts repeats at +0.0625, +0.125 and +0.1875 s; values of 1 or less give
					// no repeats.
					rollCount = patList[p].noteArr[i, x].roll;
					if(rollCount > 1) {
						for(int j = 1; j < rollCount; j++) {
							// Each repeat takes the next roll source of the row, carrying the
							// note's clip, volume, pan and pitch.
							AudioSource rolling = CopyAsrc(patList[p].noteArr[i, x].asrc, rolls[i, rollIndex]);
							rolling.PlayScheduled(nextEventTime16 + stepLength * (j / rollCount) * patList[p].noteArr[i, x].rollSpeed + 
							stepLength * patList[p].shift[i] + patList[p].noteArr[i, x].nudge);
							if(patList[p].noteArr[i, x].length < 24.3f) {
								float killTime = stepLength * (j / rollCount) * patList[p].noteArr[i, x].rollSpeed + 
								stepLength * patList[p].shift[i] + patList[p].noteArr[i, x].nudge
								+ patList[p].noteArr[i, x].length * 15 / bpm;
								CreateEventKillRoll(nextEventTime16 + killTime - 0.13f, i, rollIndex);
							}
							// Cycles 0 to 7, so a new repeat reuses the roll source taken eight
							// repeats earlier.
							rollIndex = rollIndex < 7 ? ++rollIndex : 0;
						}						
						
					}
					// The cell flash is queued for the moment the note sounds, including shift and
					// nudge, so the grid follows the audio rather than the scheduling moment.
					delay = nextEventTime16 + stepLength * patList[p].shift[i] + patList[p].noteArr[i, x].nudge;
					CreateEventScale(delay, i, x);
				}
			}
			// Advancing from the previous target time rather than from the clock keeps steps
			// evenly spaced even when frames arrive late.
			nextEventTime16 += stepLength;
			// After step 15 the pattern-end logic runs and the grid wraps to 0; with glitch on any
			// step 0 to 15 may come next, and the end logic runs only when a random pick lands on
			// 15.
			if(x > 14) {
				StartCoroutine(HandlePatternSwitch());
				x = 0;
			} else {
				if(glitch.isOn) {
					x = Random.Range(0, 16);
				} else {
					x++;
				}
			}
		}

		// Cells whose notes have sounded shrink to scale, and UndoScale restores them 0.15 s
		// later.
		for(int i = 0; i < eventScale.Count; i++) {
			if(time > eventScale[i].time) {
				arr[eventScale[i].i, eventScale[i].j].transform.localScale = scale;
				StartCoroutine(UndoScale(eventScale[i].i, eventScale[i].j));
				eventScale.RemoveAt(i);
			}
		}
		// Only the oldest marker event is checked each frame; the marker sits at 3 + 33.9 × step,
		// so step 4 puts it at 138.6.
		if(moveMarker.Count > 0) {
			if(time > moveMarker[0].time) {
				timeMarker.anchoredPosition = new Vector2(3f +33.9f * moveMarker[0].j, -2f);
				moveMarker.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Every Create helper stamps its event with the current p, which the kill handlers in Update
	/// use instead of the pattern showing when they fire.
	/// </summary>
	public void CreateEventScale(double time, int i, int j) {
		eventScale.Add(new BM_TimeEvent(time, i, j, p));
	}

	public void CreateEventMoveMarker(double time, int j) {
		moveMarker.Add(new BM_TimeEvent(time, 0, j, p));
	}

	public void CreateFade(AudioSource asrc, float returnVol) {
		fadingSources.Add(new BM_Fade(asrc, returnVol));
	}

	public void CreateEventKillNote(double time, int i, int j) {
		eventKillNote.Add(new BM_TimeEvent(time, i, j, p));
	}

	public void CreateEventKillRoll(double time, int i, int j) {
		eventKillRoll.Add(new BM_TimeEvent(time, i, j, p));
	}


	/// <summary>
	/// Stops a source 0.01 s later with its volume held at 0 during the stop, then sets it back to
	/// vol.
	/// </summary>
	IEnumerator ClickFix(AudioSource src, float vol) {
		yield return new WaitForSeconds(0.01f);
		src.volume = 0;
		src.Stop();
		src.volume = vol;
	}

	/// <summary>
	/// Runs when the grid wraps past step 15. p changes at once so Update's next step already reads
	/// the new pattern, while the arrange slider moves 0.4 s later; mode 0 changes neither and the
	/// pattern repeats.
	/// </summary>
	IEnumerator HandlePatternSwitch() {
		if(playChoice == 1) { // Playing
			// In mode 1 the last pattern keeps repeating; only an export in progress ends there.
			if(arrangeSli.value == arrangeSli.maxValue) {
				if(isExporting) {
					isExporting = false;
					Stop();
					// Waits 0.8 s after stopping before the recording is named and finished.
					yield return new WaitForSeconds(0.8f);
					if(exportNeedsName) {
						exportNeedsName = false;
						rec.ListenerStopAndName(exportAs.text);
					} else {
						// Without a typed name the file is named from the tempo, for example
						// BeatMachine120 at 120 bpm.
						rec.ListenerStopAndName("BeatMachine" + tempoSli.value.ToString("F0"));
					}
					
					playChoice = prevPlayChoice;
					overlay.transform.SetSiblingIndex(0);
					// Calls DockButton on the record window unless that window is both active and
					// the one gc names as current.
					if((!rec.GetComponent<WindowController>().active) || (!gc.activeWindow.Equals("Record"))) {
						rec.GetComponent<WindowController>().DockButton();
					}
				}
			} else {
				p = (int)arrangeSli.value + 1;
				yield return new WaitForSeconds(0.4f);
				arrangeSli.value += 1;
			}
		} else if(playChoice == 2) { // Looping
			if(arrangeSli.value < arrangeSli.maxValue) {
				p = (int)arrangeSli.value + 1;
				yield return new WaitForSeconds(0.4f);
				arrangeSli.value += 1;
			} else {
				// In loop mode the last pattern wraps back to pattern 0.
				p = 0;
				yield return new WaitForSeconds(0.4f);
				arrangeSli.value = 0;
			}
		}
	}

	public void PlayPause() {
		// Starting always schedules the next step 0.4 s ahead of now, so a paused grid resumes at
		// step x without trying to catch up the paused time.
		if(!running) {
			nextEventTime16 = AudioSettings.dspTime + 0.4f;
			running = true;
		} else {
			running = false;
		}
	}

	public void Stop() {
		// Clears marker and flash queues and returns marker and x to step 0; kill and fade events
		// already queued still run, so sounding notes still fade out.
		running = false;
		moveMarker.Clear();
		eventScale.Clear();
		timeMarker.anchoredPosition = new Vector2(3f, -2f);
		x = 0;
	}

	IEnumerator Scale(int i, int j, float time) {
		// Shrinks cell (i, j) after the given delay and passes it to UndoScale to restore.
		yield return new WaitForSeconds(time);
		Vector3 scale = new Vector3(0.8f, 0.8f, 1);
		arr[i, j].transform.localScale = scale;
		StartCoroutine(UndoScale(i,j));
	}

	IEnumerator UndoScale(int i, int j) {
		yield return new WaitForSeconds(0.15f);
		arr[i, j].transform.localScale = Vector3.one;
	}

	public void UR_EditPointerDown(string arg) {
		// Parses "True,i,j" or "False,i,j" and sets that cell's toggle; any first field other than
		// True turns it off.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		arr[int.Parse(data[1]), int.Parse(data[2])].tog.isOn = data[0].Equals("True") ? true : false;
	}

	/// <summary>
	/// Handles a click on cell (i, j): in load-sound mode it copies the note's settings into the
	/// controls, in create mode it creates or deletes the note, otherwise it pushes a toggle-state
	/// pair for a cell that holds a note. Clicks on empty cells outside create and load mode push
	/// nothing.
	/// </summary>
	public void TogPointerClick(int i, int j) {
		if(!loadSoundTog.isOn) {
			if(createModeTog.isOn) {
				CreateOrDeleteNote(i, j);
			} else if(patList[p].noteArr[i, j].active) {
				// The cell's current toggle state and its inverse become the undo and redo strings
				// read by UR_EditPointerDown.
				gc.UndoPush(UR_EditPointerDown, arr[i, j].tog.isOn + "," + i + "," + j,
				!arr[i, j].tog.isOn + "," + i + "," + j);
			}
		} else {
			// Load-sound is one-shot: it turns itself off on the first cell clicked, even when
			// that cell is empty.
			loadSoundTog.isOn = false;
			if(patList[p].noteArr[i, j].active) {
				
				// Ten control values in the order UR_LoadSound reads them back.
				string before = beatMachDrop.value + "," + sampSli.value + "," + panSli.value + "," + pitchSli.value
				+ "," + levelSli.value + "," + rollSli.value + "," + rollSpeed + "," + lengthSli.value
				+ "," + tuningDrop.value + "," + scaleDrop.value;

				nudgeSli.value = patList[p].noteArr[i, j].nudge;
				panSli.value = patList[p].noteArr[i, j].asrc.panStereo;
				tuningDrop.value = patList[p].noteArr[i, j].tuning;
				scaleDrop.value = patList[p].noteArr[i, j].scale;
				levelSli.value = patList[p].noteArr[i, j].vol;
				rollSli.value = patList[p].noteArr[i, j].roll;
				SetRollSpeed(patList[p].noteArr[i, j].rollSpeed);
				lengthSli.value = patList[p].noteArr[i, j].length;
				SetSample(patList[p].noteArr[i, j]);
				// A note whose tuning, scale and truncated slider value are all 0 gets its slider
				// position from its pitch rate: rate 2.0 gives log 2 / log 1.05946, about 12.
				if(patList[p].noteArr[i, j].tuning == 0 && patList[p].noteArr[i, j].scale == 0 && (int)patList[p].noteArr[i, j].pitchSli == 0) {
					pitchSli.value = Mathf.Log(patList[p].noteArr[i, j].asrc.pitch) / Mathf.Log(1.05946f);
				} else {
					pitchSli.value = patList[p].noteArr[i, j].pitchSli;
				}
				sampButton.transform.GetChild(0).GetComponent<Image>().sprite = patList[p].noteArr[i, j].sprite;
				sampButton.GetComponent<Image>().color = GetHSV(pitchSli.value, levelSli.value);
				
				sampButton.transform.GetChild(1).GetComponent<Text>().text = patList[p].noteArr[i, j].asrc.clip.name;
				
				// The after string takes pan from GetPan, which returns the pan slider.
				string after = beatMachDrop.value + "," + sampSli.value + "," + GetPan(i) + "," + pitchSli.value + "," + levelSli.value 
				+ "," + rollSli.value + "," + rollSpeed + "," + lengthSli.value
				+ "," + tuningDrop.value + "," + scaleDrop.value;
				gc.UndoPush(UR_LoadSound, before, after);
				sampSrc.Play();

				
				Debug.Log(sampSrc.clip.name);
			}
		}
	}

	public void TogPointerDown() {
		// FalsePointer clears the mark 0.5 s later unless TogFunc has already done so.
		pointerWasDown = true;
		StartCoroutine(FalsePointer());
	}
	IEnumerator FalsePointer() {
		yield return new WaitForSeconds(0.5f);
		pointerWasDown = false;
	}

	public void UR_LoadSound(string arg) {
		// Applies the ten fields written by TogPointerClick: dropdown, sample index, pan, pitch,
		// level, roll, roll speed, length, tuning, scale; roll speed goes through SetRollSpeed so
		// its toggle follows.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		beatMachDrop.value = int.Parse(data[0]);
		sampSli.value = float.Parse(data[1]);
		panSli.value = float.Parse(data[2]);
		pitchSli.value = float.Parse(data[3]);
		levelSli.value = float.Parse(data[4]);
		rollSli.value = float.Parse(data[5]);
		SetRollSpeed(float.Parse(data[6]));
		lengthSli.value = float.Parse(data[7]);
		tuningDrop.value = int.Parse(data[8]);
		scaleDrop.value = int.Parse(data[9]);
	}

	public void SetSample(BM_Note note) {
		// Maps the note's sprite name to a type list and dropdown index 0 to 11, in the same order
		// ByPackOrType builds the type labels; unknown names fall to the user list. The browser is
		// switched to by-type mode, and the sample slider goes to the clip's index, the last match
		// if it appears twice and unchanged if absent.
		byPack.isOn = false;
		string type = note.sprite.name;
		List<Sample> list;
		int val = 0;
		if(type.Equals("Kick")) {
			list = f.kicks;
		} else if(type.Equals("Snare")) {
			list = f.snares;
			val = 1;
		} else if(type.Equals("Hat")) {
			list = f.hats;
			val = 2;
		} else if(type.Equals("Tom")) {
			list = f.toms;
			val = 3;
		} else if(type.Equals("Clap")) {
			list = f.claps;
			val = 4;
		} else if(type.Equals("Perc")) {
			list = f.percs;
			val = 5;
		} else if(type.Equals("Synth")) {
			list = f.synths;
			val = 6;
		} else if(type.Equals("Tone")) {
			list = f.tones;
			val = 7;
		} else if(type.Equals("Vocal")) {
			list = f.vocals;
			val = 8;
		} else if(type.Equals("Cymbal")) {
			list = f.cymbals;
			val = 9;
		} else if(type.Equals("Other")) {
			list = f.others;
			val = 10;
		} else {
			list = f.users;
			val = 11;
		}
		beatMachDrop.value = val;
		for(int i = 0; i < list.Count; i++) {
			if(list[i].clip == note.asrc.clip) {
				sampSli.value = i;
			}
		}
	}

	public Sample GetSample(string clipInfo) {  
		// Takes "clipName$Type" as written in pattern strings and searches that type's list by
		// clip name, any unknown type searching the user list. Returns null when nothing matches,
		// which the pattern parsers treat as a missing sample; with duplicate names the last one
		// wins.
		string[] data = clipInfo.Split(new[]{"$"}, System.StringSplitOptions.None);
		string type = data[1];
		Sample samp = null;
		List<Sample> list;
		if(type.Equals("Kick")) {
			list = f.kicks;
		} else if(type.Equals("Snare")) {
			list = f.snares;
		} else if(type.Equals("Hat")) {
			list = f.hats;
		} else if(type.Equals("Tom")) {
			list = f.toms;
		} else if(type.Equals("Clap")) {
			list = f.claps;
		} else if(type.Equals("Perc")) {
			list = f.percs;
		} else if(type.Equals("Synth")) {
			list = f.synths;
		} else if(type.Equals("Tone")) {
			list = f.tones;
		} else if(type.Equals("Vocal")) {
			list = f.vocals;
		} else if(type.Equals("Cymbal")) {
			list = f.cymbals;
		} else if(type.Equals("Other")) {
			list = f.others;
		} else {
			list = f.users;
		}
	
		for(int i = 0; i < list.Count; i++) {
			if(list[i].clip.name == data[0]) {
				samp = list[i];
			}
		}
		return samp;
	}

	public void TogFunc(bool togOn, int i, int j) {
		// Acts only when a cell toggle turns on. In create mode a change made without a press
		// creates a note from the current controls or deletes the existing one, a pressed one is
		// left to TogPointerClick, and either way the toggle is turned off again. Outside create
		// mode the toggle stays on as a selection, and an empty cell also gets a note when a
		// sample is loaded; only a pressed change pushes a snapshot pair.
		if(togOn && createModeTog.isOn) {
			if(!pointerWasDown) {
			if(!patList[p].noteArr[i, j].active && samp.clip != null) {

				Color col = GetHSV(pitchSli.value, levelSli.value);
				arr[i, j].Set(col, samp.sprite);
				// Create takes the rate from GetCorrectPitch and also keeps the raw slider value,
				// tuning and scale, which TuningDropdown and the load-sound path read back.
				patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, 
				col, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value); 
			} else {	
				patList[p].noteArr[i, j].Delete();
				arr[i, j].Reset();
			} } else {
				pointerWasDown = false;
			}

			arr[i, j].tog.isOn = false;
		} else if(togOn) {

			if(pointerWasDown) {
			if(!patList[p].noteArr[i, j].active && samp.clip != null) {
				
				string before = Pattern2String();
				CreateNote(i,j);
				string after = Pattern2String();
				gc.UndoPush(String2Pattern, before, after);
			} } else {
					if(!patList[p].noteArr[i, j].active && samp.clip != null) {
				
				CreateNote(i,j);
			}
				}
			pointerWasDown = false;
		}
	}

	public void CreateNote(int i, int j) {
		// Builds a note from the current controls without an undo entry; callers that need one
		// surround it with Pattern2String snapshots.
		Color col = GetHSV(pitchSli.value, levelSli.value); 
		arr[i, j].Set(col, samp.sprite);
		patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, 
		col, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
	}

	public void CreateOrDeleteNote(int i, int j) {
		string before, after;
		// A whole-pattern snapshot is taken before and after, so String2Pattern can restore either
		// state; deletion runs even with no sample loaded.
		if(!patList[p].noteArr[i, j].active && samp.clip != null) {
				
			before = Pattern2String();
			Color col = GetHSV(pitchSli.value, levelSli.value); 
			arr[i, j].Set(col, samp.sprite);
			patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, 
			col, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
		} else {	
			before = Pattern2String();
			patList[p].noteArr[i, j].Delete();
			arr[i, j].Reset();
		} 
		after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}


	public void UR_CreateOrDeleteNote(string arg) {
		// Reads "create,i,j", or any other first word as delete. Outside create mode creation and
		// deselection go through the cell's toggle; in create mode the note is built directly from
		// the current controls.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		int i = int.Parse(data[1]); int j = int.Parse(data[2]);
		if(data[0].Equals("create")) {
			if(!createModeTog.isOn) {
				arr[i, j].tog.isOn = true;
			} else {
				Color col = GetHSV(pitchSli.value, levelSli.value); 
				arr[i, j].Set(col, samp.sprite);
				patList[p].noteArr[i, j].Create(samp, levelSli.value, GetPan(i), GetCorrectPitch(pitchSli.value), nudgeSli.value, 
				col, rollSli.value, rollSpeed, lengthSli.value, tuningDrop.value, scaleDrop.value, pitchSli.value);
			}
		} else {	
			patList[p].noteArr[i, j].Delete();
			arr[i, j].Reset();
			if(!createModeTog.isOn) {
				arr[i, j].tog.isOn = false;
			}
		} 
	}


	public void PlayOn() {
		// Cycles playChoice 0 to 1 to 2 and back, labelling the button Off, Playing or Looping.
		playChoice = playChoice < 2 ? ++playChoice : 0;
		if(playChoice == 2) {
			playOnBut.GetComponentInChildren<Text>().text = "Looping";
		} else if(playChoice == 1) {
			playOnBut.GetComponentInChildren<Text>().text = "Playing";
		} else {
			playOnBut.GetComponentInChildren<Text>().text = "Off";
		}
	}


/*-------------------------- Sliders ---------------------------*/

	public void SliderLevel(float input) {
		// Outside create mode the pattern is captured before the change, for PU_SliderLevel to
		// push as the old state.
		if(!createModeTog.isOn) {
			patternSave = Pattern2String();
		}
		
		// Colours take the current pitch rates as they are (noConvert) with alpha set to the
		// level; only selected cells that hold a note change.
		sampButton.GetComponent<Image>().color = GetHSV(sampSrc.pitch, input, true);
		sampSrc.volume = input;
		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				if(patList[p].noteArr[t.i, t.j].active) {
					Color col = GetHSV(patList[p].noteArr[t.i, t.j].asrc.pitch, input, true);
					t.GetComponent<Image>().color = col;
					patList[p].noteArr[t.i, t.j].Level(input, col);
				}
			}
		}
	}

	public void PU_SliderLevel() {
		// Runs on release. Outside create mode the strings are "pattern^level", so undo restores
		// both the notes and the slider; in create mode only the level is pushed.
		if(!createModeTog.isOn) {
			string after = Pattern2String();
			gc.UndoPush(UR_SliderLevel, patternSave + "^" + beforeLevel, after + "^" + levelSli.value);
			beforeLevel = levelSli.value;
		} else {
			gc.UndoPush(UR_SliderLevel, beforeLevel + "", levelSli.value + "");
			beforeLevel = levelSli.value;
		}
	}
	public void UR_SliderLevel(string arg) {
		// With a ^ the string holds a pattern and a level: the slider is set first and
		// String2Pattern runs after, so the notes end with the stored values; without one the
		// whole string is the level. The pitch, roll, length, nudge and pan handlers below read
		// the same two forms.
		string[] data = arg.Split(new []{"^"}, System.StringSplitOptions.None);
		if(data.Length > 1) {
			levelSli.value = float.Parse(data[1]);
			beforeLevel = levelSli.value;
			String2Pattern(data[0]);
		} else {
			levelSli.value = float.Parse(arg);
			beforeLevel = levelSli.value;
		}
	}



	public void SliderPitch(float num) {
		// Outside create mode the pattern is captured before the pitch change for PU_SliderPitch.
		if(!createModeTog.isOn) {
			patternSave = Pattern2String();
		}

		float pitch = num;
		// Equal Tuning snaps to the scale and uses 1.05946^n, Just Tuning snaps and takes
		// GetJustPitch, any other tuning uses the raw value with one decimal shown. Example: Major
		// with slider 4 snaps to 7, giving 1.05946^7, about 1.498, in equal tuning or 1.5 in just
		// tuning.
		float snapped = CheckScales(num);
		if(tuningDrop.options[tuningDrop.value].text.Equals("Equal Tuning (default)")) {
			num = Mathf.Pow(1.05946f, snapped); 
			pitchHandleText.text = snapped + "";
		} else if(tuningDrop.options[tuningDrop.value].text.Equals("Just Tuning")) {
			num = GetJustPitch(snapped);
			pitchHandleText.text = snapped + "";
		} else {
			pitchHandleText.text = num.ToString("F1");
			num = Mathf.Pow(1.05946f, num); 
		}
		// The button keeps its alpha, which holds the level, and gets a new hue from the rate.
		sampButton.GetComponent<Image>().color = GetHSV(num, sampButton.GetComponent<Image>().color.a, true);
		sampSrc.pitch = num; 

		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				Color col = GetHSV(num, patList[p].noteArr[t.i, t.j].color.a, true);
				t.GetComponent<Image>().color = col;
				patList[p].noteArr[t.i, t.j].Pitch(num, col);
				// Each selected cell keeps the unsnapped slider value, which TuningDropdown snaps
				// again later under the note's own scale.
				patList[p].noteArr[t.i, t.j].pitchSli = pitch;
			}
		}
	}

	/*
	Equal Tuning (default), Just Tuning, Precise Tuning(no scales, freq instead of semitones)
	None (scales), Major, Minor, Harmonic Minor, Pentatonic Major, Pentatonic Minor, Minor Blues, Whole Tone
	*/
	public void TuningDropdown(int x) {
		// Recomputes the rate of every selected note under the chosen tuning from that note's
		// stored scale and slider value, not from the current slider. Branches go by option text
		// but the slider mode goes by index, with index 2 resetting the scale to none and allowing
		// fractional slider values, so option 2 must be the precise one.
		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				patList[p].noteArr[t.i, t.j].tuning = x;
				if(tuningDrop.options[x].text.Equals("Just Tuning")) {
					float snapped = CheckScalesPerNote(patList[p].noteArr[t.i, t.j].scale, patList[p].noteArr[t.i, t.j].pitchSli);
					patList[p].noteArr[t.i, t.j].asrc.pitch = GetJustPitch(snapped);
				} else if(tuningDrop.options[x].text.Equals("Precise Tuning")) {
					patList[p].noteArr[t.i, t.j].asrc.pitch = Mathf.Pow(1.05946f, patList[p].noteArr[t.i, t.j].pitchSli);
				} else {
					float snapped = CheckScalesPerNote(patList[p].noteArr[t.i, t.j].scale, patList[p].noteArr[t.i, t.j].pitchSli);
					patList[p].noteArr[t.i, t.j].asrc.pitch = Mathf.Pow(1.05946f, snapped);
				}
			}
		}
		if(x == 2) {
			scaleDrop.value = 0;
			pitchSli.wholeNumbers = false;
			pitchHandleText.fontSize = 8;
		} else {
			pitchSli.wholeNumbers = true;
			pitchHandleText.fontSize = 12;
		}
	}

	public void PU_TuningDropDown() {
		StartCoroutine(PU_Tuning());
	}

	IEnumerator PU_Tuning() {
		// Pushes 0.5 s after the change and reads both dropdowns then, so the scale reset that
		// index 2 makes is part of the same entry.
		yield return new WaitForSeconds(0.5f);
		gc.UndoPush(UR_TuningDropDown, beforeTuning + "," + beforeScale, tuningDrop.value + "," + scaleDrop.value);
		beforeTuning = tuningDrop.value;
		beforeScale = scaleDrop.value;
	}

	public void UR_TuningDropDown(string arg) {
		// Parses "tuning,scale" and refreshes both before values.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		tuningDrop.value = int.Parse(data[0]);
		scaleDrop.value = int.Parse(data[1]);
		beforeTuning = tuningDrop.value;
		beforeScale = scaleDrop.value;
	}

	public float CheckScalesPerNote(int scaleVal, float pitchSliVal) {
		// Maps a slider position to semitones by table for the given scale option; None (scale)
		// returns the value untouched, any scaled option truncates it to an int first. Each table
		// reaches two octaves either way, e.g. Major 1 → 2, 3 → 5, 7 → 12, 14 → 24 and -14 → -24.
		// Values outside a table, or an option matching no text here, come back as the truncated
		// int.
		if(scaleDrop.options[scaleVal].text.Equals("None (scale)")) {
			return pitchSliVal;
		}
		int x = (int)pitchSliVal;
		if(scaleDrop.options[scaleVal].text.Equals("Major")) {
			if(x == -14) {
				x = -24;
			} else if(x == -13) {
				x = -22;
			} else if(x == -12) {
				x = -20;
			} else if(x == -11) {
				x = -19;
			} else if(x == -10){
				x = -17;
			} else if(x == -9) {
				x = -15;
			} else if(x == -8) {
				x = -13;
			} else if(x == -7) {
				x = -12;
			} else if(x == -6) {
				x = -10;
			} else if(x == -5) {
				x = -8;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -5;
			} else if(x == -2) {
				x = -3;
			} else if(x == -1) {
				x = -1;
			} else if(x == 0) {
				x = 0;
			} else if(x == 14) {
				x = 24;
			} else if(x == 13) {
				x = 23;
			} else if(x == 12) {
				x = 21;
			} else if(x == 11) {
				x = 19;
			} else if(x == 10){
				x = 17;
			} else if(x == 9) {
				x = 16;
			} else if(x == 8) {
				x = 14;
			} else if(x == 7) {
				x = 12;
			} else if(x == 6) {
				x = 11;
			} else if(x == 5) {
				x = 9;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 5;
			} else if(x == 2) {
				x = 4;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleVal].text.Equals("Minor")) {
			if(x == -14) {
				x = -24;
			} else if(x == -13) {
				x = -22;
			} else if(x == -12) {
				x = -21;
			} else if(x == -11) {
				x = -19;
			} else if(x == -10){
				x = -17;
			} else if(x == -9) {
				x = -16;
			} else if(x == -8) {
				x = -14;
			} else if(x == -7) {
				x = -12;
			} else if(x == -6) {
				x = -10;
			} else if(x == -5) {
				x = -9;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -5;
			} else if(x == -2) {
				x = -4;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 14) {
				x = 24;
			} else if(x == 13) {
				x = 22;
			} else if(x == 12) {
				x = 20;
			} else if(x == 11) {
				x = 19;
			} else if(x == 10){
				x = 17;
			} else if(x == 9) {
				x = 15;
			} else if(x == 8) {
				x = 14;
			} else if(x == 7) {
				x = 12;
			} else if(x == 6) {
				x = 10;
			} else if(x == 5) {
				x = 8;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 5;
			} else if(x == 2) {
				x = 3;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleVal].text.Equals("Harmonic Minor")) {
			if(x == -14) {
				x = -24;
			} else if(x == -13) {
				x = -22;
			} else if(x == -12) {
				x = -21;
			} else if(x == -11) {
				x = -19;
			} else if(x == -10){
				x = -17;
			} else if(x == -9) {
				x = -16;
			} else if(x == -8) {
				x = -13;
			} else if(x == -7) {
				x = -12;
			} else if(x == -6) {
				x = -10;
			} else if(x == -5) {
				x = -9;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -5;
			} else if(x == -2) {
				x = -4;
			} else if(x == -1) {
				x = -1;
			} else if(x == 0) {
				x = 0;
			} else if(x == 14) {
				x = 24;
			} else if(x == 13) {
				x = 23;
			} else if(x == 12) {
				x = 20;
			} else if(x == 11) {
				x = 19;
			} else if(x == 10){
				x = 17;
			} else if(x == 9) {
				x = 15;
			} else if(x == 8) {
				x = 14;
			} else if(x == 7) {
				x = 12;
			} else if(x == 6) {
				x = 11;
			} else if(x == 5) {
				x = 8;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 5;
			} else if(x == 2) {
				x = 3;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleVal].text.Equals("Pentatonic Major")) {
			// The pentatonic tables cover slider -10 to 10, for example Pentatonic Major 4 → 9 and
			// 10 → 24.
			if(x == -10) {
				x = -24;
			} else if(x == -9) {
				x = -22;
			} else if(x == -8) {
				x = -20;
			} else if(x == -7) {
				x = -17;
			} else if(x == -6) {
				x = -15;
			} else if(x == -5) {
				x = -12;
			} else if(x == -4) {
				x = -10;
			} else if(x == -3) {
				x = -8;
			} else if(x == -2) {
				x = -5;
			} else if(x == -1) {
				x = -3;
			} else if(x == 0) {
				x = 0;
			} else if(x == 10) {
				x = 24;
			} else if(x == 9) {
				x = 21;
			} else if(x == 8) {
				x = 19;
			} else if(x == 7) {
				x = 16;
			} else if(x == 6) {
				x = 14;
			} else if(x == 5) {
				x = 12;
			} else if(x == 4) {
				x = 9;
			} else if(x == 3) {
				x = 7;
			} else if(x == 2) {
				x = 4;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleVal].text.Equals("Pentatonic Minor")) {
			if(x == -10) {
				x = -24;
			} else if(x == -9) {
				x = -21;
			} else if(x == -8) {
				x = -19;
			} else if(x == -7) {
				x = -17;
			} else if(x == -6) {
				x = -14;
			} else if(x == -5) {
				x = -12;
			} else if(x == -4) {
				x = -9;
			} else if(x == -3) {
				x = -7;
			} else if(x == -2) {
				x = -5;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 10) {
				x = 24;
			} else if(x == 9) {
				x = 22;
			} else if(x == 8) {
				x = 19;
			} else if(x == 7) {
				x = 17;
			} else if(x == 6) {
				x = 15;
			} else if(x == 5) {
				x = 12;
			} else if(x == 4) {
				x = 10;
			} else if(x == 3) {
				x = 7;
			} else if(x == 2) {
				x = 5;
			} else if(x == 1) {
				x = 3;
			} 
		} else if(scaleDrop.options[scaleVal].text.Equals("Minor Blues")) {
			// Minor Blues covers -12 to 12, for example 3 → 6 and 12 → 24.
			if(x == -12) {
				x = -24;
			} else if(x == -11) {
				x = -21;
			} else if(x == -10) {
				x = -19;
			} else if(x == -9) {
				x = -18;
			} else if(x == -8) {
				x = -17;
			} else if(x == -7) {
				x = -14;
			} else if(x == -6) {
				x = -12;
			} else if(x == -5) {
				x = -9;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -6;
			} else if(x == -2) {
				x = -5;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 12) {
				x = 24;
			} else if(x == 11) {
				x = 22;
			} else if(x == 10) {
				x = 19;
			} else if(x == 9) {
				x = 18;
			} else if(x == 8) {
				x = 17;
			} else if(x == 7) {
				x = 15;
			} else if(x == 6) {
				x = 12;
			} else if(x == 5) {
				x = 10;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 6;
			} else if(x == 2) {
				x = 5;
			} else if(x == 1) {
				x = 3;
			} 
		} else if(scaleDrop.options[scaleVal].text.Equals("Whole Tone")) {
			// Whole Tone doubles the position: 5 → 10, -12 → -24.
			if(x == -12) {
				x = -24;
			} else if(x == -11) {
				x = -22;
			} else if(x == -10) {
				x = -20;
			} else if(x == -9) {
				x = -18;
			} else if(x == -8) {
				x = -16;
			} else if(x == -7) {
				x = -14;
			} else if(x == -6) {
				x = -12;
			} else if(x == -5) {
				x = -10;
			} else if(x == -4) {
				x = -8;
			} else if(x == -3) {
				x = -6;
			} else if(x == -2) {
				x = -4;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 12) {
				x = 24;
			} else if(x == 11) {
				x = 22;
			} else if(x == 10) {
				x = 20;
			} else if(x == 9) {
				x = 18;
			} else if(x == 8) {
				x = 16;
			} else if(x == 7) {
				x = 14;
			} else if(x == 6) {
				x = 12;
			} else if(x == 5) {
				x = 10;
			} else if(x == 4) {
				x = 8;
			} else if(x == 3) {
				x = 6;
			} else if(x == 2) {
				x = 4;
			} else if(x == 1) {
				x = 2;
			} 
		}
		return x;
	}
	
	public float CheckScales(float pitchSliVal) {
		// Same tables as CheckScalesPerNote but keyed on the scale dropdown's current value;
		// SliderPitch and GetCorrectPitch use it for new values, while CheckScalesPerNote serves
		// notes carrying their own scale.
		if(scaleDrop.options[scaleDrop.value].text.Equals("None (scale)")) {
			return pitchSliVal;
		}
		int x = (int)pitchSliVal;
		if(scaleDrop.options[scaleDrop.value].text.Equals("Major")) {
			if(x == -14) {
				x = -24;
			} else if(x == -13) {
				x = -22;
			} else if(x == -12) {
				x = -20;
			} else if(x == -11) {
				x = -19;
			} else if(x == -10){
				x = -17;
			} else if(x == -9) {
				x = -15;
			} else if(x == -8) {
				x = -13;
			} else if(x == -7) {
				x = -12;
			} else if(x == -6) {
				x = -10;
			} else if(x == -5) {
				x = -8;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -5;
			} else if(x == -2) {
				x = -3;
			} else if(x == -1) {
				x = -1;
			} else if(x == 0) {
				x = 0;
			} else if(x == 14) {
				x = 24;
			} else if(x == 13) {
				x = 23;
			} else if(x == 12) {
				x = 21;
			} else if(x == 11) {
				x = 19;
			} else if(x == 10){
				x = 17;
			} else if(x == 9) {
				x = 16;
			} else if(x == 8) {
				x = 14;
			} else if(x == 7) {
				x = 12;
			} else if(x == 6) {
				x = 11;
			} else if(x == 5) {
				x = 9;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 5;
			} else if(x == 2) {
				x = 4;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleDrop.value].text.Equals("Minor")) {
			if(x == -14) {
				x = -24;
			} else if(x == -13) {
				x = -22;
			} else if(x == -12) {
				x = -21;
			} else if(x == -11) {
				x = -19;
			} else if(x == -10){
				x = -17;
			} else if(x == -9) {
				x = -16;
			} else if(x == -8) {
				x = -14;
			} else if(x == -7) {
				x = -12;
			} else if(x == -6) {
				x = -10;
			} else if(x == -5) {
				x = -9;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -5;
			} else if(x == -2) {
				x = -4;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 14) {
				x = 24;
			} else if(x == 13) {
				x = 22;
			} else if(x == 12) {
				x = 20;
			} else if(x == 11) {
				x = 19;
			} else if(x == 10){
				x = 17;
			} else if(x == 9) {
				x = 15;
			} else if(x == 8) {
				x = 14;
			} else if(x == 7) {
				x = 12;
			} else if(x == 6) {
				x = 10;
			} else if(x == 5) {
				x = 8;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 5;
			} else if(x == 2) {
				x = 3;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleDrop.value].text.Equals("Harmonic Minor")) {
			if(x == -14) {
				x = -24;
			} else if(x == -13) {
				x = -22;
			} else if(x == -12) {
				x = -21;
			} else if(x == -11) {
				x = -19;
			} else if(x == -10){
				x = -17;
			} else if(x == -9) {
				x = -16;
			} else if(x == -8) {
				x = -13;
			} else if(x == -7) {
				x = -12;
			} else if(x == -6) {
				x = -10;
			} else if(x == -5) {
				x = -9;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -5;
			} else if(x == -2) {
				x = -4;
			} else if(x == -1) {
				x = -1;
			} else if(x == 0) {
				x = 0;
			} else if(x == 14) {
				x = 24;
			} else if(x == 13) {
				x = 23;
			} else if(x == 12) {
				x = 20;
			} else if(x == 11) {
				x = 19;
			} else if(x == 10){
				x = 17;
			} else if(x == 9) {
				x = 15;
			} else if(x == 8) {
				x = 14;
			} else if(x == 7) {
				x = 12;
			} else if(x == 6) {
				x = 11;
			} else if(x == 5) {
				x = 8;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 5;
			} else if(x == 2) {
				x = 3;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleDrop.value].text.Equals("Pentatonic Major")) {
			if(x == -10) {
				x = -24;
			} else if(x == -9) {
				x = -22;
			} else if(x == -8) {
				x = -20;
			} else if(x == -7) {
				x = -17;
			} else if(x == -6) {
				x = -15;
			} else if(x == -5) {
				x = -12;
			} else if(x == -4) {
				x = -10;
			} else if(x == -3) {
				x = -8;
			} else if(x == -2) {
				x = -5;
			} else if(x == -1) {
				x = -3;
			} else if(x == 0) {
				x = 0;
			} else if(x == 10) {
				x = 24;
			} else if(x == 9) {
				x = 21;
			} else if(x == 8) {
				x = 19;
			} else if(x == 7) {
				x = 16;
			} else if(x == 6) {
				x = 14;
			} else if(x == 5) {
				x = 12;
			} else if(x == 4) {
				x = 9;
			} else if(x == 3) {
				x = 7;
			} else if(x == 2) {
				x = 4;
			} else if(x == 1) {
				x = 2;
			}
		} else if(scaleDrop.options[scaleDrop.value].text.Equals("Pentatonic Minor")) {
			if(x == -10) {
				x = -24;
			} else if(x == -9) {
				x = -21;
			} else if(x == -8) {
				x = -19;
			} else if(x == -7) {
				x = -17;
			} else if(x == -6) {
				x = -14;
			} else if(x == -5) {
				x = -12;
			} else if(x == -4) {
				x = -9;
			} else if(x == -3) {
				x = -7;
			} else if(x == -2) {
				x = -5;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 10) {
				x = 24;
			} else if(x == 9) {
				x = 22;
			} else if(x == 8) {
				x = 19;
			} else if(x == 7) {
				x = 17;
			} else if(x == 6) {
				x = 15;
			} else if(x == 5) {
				x = 12;
			} else if(x == 4) {
				x = 10;
			} else if(x == 3) {
				x = 7;
			} else if(x == 2) {
				x = 5;
			} else if(x == 1) {
				x = 3;
			} 
		} else if(scaleDrop.options[scaleDrop.value].text.Equals("Minor Blues")) {
			if(x == -12) {
				x = -24;
			} else if(x == -11) {
				x = -21;
			} else if(x == -10) {
				x = -19;
			} else if(x == -9) {
				x = -18;
			} else if(x == -8) {
				x = -17;
			} else if(x == -7) {
				x = -14;
			} else if(x == -6) {
				x = -12;
			} else if(x == -5) {
				x = -9;
			} else if(x == -4) {
				x = -7;
			} else if(x == -3) {
				x = -6;
			} else if(x == -2) {
				x = -5;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 12) {
				x = 24;
			} else if(x == 11) {
				x = 22;
			} else if(x == 10) {
				x = 19;
			} else if(x == 9) {
				x = 18;
			} else if(x == 8) {
				x = 17;
			} else if(x == 7) {
				x = 15;
			} else if(x == 6) {
				x = 12;
			} else if(x == 5) {
				x = 10;
			} else if(x == 4) {
				x = 7;
			} else if(x == 3) {
				x = 6;
			} else if(x == 2) {
				x = 5;
			} else if(x == 1) {
				x = 3;
			} 
		} else if(scaleDrop.options[scaleDrop.value].text.Equals("Whole Tone")) {
			if(x == -12) {
				x = -24;
			} else if(x == -11) {
				x = -22;
			} else if(x == -10) {
				x = -20;
			} else if(x == -9) {
				x = -18;
			} else if(x == -8) {
				x = -16;
			} else if(x == -7) {
				x = -14;
			} else if(x == -6) {
				x = -12;
			} else if(x == -5) {
				x = -10;
			} else if(x == -4) {
				x = -8;
			} else if(x == -3) {
				x = -6;
			} else if(x == -2) {
				x = -4;
			} else if(x == -1) {
				x = -2;
			} else if(x == 0) {
				x = 0;
			} else if(x == 12) {
				x = 24;
			} else if(x == 11) {
				x = 22;
			} else if(x == 10) {
				x = 20;
			} else if(x == 9) {
				x = 18;
			} else if(x == 8) {
				x = 16;
			} else if(x == 7) {
				x = 14;
			} else if(x == 6) {
				x = 12;
			} else if(x == 5) {
				x = 10;
			} else if(x == 4) {
				x = 8;
			} else if(x == 3) {
				x = 6;
			} else if(x == 2) {
				x = 4;
			} else if(x == 1) {
				x = 2;
			} 
		}
		return x;
	}

	public void ScaleDropdown(int x) {
		// Stores the scale index on every selected note without recomputing their rates, then sets
		// the pitch slider to the table span for that scale and back to 0: ±24 for none, ±14 for
		// Major, Minor and Harmonic Minor, ±10 for the pentatonics, ±12 for Minor Blues and Whole
		// Tone. Each scaled option moves the tuning from Precise to index 0.
		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				patList[p].noteArr[t.i, t.j].scale = x;
			}
		}
		if(scaleDrop.options[x].text.Equals("None (scale)")) {
			pitchSli.minValue = -24;
			pitchSli.maxValue = 24;
			pitchSli.value = 0;
		} else if(scaleDrop.options[x].text.Equals("Major")) {
			pitchSli.minValue = -14;
			pitchSli.maxValue = 14;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		} else if(scaleDrop.options[x].text.Equals("Minor")) {
			pitchSli.minValue = -14;
			pitchSli.maxValue = 14;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		} else if(scaleDrop.options[x].text.Equals("Harmonic Minor")) {
			pitchSli.minValue = -14;
			pitchSli.maxValue = 14;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		} else if(scaleDrop.options[x].text.Equals("Pentatonic Major")) {
			pitchSli.minValue = -10;
			pitchSli.maxValue = 10;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		} else if(scaleDrop.options[x].text.Equals("Pentatonic Minor")) {
			pitchSli.minValue = -10;
			pitchSli.maxValue = 10;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		} else if(scaleDrop.options[x].text.Equals("Minor Blues")) {
			pitchSli.minValue = -12;
			pitchSli.maxValue = 12;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		} else if(scaleDrop.options[x].text.Equals("Whole Tone")) {
			pitchSli.minValue = -12;
			pitchSli.maxValue = 12;
			pitchSli.value = 0;
			if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
				tuningDrop.value = 0;
			}
		}
	}

	public float GetJustPitch(float val) {
		// Splits a semitone count into an octave factor and a degree, then multiplies by that
		// degree's ratio. Counts above 11 use factor 2, 0 to 11 use 1, -12 to -1 use 0.5 and lower
		// use 0.25: 7 → 1.5, 14 → 2 × 1.125 = 2.25, -5 → 0.5 × 1.5 = 0.75, -24 → 0.25, 24 → 4. A
		// count with a fraction matches no degree and returns only the octave factor.
		float pow;
		if(val > 11) {
			pow = 2;
			val -= 12;
		} else if(val > -1 ){
			pow = 1;
		} else if(val > -13) {
			pow = 0.5f;
			val += 12;
		} else {
			pow = 0.25f;
			val += 24;
		}
		if(val == 0f) {

		} else if(val == 1f) {
			pow *= 1.0417f;
		} else if(val == 2f) {
			pow *= 1.125f;
		} else if(val == 3f) {
			pow *= 1.2f;
		} else if(val == 4f) {
			pow *= 1.25f;
		} else if(val == 5f) {
			pow *= 1.3333f;
		} else if(val == 6f) {
			pow *= 1.4063f;
		} else if(val == 7f) {
			pow *= 1.5f;
		} else if(val == 8f) {
			pow *= 1.6f;
		} else if(val == 9f) {
			pow *= 1.6667f;
		} else if(val == 10f) {
			pow *= 1.8f;
		} else if(val == 11f) {
			pow *= 1.875f;
		} else if(val == 12f) {
			pow *= 2;
		} 

		return pow;
	}

	public void PU_SampPlay() {
		// Auditions the sample on release, only in create mode.
		if(createModeTog.isOn) {
			sampSrc.Play();
		}
	}

	public void PU_SliderPitch() {
		if(!createModeTog.isOn) {
			string after = Pattern2String();
			gc.UndoPush(UR_SliderPitch, patternSave + "^" + beforePitch, after + "^" + pitchSli.value);
			beforePitch = pitchSli.value;
		} else {
			gc.UndoPush(UR_SliderPitch, beforePitch + "", pitchSli.value + "");
			beforePitch = pitchSli.value;
		}
	}

	public void UR_SliderPitch(string arg) {
		string[] data = arg.Split(new []{"^"}, System.StringSplitOptions.None);
		if(data.Length > 1) {
			pitchSli.value = float.Parse(data[1]);
			beforePitch = pitchSli.value;
			String2Pattern(data[0]);
		} else {
			pitchSli.value = float.Parse(arg);
			beforePitch = pitchSli.value;
		}
	}

	public void SliderRoll(float num) {
		// Sets the repeat count of each selected cell, note or not; Update only rolls notes whose
		// value is above 1.
		if(!createModeTog.isOn) {
			patternSave = Pattern2String();
		}

		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				patList[p].noteArr[t.i, t.j].roll = num;
			}
		}
	}

	public void PU_SliderRoll() {
		if(!createModeTog.isOn) {
			string after = Pattern2String();
			gc.UndoPush(UR_SliderRoll, patternSave + "^" + beforeRoll, after + "^" + rollSli.value);
			beforeRoll = rollSli.value;
		} else {
			gc.UndoPush(UR_SliderRoll, beforeRoll + "", rollSli.value + "");
			beforeRoll = rollSli.value;
		}
	}

	public void UR_SliderRoll(string arg) {
		string[] data = arg.Split(new []{"^"}, System.StringSplitOptions.None);
		if(data.Length > 1) {
			rollSli.value = float.Parse(data[1]);
			beforeRoll = rollSli.value;
			String2Pattern(data[0]);
		} else {
			rollSli.value = float.Parse(arg);
			beforeRoll = rollSli.value;
		}
	}

	public void SliderLength(float num) {
		// Sets length on every selected cell; 24.3 and above means the whole sample plays.
		if(!createModeTog.isOn) {
			patternSave = Pattern2String();
		}

		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				patList[p].noteArr[t.i, t.j].length = num;
			}
		}
	}

	public void PU_SliderLength() {
		if(!createModeTog.isOn) {
			string after = Pattern2String();
			gc.UndoPush(UR_SliderLength, patternSave + "^" + beforeLength, after + "^" + lengthSli.value);
			beforeLength = lengthSli.value;
		} else {
			gc.UndoPush(UR_SliderLength, beforeLength + "", lengthSli.value + "");
			beforeLength = lengthSli.value;
		}
	}

	public void UR_SliderLength(string arg) {
		string[] data = arg.Split(new []{"^"}, System.StringSplitOptions.None);
		if(data.Length > 1) {
			lengthSli.value = float.Parse(data[1]);
			beforeLength = lengthSli.value;
			String2Pattern(data[0]);
		} else {
			lengthSli.value = float.Parse(arg);
			beforeLength = lengthSli.value;
		}
	}

	public float GetCorrectPitch(float pitch) {
		// Converts a slider value to a playback rate under the current tuning. Equal and Just
		// tuning truncate before snapping, so 3.7 acts as 3; Precise uses 1.05946^value directly,
		// 0.5 giving about 1.029. Any option text other than the two checked takes the
		// equal-tuning branch.
		if(tuningDrop.options[tuningDrop.value].text.Equals("Just Tuning")) {
			float snapped = CheckScales((int)pitch);
			pitch = GetJustPitch(snapped);
		} else if(tuningDrop.options[tuningDrop.value].text.Equals("Precise Tuning")) {
			pitch = Mathf.Pow(1.05946f, pitch);
		} else {
			float snapped = CheckScales((int)pitch);
			pitch = Mathf.Pow(1.05946f, snapped);
		}
		return pitch;
	}

	public Color GetHSV(float pitch, float l, bool noConvert = false) {
		// With noConvert the pitch is already a rate; otherwise it is a slider value turned into
		// one by GetCorrectPitch.
		if(!noConvert) {
			pitch = GetCorrectPitch(pitch);
		}
		// Hue is rate / 4 at saturation 0.18 and full brightness, and alpha carries the level:
		// rate 1 gives hue 0.25, rate 2 gives 0.5.
		Color col = Color.HSVToRGB(pitch / 4f, .18f, 1f);
		col.a = l;
		return col;
	}

	// Change nudge paramaters
	public void SliderNudge(float input) {
		// Nudge is seconds that Update adds to both the start and the kill time of a note.
		if(!createModeTog.isOn) {
			patternSave = Pattern2String();
		}

		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				patList[p].noteArr[t.i, t.j].nudge = input;
			}
		}
	}

	public void PU_SliderNudge() {
		if(!createModeTog.isOn) {
			string after = Pattern2String();
			gc.UndoPush(UR_SliderNudge, patternSave + "^" + beforeNudge, after + "^" + nudgeSli.value);
			beforeNudge = nudgeSli.value;
		} else {
			gc.UndoPush(UR_SliderNudge, beforeNudge + "", nudgeSli.value + "");
			beforeNudge = nudgeSli.value;
		}
	}

	public void UR_SliderNudge(string arg) {
		string[] data = arg.Split(new []{"^"}, System.StringSplitOptions.None);
		if(data.Length > 1) {
			nudgeSli.value = float.Parse(data[1]);
			beforeNudge = nudgeSli.value;
			String2Pattern(data[0]);
		} else {
			nudgeSli.value = float.Parse(arg);
			beforeNudge = nudgeSli.value;
		}
	}

	public void SliderPan(float input) {
		if(!createModeTog.isOn) {
			patternSave = Pattern2String();
		}

		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				// Written straight to each selected cell's source, which both playback and
				// Pattern2String read.
				patList[p].noteArr[t.i, t.j].asrc.panStereo = input;
			}
		}
	}

	public void PU_SliderPan() {
		if(!createModeTog.isOn) {
			string after = Pattern2String();
			gc.UndoPush(UR_SliderPan, patternSave + "^" + beforePan, after + "^" + panSli.value);
			beforePan = panSli.value;
		} else {
			gc.UndoPush(UR_SliderPan, beforePan + "", panSli.value + "");
			beforePan = panSli.value;
		}
	}

	public void UR_SliderPan(string arg) {
		string[] data = arg.Split(new []{"^"}, System.StringSplitOptions.None);
		if(data.Length > 1) {
			panSli.value = float.Parse(data[1]);
			beforePan = panSli.value;
			String2Pattern(data[0]);
		} else {
			panSli.value = float.Parse(arg);
			beforePan = panSli.value;
		}
	}
/*-------------------------------------------------------------*/

	public void PlaySample() {
		// Auditions the current sample, then outside create mode gives it to every selected cell
		// holding a note, pushing a snapshot pair only when at least one note changed.
		if(sampSrc.clip != null) {
			sampSrc.Play();
		}		
		// Update all active notes w/ new sample
		if(!createModeTog.isOn) {
			bool edited = false;
			string before = Pattern2String();
			foreach(BM_Tog t in arr) {
				if(t.tog.isOn) {
					if(patList[p].noteArr[t.i, t.j].active) {
						patList[p].noteArr[t.i, t.j].Sample(samp);
						arr[t.i, t.j].transform.GetChild(0).GetComponent<Image>().sprite = samp.sprite;
						edited = true;
					}
				}
			}
			if(edited) {
				string after = Pattern2String();
				gc.UndoPush(String2Pattern, before, after);
			}
		}
	}

	public void NextSample() {
		// The step is pushed as old = new − 1 and new; beforeSamp takes the new value.
		beforeSamp = ++sampSli.value;
		gc.UndoPush(UR_SliderSamp, (sampSli.value - 1) + "", sampSli.value + "");
	}



	public void PreviousSample() {
		// Mirror of NextSample: old = new + 1.
		beforeSamp = --sampSli.value;
		gc.UndoPush(UR_SliderSamp, (sampSli.value + 1) + "", sampSli.value + "");
	}

	public void ByPackOrType(bool x) {
		// Rebuilds the browser dropdown from pack names or from twelve fixed type labels, whose
		// order is the index mapping in PackChoiceDropdown and SetSample. firstTimeDrop is saved
		// before the value and option reset and restored after it; PackChoiceDropdown(0) then
		// loads the first list.
		bool savedFirstTimeDrop = firstTimeDrop;
		beatMachDrop.value = 0;
		if(x) {
			beatMachDrop.ClearOptions();
			for(int i = 0; i < f.packs.Count; i++) {
				beatMachDrop.options.Add(new Dropdown.OptionData(){text=f.packs[i].name});
			}

			// The caption text is written directly from the first option.
			beatMachDrop.transform.GetChild(0).GetComponent<Text>().text = beatMachDrop.options[0].text;

		} else {
			beatMachDrop.ClearOptions();
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Kicks"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Snares"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Hats"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Toms"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Claps"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Percs"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Synths"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Tones"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Vocals"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Cymbals"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="Others"});
			beatMachDrop.options.Add(new Dropdown.OptionData(){text="User's"});


			beatMachDrop.transform.GetChild(0).GetComponent<Text>().text = beatMachDrop.options[0].text;
		}
		firstTimeDrop = savedFirstTimeDrop;
		PackChoiceDropdown(0);
	}

	public void RollSpeedPoint5(bool x) {
		// Each speed toggle that turns on sets rollSpeed, applies it to selected cells and pushes
		// the change 0.5 s later through PU_RollSpeedHelper; turning off does nothing.
		if(x) {
			rollSpeed = .5f;
			StartCoroutine(PU_RollSpeedHelper());
			foreach(BM_Tog t in arr) {
				if(t.tog.isOn) {
					patList[p].noteArr[t.i,t.j].rollSpeed = rollSpeed;
				}
			}
		}
	}

	public void RollSpeed1(bool x) {
		if(x) {
			rollSpeed = 1;
			StartCoroutine(PU_RollSpeedHelper());
			foreach(BM_Tog t in arr) {
				if(t.tog.isOn) {
					patList[p].noteArr[t.i,t.j].rollSpeed = rollSpeed;
				}
			}
		}
	}

	public void RollSpeed2(bool x) {
		if(x) {
			rollSpeed = 2;
			StartCoroutine(PU_RollSpeedHelper());
			foreach(BM_Tog t in arr) {
				if(t.tog.isOn) {
					patList[p].noteArr[t.i,t.j].rollSpeed = rollSpeed;
				}
			}
		}
	}

	IEnumerator PU_RollSpeedHelper() {
		yield return new WaitForSeconds(0.5f);
		gc.UndoPush(UR_RollSpeed, beforeRollSpeed + "", rollSpeed + "");
		beforeRollSpeed = rollSpeed;
	}

	public void UR_RollSpeed(string arg) {
		// Sets rollSpeed and its toggle from the string and applies it to every selected cell.
		SetRollSpeed(float.Parse(arg));
		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				patList[p].noteArr[t.i,t.j].rollSpeed = rollSpeed;
			}
		}
		beforeRollSpeed = rollSpeed;
	}

	private void SetRollSpeed(float val) {
		// Turns on the toggle nearest the value: above 1.9 → 2, above 0.9 → 1, above 0.4 → 0.5;
		// lower values set rollSpeed without touching a toggle.
		rollSpeed = val;
		if(val > 1.9f) {
			rollSpeedTogs[2].isOn = true;
		} else if(val > 0.9f) {
			rollSpeedTogs[1].isOn = true;
		} else if(val > 0.4f) {
			rollSpeedTogs[0].isOn = true;
		}
	}

	public void PU_byPackOrType() {
		StartCoroutine(PU_ByPackOrTypeHelper());
	}

	IEnumerator PU_ByPackOrTypeHelper() {
		yield return new WaitForSeconds(0.5f);
		// The redo string always names pack index 0 with the current sample index.
		gc.UndoPush(UR_ByPackOrType, beforePack + "," + beforeSamp, 0 + "," + sampSli.value);
		beforePack = beatMachDrop.value;
		beforeSamp = sampSli.value;
	}

	public void UR_ByPackOrType(string arg) {
		// Flips the by-pack toggle whichever direction is applied, then sets dropdown and sample
		// from "pack,sample".
		byPack.isOn = !byPack.isOn;
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		beatMachDrop.value = int.Parse(data[0]);
		sampSli.value = int.Parse(data[1]);
		beforePack = beatMachDrop.value;
		beforeSamp = sampSli.value;
	}

	public void QuickPick() {
		// Five values in the order UR_QuickPick reads them; the level is drawn from 0.2 up to the
		// slider maximum.
		string before = beatMachDrop.value + "," + sampSli.value + "," + panSli.value + "," + pitchSli.value + "," + levelSli.value;


		beatMachDrop.value = Random.Range(0, beatMachDrop.options.Count);
		sampSli.value = Random.Range(sampSli.minValue, sampSli.maxValue);
		panSli.value = Random.Range(panSli.minValue, panSli.maxValue);
		pitchSli.value = Random.Range(pitchSli.minValue, pitchSli.maxValue);
		levelSli.value = Random.Range(0.2f, levelSli.maxValue);
		
		string after = beatMachDrop.value + "," + sampSli.value + "," + panSli.value + "," + pitchSli.value + "," + levelSli.value;
		gc.UndoPush(UR_QuickPick, before, after);
	}

	public void UR_QuickPick(string arg) {
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		beatMachDrop.value = int.Parse(data[0]);
		sampSli.value = float.Parse(data[1]);
		panSli.value = float.Parse(data[2]);
		pitchSli.value = float.Parse(data[3]);
		levelSli.value = float.Parse(data[4]);
	}

	public bool KickProb(int j) {
		// True on step 0 always, on other even steps with chance 1 − 0.8 × 0.5 = 0.6, and on odd
		// steps with chance 0.2, from Random.Range(0,5) == 0 at 1/5 and Random.Range(0,2) == 0 at
		// 1/2.
		if(Random.Range(0,5) == 0 ||
		(j % 2 == 0 && Random.Range(0,2) == 0) ||
		j == 0) {
			return true;
		}
		return false;
	}
	
	public void PackChoiceDropdown(int val) {
		// In type mode only indices 0 to 11 change curList; any other index keeps the previous
		// list.
		float prevValue = sampSli.value;
		if(byPack.isOn) {
			curList = f.packs[val].samps;
		} else {
			if(val == 0)
				curList = f.kicks;
			else if(val == 1)
				curList = f.snares;
			else if(val == 2)
				curList = f.hats;
			else if(val == 3)
				curList = f.toms;
			else if(val == 4)
				curList = f.claps;
			else if(val == 5)
				curList = f.percs;
			else if(val == 6)
				curList = f.synths;
			else if(val == 7)
				curList = f.tones;
			else if(val == 8)
				curList = f.vocals;
			else if(val == 9)
				curList = f.cymbals;
			else if(val == 10)
				curList = f.others;
			else if(val == 11)
				curList = f.users;
		}

		// An empty list sets max 0, so SampleSlider finds index 0 out of range and loads the empty
		// sample.
		if(curList.Count > 0) {
			sampSli.maxValue = curList.Count - 1;
		} else {
			sampSli.maxValue = 0;
		}

		// When the value did not move, SampleSlider is called directly so samp is taken from the
		// new list.
		if(prevValue == sampSli.value) {
			SampleSlider(prevValue);
		}
	}

	public void PU_PackChoiceDropDown() {
		StartCoroutine(PU_PackChoice());
	}

	IEnumerator PU_PackChoice() {
		// Pushes 0.5 s after the dropdown change, so the sample index read here includes any
		// change the new list caused.
		yield return new WaitForSeconds(0.5f);
		gc.UndoPush(UR_PackChoiceDropDown, beforePack + "," + beforeSamp, beatMachDrop.value + "," + sampSli.value);
		beforePack = beatMachDrop.value;
		beforeSamp = sampSli.value;
	}

	public void UR_PackChoiceDropDown(string arg) {
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		beatMachDrop.value = int.Parse(data[0]);
		sampSli.value = int.Parse(data[1]);
		beforePack = beatMachDrop.value;
		beforeSamp = sampSli.value;
	}


	public void SampleSlider(float x) {
		// Loads curList[(int)x] into samp, the audition source and the sample button; a null list
		// or index past its end loads an empty Sample with the error image. The first call after
		// firstTimeDrop was cleared only sets the flag instead of playing. Every selected cell
		// holding a note then takes the new sample, with no undo entry.
		int y = (int)x;
		if(curList != null && y < curList.Count) {
			samp = curList[y];
			sampSrc.clip = samp.clip;
			sampButton.transform.GetChild(0).GetComponent<Image>().sprite = samp.sprite;
			sampButton.GetComponent<Image>().color = GetHSV(pitchSli.value, levelSli.value);
			sampButton.transform.GetChild(1).GetComponent<Text>().text = samp.clip.name;
			if(firstTimeDrop) {
				sampSrc.Play();
			} else {
				firstTimeDrop = true;
			}
		} else {
			samp = new Sample(null);
			sampSrc.clip = null;
			sampButton.transform.GetChild(0).GetComponent<Image>().sprite = errorImg;
			sampButton.GetComponent<Image>().color = Color.white;
			sampButton.transform.GetChild(1).GetComponent<Text>().text = "None";
		}
		foreach(BM_Tog t in arr) {
			if(t.tog.isOn) {
				if(patList[p].noteArr[t.i, t.j].active) {
					patList[p].noteArr[t.i, t.j].Sample(samp);
					arr[t.i, t.j].transform.GetChild(0).GetComponent<Image>().sprite = samp.sprite;
				}
			}
		}
	}

	public void RefreshPack() {
		// Clearing firstTimeDrop makes the refresh load the sample without auditioning it.
		firstTimeDrop = false;
		float prevValue = sampSli.value;
		if(curList.Count > 0) {
			sampSli.maxValue = curList.Count - 1;
		} else {
			sampSli.maxValue = 0;
		}

		if(prevValue == sampSli.value) {
			SampleSlider(prevValue);
		}
	}

	public void PU_SliderSamp() {
		// Pushes the last committed and current sample index for UR_SliderSamp.
		gc.UndoPush(UR_SliderSamp, beforeSamp + "", sampSli.value + "");
		beforeSamp = sampSli.value;
	}

	public void UR_SliderSamp(string arg) {
		sampSli.value = float.Parse(arg);
		beforeSamp = sampSli.value;
	}

	public void SliderShift(float num) {
		// Snaps the slider to one of six step offsets, 0, 1/4, 1/3, 1/2, 2/3 or 3/4, for each
		// selected row of the current pattern; muted rows keep showing M. Before and after are all
		// row shifts as a comma list with a trailing comma.
		string before = "";
		for(int i = 0; i < rowSel.Length; i++) {
			before += patList[p].shift[i] + ",";
		}
		int z = (int)num;
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				if(z == 0) {
					patList[p].shift[i] = 0f;
					rowText[i].text = mute[i] ? "M" : "";
				} else if(z == 1) {
					patList[p].shift[i] = .25f;
					rowText[i].text = mute[i] ? "M" : "+1/4";
				} else if(z == 2) {
					patList[p].shift[i] = .33333334f;
					rowText[i].text = mute[i] ? "M" : "+1/3";
				} else if(z == 3) {
					patList[p].shift[i] = .5f;
					rowText[i].text = mute[i] ? "M" : "+1/2";
				} else if(z == 4) {
					patList[p].shift[i] = .6666667f;
					rowText[i].text = mute[i] ? "M" : "+2/3";
				} else if(z == 5) {
					patList[p].shift[i] = .75f;
					rowText[i].text = mute[i] ? "M" : "+3/4";
				}
			}
		}
		string after = "";
		for(int i = 0; i < rowSel.Length; i++) {
			after += patList[p].shift[i] + ",";
		}
		gc.UndoPush(UR_SliderShift, before, after);
	}

	public void UR_SliderShift(string arg) {
		// Restores every row's shift from the list and relabels by threshold: 0.3333 is above 0.32
		// → +1/3, 0.25 above 0.24 → +1/4, and a value above 0.98 is replaced with 0.5.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		for(int i = 0; i < rowSel.Length; i++) {
			patList[p].shift[i] = float.Parse(data[i]);
			if(patList[p].shift[i] > .98f) {
				patList[p].shift[i] = .5f;
				rowText[i].text = "+1/2";
			} else if(patList[p].shift[i] > .74f) {
				rowText[i].text = "+3/4";
			} else if(patList[p].shift[i] > .65f) {
				rowText[i].text = "+2/3";
			} else if(patList[p].shift[i] > .49f) {
				rowText[i].text = "+1/2";
			} else if(patList[p].shift[i] > .32f) {
				rowText[i].text = "+1/3";
			} else if(patList[p].shift[i] > .24f) {
				rowText[i].text = "+1/4";
			} else {
				rowText[i].text = "";
			}
		}
	}

	public void Mute() {
		// Toggles mute on each selected row and pushes the same row list for undo and redo;
		// UR_Mute toggles every listed row, so applying it again reverses it.
		List<string> temp = new List<string>();
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				temp.Add(i + "");
				if(mute[i]) {
					mute[i] = false;
					if(patList[p].shift[i] > .98f) {
						patList[p].shift[i] = .5f;
						rowText[i].text = "+1/2";
					} else if(patList[p].shift[i] > .74f) {
						rowText[i].text = "+3/4";
					} else if(patList[p].shift[i] > .65f) {
						rowText[i].text = "+2/3";
					} else if(patList[p].shift[i] > .49f) {
						rowText[i].text = "+1/2";
					} else if(patList[p].shift[i] > .32f) {
						rowText[i].text = "+1/3";
					} else if(patList[p].shift[i] > .24f) {
						rowText[i].text = "+1/4";
					} else {
						rowText[i].text = "";
					}
				} else {
					mute[i] = true;
					rowText[i].text = "M";
				}
			}
		}
		if(temp.Count > 0) {
			gc.UndoPush(UR_Mute, string.Join(",", temp.ToArray()), string.Join(",", temp.ToArray()));
		}
	}

	public bool IsAnyRowSelected() {
		bool hasOne = false;
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				hasOne = true;
				// Setting i past the end stops the loop at the first selected row.
				i = rowSel.Length;
			}
		}
		return hasOne;
	}

	public void Solo() {
		// The first press, with a row selected, unmutes the selected rows and mutes all others;
		// the next press unmutes every row. The list for UR_Mute holds the selected rows it
		// unmuted and every unselected row, or on the second press each row it unmuted. With no
		// row selected the first press goes straight to unmuting all.
		List<string> temp = new List<string>();
		if(solo && IsAnyRowSelected()) {
			solo = false;
			
			
			
			for(int i = 0; i < rowSel.Length; i++) {
				if(rowSel[i].isOn) {
					if(mute[i]) temp.Add(i + "");
					mute[i] = false;
					if(patList[p].shift[i] > .98f) {
						patList[p].shift[i] = .5f;
						rowText[i].text = "+1/2";
					} else if(patList[p].shift[i] > .74f) {
						rowText[i].text = "+3/4";
					} else if(patList[p].shift[i] > .65f) {
						rowText[i].text = "+2/3";
					} else if(patList[p].shift[i] > .49f) {
						rowText[i].text = "+1/2";
					} else if(patList[p].shift[i] > .32f) {
						rowText[i].text = "+1/3";
					} else if(patList[p].shift[i] > .24f) {
						rowText[i].text = "+1/4";
					} else {
						rowText[i].text = "";
					}
				} else {
					temp.Add(i + "");
					mute[i] = true;
					rowText[i].text = "M";
				}
			}
			soloButtonText.text = "Un-Mute\nAll";
			if(temp.Count > 0) {
				gc.UndoPush(UR_Mute, string.Join(",", temp.ToArray()), string.Join(",", temp.ToArray()));
			}
		} else {
			solo = true;
			for(int i = 0; i < rowSel.Length; i++) {
				if(mute[i]) {
					mute[i] = false;
					if(patList[p].shift[i] > .98f) {
						patList[p].shift[i] = .5f;
						rowText[i].text = "+1/2";
					} else if(patList[p].shift[i] > .74f) {
						rowText[i].text = "+3/4";
					} else if(patList[p].shift[i] > .65f) {
						rowText[i].text = "+2/3";
					} else if(patList[p].shift[i] > .49f) {
						rowText[i].text = "+1/2";
					} else if(patList[p].shift[i] > .32f) {
						rowText[i].text = "+1/3";
					} else if(patList[p].shift[i] > .24f) {
						rowText[i].text = "+1/4";
					} else {
						rowText[i].text = "";
					}
					temp.Add(i + "");
				}
			}
			soloButtonText.text = "Solo\nRow";
			if(temp.Count > 0) {
				gc.UndoPush(UR_Mute, string.Join(",", temp.ToArray()), string.Join(",", temp.ToArray()));
			}
		}
	}

	public void MuteOrUnmuteRow(int i) {
		// Toggles one row with no undo entry; unmuting restores the shift label by the usual
		// thresholds.
		if(mute[i]) {
			mute[i] = false;
			if(patList[p].shift[i] > .98f) {
				patList[p].shift[i] = .5f;
				rowText[i].text = "+1/2";
			} else if(patList[p].shift[i] > .74f) {
				rowText[i].text = "+3/4";
			} else if(patList[p].shift[i] > .65f) {
				rowText[i].text = "+2/3";
			} else if(patList[p].shift[i] > .49f) {
				rowText[i].text = "+1/2";
			} else if(patList[p].shift[i] > .32f) {
				rowText[i].text = "+1/3";
			} else if(patList[p].shift[i] > .24f) {
				rowText[i].text = "+1/4";
			} else {
				rowText[i].text = "";
			}
		} else {
			mute[i] = true;
			rowText[i].text = "M";
		}
	}

	public void MuteRow(int i) {
		// Mutes one row with no undo entry.
		mute[i] = true;
		rowText[i].text = "M";
	}

	public void SoloRow(int i) {
			// Unmutes one row and restores its shift label, with no undo entry.
			mute[i] = false;
			if(patList[p].shift[i] > .98f) {
				patList[p].shift[i] = .5f;
				rowText[i].text = "+1/2";
			} else if(patList[p].shift[i] > .74f) {
				rowText[i].text = "+3/4";
			} else if(patList[p].shift[i] > .65f) {
				rowText[i].text = "+2/3";
			} else if(patList[p].shift[i] > .49f) {
				rowText[i].text = "+1/2";
			} else if(patList[p].shift[i] > .32f) {
				rowText[i].text = "+1/3";
			} else if(patList[p].shift[i] > .24f) {
				rowText[i].text = "+1/4";
			} else {
				rowText[i].text = "";
			}
	}

	public void UR_Mute(string arg) {
		// Toggles each row index in the comma list, so the same string serves undo and redo.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		for(int i = 0; i < data.Length; i++) {
			int ii = int.Parse(data[i]);
			if(mute[ii]) {
				mute[ii] = false;
				if(patList[p].shift[ii] > .98f) {
					patList[p].shift[ii] = .5f;
					rowText[ii].text = "+1/2";
				} else if(patList[p].shift[ii] > .74f) {
					rowText[ii].text = "+3/4";
				} else if(patList[p].shift[ii] > .65f) {
					rowText[ii].text = "+2/3";
				} else if(patList[p].shift[ii] > .49f) {
					rowText[ii].text = "+1/2";
				} else if(patList[p].shift[ii] > .32f) {
					rowText[ii].text = "+1/3";
				} else if(patList[p].shift[ii] > .24f) {
					rowText[ii].text = "+1/4";
				} else {
					rowText[ii].text = "";
				}
			} else {
				mute[ii] = true;
				rowText[ii].text = "M";
			}
		}
	}

	public void SelectActive() {
		// The cells this selects, as "i,j,i,j..."; pattern strings hold no selection.
		List<string> cells = new List<string>();
		// Only cells not already on are recorded, so undo turns off just the cells this call
		// turned on.
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				for(int j = 0; j < 16; j++) {
					if(patList[p].noteArr[i, j].active) {
						if(!arr[i, j].tog.isOn) cells.Add(i + "," + j);
						arr[i, j].tog.isOn = true;
					}
				}
			}
		}
		if(cells.Count > 0) {
			gc.UndoPush(UR_SelectActive, string.Join(",", cells.ToArray()) + "-wasOff", string.Join(",", cells.ToArray()) + "-wasOn");
		}
	}

	public void UR_SelectActive(string arg) {
		// Reads "i,j,i,j...-wasOff" or "-wasOn"; in create mode the cells are toggled on whatever
		// the suffix.
		string[] data2 = arg.Split(new []{"-"}, System.StringSplitOptions.None);
		string[] data = data2[0].Split(new []{","}, System.StringSplitOptions.None);
		if(createModeTog.isOn) {
			for(int i = 0; i < data.Length; i += 2) {
				arr[int.Parse(data[i]), int.Parse(data[i + 1])].tog.isOn = true;
			}
		} else {
			if(data2[1].Equals("wasOff")) {
				for(int i = 0; i < data.Length; i += 2) {
					arr[int.Parse(data[i]), int.Parse(data[i + 1])].tog.isOn = false;
				}
			} else {
				for(int i = 0; i < data.Length; i += 2) {
					arr[int.Parse(data[i]), int.Parse(data[i + 1])].tog.isOn = true;
				}
			}
		}
	}

	public void SelectEmpty() {
		// Selects every empty cell in the selected rows between two pattern snapshots.
		string before = Pattern2String();
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				for(int j = 0; j < 16; j++) {
					if(!patList[p].noteArr[i, j].active) {
						arr[i, j].tog.isOn = true;
					}
				}
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void SelectRandom() {
		// In create mode picks empty cells, otherwise cells with notes, each with chance 4/15 from
		// Random.Range(0, 15) < 4; only selected rows are visited.
		string before = Pattern2String();
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				for(int j = 0; j < 16; j++) {
					if(createModeTog.isOn) {
						if(!patList[p].noteArr[i, j].active && Random.Range(0, 15) < 4) {
							arr[i, j].tog.isOn = true;
						}
					} else {
						if(patList[p].noteArr[i, j].active && Random.Range(0, 15) < 4) {
							arr[i, j].tog.isOn = true;
						} 
					}
				}
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void UR_UndoSelector(string arg) {
		// Reads "i,j,...-delete" to delete those notes and clear their cells, or any other suffix
		// to select the cells.
		string[] data2 = arg.Split(new []{"-"}, System.StringSplitOptions.None);
		string[] data = data2[0].Split(new []{","}, System.StringSplitOptions.None);
		if(data2[1].Equals("delete")) {
			for(int i = 0; i < data.Length; i += 2) {
				int ii = int.Parse(data[i]);
				int jj = int.Parse(data[i + 1]);
				patList[p].noteArr[ii, jj].Delete();
				arr[ii, jj].Reset();
				arr[ii, jj].tog.isOn = false;
			}
		} else {
			for(int i = 0; i < data.Length; i += 2) {
				arr[int.Parse(data[i]), int.Parse(data[i + 1])].tog.isOn = true;
			}
		}
	}

	public void DeleteNotes() {
		// Deletes the note in every selected cell across all rows, whether or not the row itself
		// is selected.
		string before = Pattern2String();
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				if(arr[i,j].tog.isOn) {
					patList[p].noteArr[i, j].Delete();
					arr[i, j].Reset();
					arr[i, j].tog.isOn = false;
				}
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void Clear() {
		// Empties the current pattern's notes, cells and shifts, keeping M on muted rows; it
		// pushes no undo, so callers take snapshots around it.
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				patList[p].noteArr[i, j].Delete();
				arr[i, j].Reset();
				arr[i, j].tog.isOn = false;
				patList[p].shift[i] = 0;
				rowText[i].text = mute[i] ? "M" : "";
			}
		}
	}

	public void SwitchPattern() {
		// Repaints every cell from patList[p]; it must follow any change of p for the grid to
		// match the pattern being edited.
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				arr[i, j].Set(patList[p].noteArr[i, j].color, patList[p].noteArr[i, j].sprite);
			}
		}
	}

	public void NextPattern() {
		// Moves to the next slot, or at the end raises the slider maximum and moves onto the new
		// slot; a value one past patList is what makes ArrangeSlider insert a new pattern.
		if(arrangeSli.value < arrangeSli.maxValue) {
			beforeArrange = ++arrangeSli.value;
			gc.UndoPush(UR_SliderArrange, (arrangeSli.value - 1) + "", arrangeSli.value + "");
		} else {
			arrangeSli.maxValue++;
			beforeArrange = ++arrangeSli.value;
			gc.UndoPush(UR_NextPattern, "undo", "redo");
		}
	}

	public void UR_NextPattern(string arg) {
		// "undo" lowers the maximum and puts the slider on it, "redo" raises it again; the
		// inserted BM_Pattern stays in patList either way.
		if(arg.Equals("undo")) {
			arrangeSli.value = --arrangeSli.maxValue;
		} else {
			arrangeSli.value = ++arrangeSli.maxValue;
		}
		beforeArrange = arrangeSli.value;
	}

	public void PrevPattern() {
		// At slot 0 nothing moves and nothing is pushed.
		if(arrangeSli.value > 0) {
			beforeArrange = --arrangeSli.value;
			gc.UndoPush(UR_SliderArrange, (arrangeSli.value + 1) + "", arrangeSli.value + "");
		}
	}

	public void CopyRow() {
		// Joins Pattern2StringRow of each selected row with "xR" and drops the final separator;
		// with no row selected copyRow is empty.
		copyRow = "";
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				copyRow = copyRow + Pattern2StringRow(i) + "xR";
			}
		}
		if(copyRow.Length >= 2) {
			copyRow = copyRow.Remove(copyRow.Length - 2);
		}
	}

	public void PasteRow() {
		// Copied rows go to selected rows in order, and selected rows beyond the copied count are
		// left alone. With nothing copied, Split yields one empty string, so the first selected
		// row is cleared.
		string before = Pattern2String();
		string[] data = copyRow.Split(new []{"xR"}, System.StringSplitOptions.None);
		Debug.Log(data.Length);
		int j = 0;
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn && j < data.Length) {
				String2PatternRow(data[j], i);
				j++;
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void CopyPattern() {
		// Pushes the previous and new copy source for UR_CopyPattern.
		gc.UndoPush(UR_CopyPattern, copyPatternNum + "", p + "");
		copyPatternNum = p;
	}

	public void UR_CopyPattern(string arg) {
		copyPatternNum = int.Parse(arg);
	}

	public void PastePattern() {
		// Copies each note and shift from the copied pattern into the current one through Assign,
		// repaints, and relabels shifts.
		if(copyPatternNum >= 0) {
			string before = Pattern2String();
			for(int i = 0; i < rowSel.Length; i++) {
				for(int j = 0; j < 16; j++) {
					patList[p].noteArr[i,j].Assign(patList[copyPatternNum].noteArr[i,j]);
					arr[i,j].Set(patList[p].noteArr[i,j].color, patList[p].noteArr[i,j].sprite);
				}
				patList[p].shift[i] = patList[copyPatternNum].shift[i];
			}
			UpdateShiftText();
			string after = Pattern2String();
			gc.UndoPush(String2Pattern, before, after);
		}
	}

	public void UpdateShiftText() {
		// Relabels every row from its shift by threshold, showing M on muted rows; a shift above
		// 0.98 is first replaced with 0.5.
		for(int i = 0; i < rowSel.Length; i++) {
			if(patList[p].shift[i] > .98f) {
				patList[p].shift[i] = .5f;
				rowText[i].text = mute[i] ? "M" : "+1/2";
			} else if(patList[p].shift[i] > .74f) {
				rowText[i].text = mute[i] ? "M" : "+3/4";
			} else if(patList[p].shift[i] > .65f) {
				rowText[i].text = mute[i] ? "M" : "+2/3";
			} else if(patList[p].shift[i] > .49f) {
				rowText[i].text = mute[i] ? "M" : "+1/2";
			} else if(patList[p].shift[i] > .32f) {
				rowText[i].text = mute[i] ? "M" : "+1/3";
			} else if(patList[p].shift[i] > .24f) {
				rowText[i].text = mute[i] ? "M" : "+1/4";
			} else {
				rowText[i].text = mute[i] ? "M" : "";
			}
		}
	}

	public void UR_PastePattern(string arg) {
		// "undo" copies the current pattern's notes and shifts into the copied-from slot and
		// paints the grid from that slot; any other value repeats the paste into the current
		// pattern.
		if(arg.Equals("undo")) {
			for(int i = 0; i < rowSel.Length; i++) {
				for(int j = 0; j < 16; j++) {
					patList[copyPatternNum].noteArr[i,j].Assign(patList[p].noteArr[i,j]);
					arr[i,j].Set(patList[copyPatternNum].noteArr[i,j].color, patList[copyPatternNum].noteArr[i,j].sprite);
				}
				patList[copyPatternNum].shift[i] = patList[p].shift[i];
			}
		} else {
			for(int i = 0; i < rowSel.Length; i++) {
				for(int j = 0; j < 16; j++) {
					patList[p].noteArr[i,j].Assign(patList[copyPatternNum].noteArr[i,j]);
					arr[i,j].Set(patList[p].noteArr[i,j].color, patList[p].noteArr[i,j].sprite);
				}
				patList[p].shift[i] = patList[copyPatternNum].shift[i];
			}
		}
		UpdateShiftText();
	}

	public void DeletePattern() {
		// Pending kill and fade events name patterns by index, which shift when one is removed, so
		// they are dropped first.
		eventKillNote.Clear();
		eventKillRoll.Clear();
		fadingSources.Clear();
		string before = Pattern2String();
		int tempP = p;
		float max = arrangeSli.maxValue;
		// With more than one pattern the current one is cleared, deleted and removed; if it was
		// not last, ArrangeSlider reloads the slot that now holds the following pattern, otherwise
		// only the maximum drops. A lone pattern is only cleared.
		if(arrangeSli.maxValue > 0) {
			Clear();
			patList[p].Delete();
			patList.RemoveAt(p);
			if(arrangeSli.value < arrangeSli.maxValue) {
				arrangeSli.maxValue--;
				ArrangeSlider(arrangeSli.value);
			} else {
				arrangeSli.maxValue--;
			}
			
		} else {
			Clear();
		}
		string after = Pattern2String();
		// Strings are "undo+pattern+index+max" and "redo+pattern+index+max", split on '+' by
		// UR_DeletePattern.
		gc.UndoPush(UR_DeletePattern, "undo+" + before + "+" + tempP + "+" + max, "redo+" + after + "+" + tempP + "+" + max);
	}

	public void UR_DeletePattern(string arg) {
		eventKillNote.Clear();
		eventKillRoll.Clear();
		fadingSources.Clear();
		string[] data = arg.Split(new []{"+"}, System.StringSplitOptions.None);
		// "redo" repeats the deletion; "undo" inserts a fresh pattern at the saved index and, 0.4
		// s later, restores slider maximum and value and parses the saved pattern into it.
		if(data[0].Equals("redo")) {
			if(arrangeSli.maxValue > 0) {
				Clear();
				patList[p].Delete();
				patList.RemoveAt(p);
				if(arrangeSli.value < arrangeSli.maxValue) {
					arrangeSli.maxValue--;
					ArrangeSlider(arrangeSli.value);
				} else {
					arrangeSli.maxValue--;
				}
			} else {
				Clear();
			}
		} else {
			GameObject go = new GameObject();
			go.name = "BM_Pattern";
			patList.Insert(int.Parse(data[2]), go.AddComponent<BM_Pattern>());
			StartCoroutine(DelayedPatternCreate(data[1], float.Parse(data[3]), float.Parse(data[2])));
		}
	}

	IEnumerator DelayedPatternCreate(string s, float max, float val) {
		yield return new WaitForSeconds(0.4f);
		arrangeSli.maxValue = max;
		arrangeSli.value = val;
		String2Pattern(s);
	}

	public void ArrangeSlider(float input) { // pattern switch "slider"
		// A value inside the list switches p, repaints, relabels, enables the patterns beside p (p
		// − 1 only when p > 1) and disables those two away. A value exactly one past the end
		// inserts a new pattern there, drops pending kills and fades, and switches to it after 0.4
		// s, with busyProcessing blocking further inserts until then; larger values do nothing.
		int val = (int)input;
		if(val < patList.Count) {
			p = val;
			patList[p].Enable(true);
			SwitchPattern();
			UpdateShiftText();
			if(p > 1) {
				patList[p - 1].Enable(true);
			}
			if(p < patList.Count - 1) {
				patList[p + 1].Enable(true);
			}

			if(p > 2) {
				patList[p - 2].Enable(false);
			}
			if(p < patList.Count - 2) {
				patList[p + 2].Enable(false);
			}

		} else if(!busyProcessing && val <= patList.Count) {
			busyProcessing = true;
			eventKillNote.Clear();
			eventKillRoll.Clear();
			fadingSources.Clear();
			GameObject go = new GameObject();
			go.name = "BM_Pattern";
			patList.Insert(val, go.AddComponent<BM_Pattern>());
			StartCoroutine(DelayedPatternSwitch(val));
		}
	}

	IEnumerator DelayedPatternSwitch(int nextP) {
		// Same neighbour enabling as ArrangeSlider once the new pattern is in place; clearing
		// busyProcessing last allows the next insertion.
		yield return new WaitForSeconds(0.4f);
		p = nextP;
		SwitchPattern();
		UpdateShiftText();
		patList[p].Enable(true);
		if(p > 1) {
			patList[p - 1].Enable(true);
		}
		if(p < patList.Count - 1) {
			patList[p + 1].Enable(true);
		}

		if(p > 2) {
			patList[p - 2].Enable(false);
		}
		if(p < patList.Count - 2) {
			patList[p + 2].Enable(false);
		}
		busyProcessing = false;
	}

	public void PU_SliderArrange() {
		// Pushes the last committed and current slot for UR_SliderArrange.
		gc.UndoPush(UR_SliderArrange, beforeArrange + "", arrangeSli.value + "");
		beforeArrange = arrangeSli.value;
	}

	public void UR_SliderArrange(string arg) {
		arrangeSli.value = float.Parse(arg);
		beforeArrange = arrangeSli.value;
	}

	public void SelectNone() {
		// Deselects every cell and pushes the turned-off cells as "i,j,..." for undo and "none"
		// for redo; nothing is pushed when no cell was selected.
		List<string> notesTurnedOff = new List<string>();
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				if(arr[i, j].tog.isOn) {
					notesTurnedOff.Add(i + "," + j);
					arr[i, j].tog.isOn = false;
				}
			}
		}
		if(notesTurnedOff.Count > 0) {
			gc.UndoPush(UR_SelectNone, string.Join(",", notesTurnedOff.ToArray()), "none");
		}
	}

	public void UR_SelectNone(string arg) {
		if(arg.Equals("none")) {
			for(int i = 0; i < rowSel.Length; i++) {
				for(int j = 0; j < 16; j++) {
					if(arr[i, j].tog.isOn) {
						arr[i, j].tog.isOn = false;
					}
				}
			}
		} else {
			string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
			for(int i = 0; i < data.Length; i += 2) {
				arr[int.Parse(data[i]), int.Parse(data[i + 1])].tog.isOn = true;
			}
		}
	}

	public void SelectSteps(int num) {
		// Selects every fourth step from num in selected rows: num 1 gives steps 1, 5, 9 and 13;
		// num above 15 selects nothing.
		string before = Pattern2String();
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				for(int j = num; j < 16; j += 4) {
					arr[i, j].tog.isOn = true;
				}
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void UR_SelectSteps(string arg) {
		// Reads "after,num" to select those steps again, or "i-j-i-j...,num" to deselect them
		// outside create mode and delete the listed notes, an empty list deleting nothing; in
		// create mode both forms select.
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		int num = int.Parse(data[1]);
		if(data[0].Equals("after")) {
			for(int i = 0; i < rowSel.Length; i++) {
				if(rowSel[i].isOn) {
					for(int j = num; j < 16; j += 4) {
						arr[i, j].tog.isOn = true;
					}
				}
			}
		} else if(createModeTog.isOn) {
			for(int i = 0; i < rowSel.Length; i++) {
				if(rowSel[i].isOn) {
					for(int j = num; j < 16; j += 4) {
						arr[i, j].tog.isOn = true;
					}
				}
			}
		} else {
			for(int i = 0; i < rowSel.Length; i++) {
				if(rowSel[i].isOn) {
					for(int j = num; j < 16; j += 4) {
						arr[i, j].tog.isOn = false;
					}
				}
			}

			if(!data[0].Equals("")) {
				string[] delete = data[0].Split(new []{"-"}, System.StringSplitOptions.None);
				for(int i = 0; i < delete.Length; i += 2) {
					patList[p].noteArr[int.Parse(delete[i]), int.Parse(delete[i + 1])].Delete();
					arr[int.Parse(delete[i]), int.Parse(delete[i + 1])].Reset();
				}
			}
		}
	}

	public void RowOnOff(int x) {
	
		// Pushes the row's current flag and its inverse, each with the row index.
		gc.UndoPush(UR_RowOnOff, rowSel[x].isOn + "," + x, !rowSel[x].isOn + "," + x);
	
	}

	public void UR_RowOnOff(string arg) {
		string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
		// Sets the row to the opposite of the stored flag: "True,2" turns row 2 off.
		rowSel[int.Parse(data[1])].isOn = data[0].Equals("True") ? false : true;
	}

	public void Humanize() {
		// For each note in selected rows adds random offsets of up to ±0.006 s nudge, ±0.07 volume
		// and ±0.006 pitch rate, then recolours from the new rate and volume.
		string before = Pattern2String();
		for(int i = 0; i < rowSel.Length; i++) {
			if(rowSel[i].isOn) {
				for(int j = 0; j < 16; j++) {
					if(patList[p].noteArr[i, j].active) {
						patList[p].noteArr[i, j].nudge += Random.Range(-.006f, .006f);
						patList[p].noteArr[i, j].Volume(patList[p].noteArr[i, j].vol + Random.Range(-.07f, .07f));
						patList[p].noteArr[i, j].asrc.pitch += Random.Range(-.006f, .006f);
						arr[i,j].GetComponent<Image>().color = GetHSV(patList[p].noteArr[i, j].asrc.pitch, patList[p].noteArr[i, j].vol, true);
					}
				}
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void CheckTrain() {
		// Only the Other-None genre saves at once; any other opens the training prompt, and Train
		// saves without that check.
		if(currentGenre.Equals("Other-None")) {
			SaveGenPattern(currentGenre);
		} else {
			messages.TrainBarrierOpen();
		}
	}

	public void Train() {
		SaveGenPattern(currentGenre);
	}

	public string Pattern2String() {
		// Serialises patList[p]: per row its shift, then for each distinct clip-and-type pair
		// "#clip$Type," followed by that pair's notes joined with '_', each note
		// "step:nudge:pan:vol:rate:roll:rollSpeed:length:tuning:scale:slider"; each row ends with
		// ']' and the tempo follows the last one. Example: shift 0 and one note at step 0 gives
		// "0#k1$Kick,0:0.000:0.000:1.000:1.000:1:1.0:25:0:0:0.000]".
		List<string>[] sample = new List<string>[rowSel.Length];
		for(int i = 0; i < sample.Length; i++) {
			sample[i] = new List<string>();
		}
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				if(patList[p].noteArr[i, j].active && !sample[i].Contains(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name)) {
					sample[i].Add(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name);
				}
			}
		}
		string pattern = "";
		for(int i = 0; i < rowSel.Length; i++) {
			if(sample[i].Count > 0) {
				// The shift uses default float text, unlike the fixed-decimal note fields.
				pattern = pattern + patList[p].shift[i] + "";
				for(int j = 0; j < sample[i].Count; j++) {
					pattern = pattern + "#" + sample[i][j] + ",";
					for(int k = 0; k < 16; k++) {
						if(patList[p].noteArr[i, k].active && sample[i][j].Equals(patList[p].noteArr[i, k].asrc.clip.name + "$" + patList[p].noteArr[i, k].sprite.name)) {
							pattern = pattern + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i,k].asrc.panStereo).ToString("F3")
							+ ":" + patList[p].noteArr[i, k].vol.ToString("F3") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0")
							+ ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1")+ ":" + patList[p].noteArr[i, k].length.ToString("F0")
							+ ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
						}
					}
					pattern = pattern.TrimEnd('_');
				}
				pattern += "]";
			} else {
				pattern = pattern + patList[p].shift[i] + "]";
			}
		}
		// Tempo is written without decimals after the last ']', where String2Pattern reads it.
		pattern += tempoSli.value.ToString("F0");
		return pattern;
	}

	public string Pattern2StringRow(int i) {
		// Same row text as Pattern2String without the closing ']', for CopyRow and
		// String2PatternRow.
		List<string> sample = new List<string>();
		for(int j = 0; j < 16; j++) {
			if(patList[p].noteArr[i, j].active && !sample.Contains(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name)) {
				sample.Add(patList[p].noteArr[i, j].asrc.clip.name + "$" + patList[p].noteArr[i, j].sprite.name);
			}
		}
		string pattern = "";
		if(sample.Count > 0) {
			pattern = pattern + patList[p].shift[i] + "";
			for(int j = 0; j < sample.Count; j++) {
				pattern = pattern + "#" + sample[j] + ",";
				for(int k = 0; k < 16; k++) {
					if(patList[p].noteArr[i, k].active && sample[j].Equals(patList[p].noteArr[i, k].asrc.clip.name + "$" + patList[p].noteArr[i, k].sprite.name)) {
						pattern = pattern + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i,k].asrc.panStereo).ToString("F3")
						+ ":" + patList[p].noteArr[i, k].vol.ToString("F3") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0")
						+ ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1") + ":" + patList[p].noteArr[i, k].length.ToString("F0") 
						+ ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
					}
				}
				pattern = pattern.TrimEnd('_');
			}
		} else {
			pattern = pattern + patList[p].shift[i] + "";
		}
		return pattern;
	}

	public List<string> SaveProject() { // Store the entire song/project on file
		// Header "BM-n" for n patterns, then one Pattern2String per pattern, made by pointing p at
		// each and restoring it after: maximum 2 gives "BM-3" and three strings. Each carries the
		// tempo slider value, so all patterns store the same tempo.
		List<string> temp = new List<string>();
		int tempP = p;
		temp.Add("BM-"+(arrangeSli.maxValue + 1));
		for(int i = 0; i < arrangeSli.maxValue + 1; i++) {
			p = i;
			temp.Add(Pattern2String());
		}
		p = tempP;
		return temp;
	}

	public void String2PatternRow(string input, int i) {
		// Clears row i, then rebuilds it from row text: shift first, then '#'-separated groups of
		// "clip$Type,notes". Notes may have 5, 8 or 11 fields; 5 fields default to roll 1, speed 1
		// and length 25, and both shorter forms set tuning, scale and slider to 0. Stored pitch is
		// a rate, so colours use noConvert.
		ClearRow(i);
		if(!input.Equals("")) {
			string[] data = input.Split(new []{"#"}, System.StringSplitOptions.None);
			patList[p].shift[i] = float.Parse(data[0]);
			for(int j = 1; j < data.Length; j++) {
				string[] split = data[j].Split(new []{","}, System.StringSplitOptions.None);
				string[] split2 = split[1].Split(new []{"_"}, System.StringSplitOptions.None);
				Sample samp = GetSample(split[0]);
				// A sample no longer in the packs leaves its notes out; the rest still loads.
				if(samp == null) continue;
				for(int k = 0; k < split2.Length; k++) {
					string[] split3 = split2[k].Split(new []{":"}, System.StringSplitOptions.None);
					Color acol = GetHSV(float.Parse(split3[4]), float.Parse(split3[3]), true);
					arr[i, int.Parse(split3[0])].Set(acol, samp.sprite);
					if(split3.Length == 5) { // No roll, roll speed, or length values
						patList[p].noteArr[i, int.Parse(split3[0])].Create(samp, float.Parse(split3[3]), CheckPanVal(i, float.Parse(split3[2])), 
						float.Parse(split3[4]), float.Parse(split3[1]), acol, 1f, 1f, 25f, 0, 0, 0);	
					} else if(split3.Length == 8) {
						patList[p].noteArr[i, int.Parse(split3[0])].Create(samp, float.Parse(split3[3]), CheckPanVal(i, float.Parse(split3[2])), 
						float.Parse(split3[4]), float.Parse(split3[1]), acol, float.Parse(split3[5]), float.Parse(split3[6]), float.Parse(split3[7]), 0, 0, 0);
					} else if(split3.Length == 11) {
						patList[p].noteArr[i, int.Parse(split3[0])].Create(samp, float.Parse(split3[3]), CheckPanVal(i, float.Parse(split3[2])), 
						float.Parse(split3[4]), float.Parse(split3[1]), acol, float.Parse(split3[5]), float.Parse(split3[6]), float.Parse(split3[7]), 
						int.Parse(split3[8]), int.Parse(split3[9]), float.Parse(split3[10]));
					}
				}
			}
			// A shift above 0.98 is replaced with 0.5 before labelling.
			if(patList[p].shift[i] > .98f) {
				patList[p].shift[i] = .5f;
				rowText[i].text = mute[i] ? "M" : "+1/2";
			} else if(patList[p].shift[i] > .74f) {
				rowText[i].text = mute[i] ? "M" : "+3/4";
			} else if(patList[p].shift[i] > .65f) {
				rowText[i].text = mute[i] ? "M" : "+2/3";
			} else if(patList[p].shift[i] > .49f) {
				rowText[i].text = mute[i] ? "M" : "+1/2";
			} else if(patList[p].shift[i] > .32f) {
				rowText[i].text = mute[i] ? "M" : "+1/3";
			} else if(patList[p].shift[i] > .24f) {
				rowText[i].text = mute[i] ? "M" : "+1/4";
			} else {
				rowText[i].text = mute[i] ? "M" : "";
			}
		}
	}

	public void String2Pattern(string input) {
		// Clears the current pattern and rebuilds it from Pattern2String text: splitting on ']'
		// gives one entry per row with the tempo last, which sets the tempo slider. The text must
		// hold at least rowSel.Length rows; an empty string only clears. Each row is read as in
		// String2PatternRow.
		Clear();
		if(!input.Equals("")) {
			string[] data1 = input.Split(new []{"]"}, System.StringSplitOptions.None);
			tempoSli.value = float.Parse(data1[data1.Length - 1]);
			for(int i = 0; i < rowSel.Length; i++) {
				string[] data = data1[i].Split(new []{"#"}, System.StringSplitOptions.None);
				patList[p].shift[i] = float.Parse(data[0]);
				for(int j = 1; j < data.Length; j++) {
					string[] split = data[j].Split(new []{","}, System.StringSplitOptions.None);
					string[] split2 = split[1].Split(new []{"_"}, System.StringSplitOptions.None);
					Sample samp = GetSample(split[0]);
					// A sample no longer in the packs leaves its notes out; the rest still loads.
					if(samp == null) continue;
					for(int k = 0; k < split2.Length; k++) {
						string[] split3 = split2[k].Split(new []{":"}, System.StringSplitOptions.None);
						Color acol = GetHSV(float.Parse(split3[4]), float.Parse(split3[3]), true);
						arr[i, int.Parse(split3[0])].Set(acol, samp.sprite);
						if(split3.Length == 5) { // No roll, roll speed, or length values
							patList[p].noteArr[i, int.Parse(split3[0])].Create(samp, float.Parse(split3[3]), CheckPanVal(i, float.Parse(split3[2])), 
							float.Parse(split3[4]), float.Parse(split3[1]), acol, 1f, 1f, 25f, 0, 0, 0);	
						} else if(split3.Length == 8) {
							patList[p].noteArr[i, int.Parse(split3[0])].Create(samp, float.Parse(split3[3]), CheckPanVal(i, float.Parse(split3[2])), 
							float.Parse(split3[4]), float.Parse(split3[1]), acol, float.Parse(split3[5]), float.Parse(split3[6]), float.Parse(split3[7]), 0, 0, 0);
						} else if(split3.Length == 11) {
							patList[p].noteArr[i, int.Parse(split3[0])].Create(samp, float.Parse(split3[3]), CheckPanVal(i, float.Parse(split3[2])), 
							float.Parse(split3[4]), float.Parse(split3[1]), acol, float.Parse(split3[5]), float.Parse(split3[6]), float.Parse(split3[7]),
							int.Parse(split3[8]), int.Parse(split3[9]), float.Parse(split3[10]));
						}
					}
				}
				if(patList[p].shift[i] > .98f) {
					patList[p].shift[i] = .5f;
					rowText[i].text = mute[i] ? "M" : "+1/2";
				} else if(patList[p].shift[i] > .74f) {
					rowText[i].text = mute[i] ? "M" : "+3/4";
				} else if(patList[p].shift[i] > .65f) {
					rowText[i].text = mute[i] ? "M" : "+2/3";
				} else if(patList[p].shift[i] > .49f) {
					rowText[i].text = mute[i] ? "M" : "+1/2";
				} else if(patList[p].shift[i] > .32f) {
					rowText[i].text = mute[i] ? "M" : "+1/3";
				} else if(patList[p].shift[i] > .24f) {
					rowText[i].text = mute[i] ? "M" : "+1/4";
				} else {
					rowText[i].text = mute[i] ? "M" : "";
				}
			}
		}
	}

	public string GetRowInfo(int i, bool generation = true) {
		// Row text with the tempo in front, "tempo#shift#group...". With generation true each
		// group names only its type, as genre files do; with false it keeps "clip$Type" for
		// Modify. Pan and volume get one decimal here against three in Pattern2String, and an
		// empty row returns "blank".
		List<string> sample = new List<string>();
		for(int j = 0; j < 16; j++) {
			if(patList[p].noteArr[i, j].active && !sample.Contains(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name)) {
				sample.Add(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name);
			}
		}
		string pattern = "";
		if(sample.Count > 0) {
			pattern = pattern + tempoSli.value + "#" + patList[p].shift[i] + "";
			for(int j = 0; j < sample.Count; j++) {
				string[] clipAndType = sample[j].Split(new []{","}, System.StringSplitOptions.None);
				if(generation) {
					pattern += "#" + clipAndType[1] + ",";
				} else {
					pattern = pattern + "#" + clipAndType[0] + "$" + clipAndType[1] + ",";
				}
				
				for(int k = 0; k < 16; k++) {
					if(patList[p].noteArr[i, k].active && sample[j].Equals(patList[p].noteArr[i, k].asrc.clip.name + "," + patList[p].noteArr[i, k].sprite.name)) {
						pattern = pattern + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i,k].asrc.panStereo).ToString("F1")
						+ ":" + patList[p].noteArr[i, k].vol.ToString("F1") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0")
						+ ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1") + ":" + patList[p].noteArr[i, k].length.ToString("F0") 
						+ ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
					}
				}
				pattern = pattern.TrimEnd('_');
			}
		} else {
			pattern += "blank";
		}
		return pattern;
	}


	public bool IsPatternEmpty() {
		// True when every row of patList[p] is blank; the loop stops at the first row with a note.
		string rowInfo;
		bool isEmpty = true;
		for(int i = 0; i < row.Length; i++) {
			rowInfo = GetRowInfo(i);
			if(!rowInfo.Equals("blank")) {
				isEmpty = false;
				i = row.Length;
			}
		}
		return isEmpty;
	}

	public bool IsSongEmpty() {
		// Checks each pattern up to the slider maximum by pointing p at it, then restores p.
		bool isEmpty = true;
		int savePage = p;
		for(int q = 0; q < arrangeSli.maxValue + 1; q++) {
			p = q;
			if(!IsPatternEmpty()) {
				isEmpty = false;
				q = (int)arrangeSli.maxValue + 1;
			}
		}
		p = savePage;
		return isEmpty;
	}


	public void SaveGenPattern(string genre) {
		// Creates the genre file if missing, which assumes the GenData folder exists. Each row
		// with notes becomes "tempo#shift#Type,notes..." with User groups left out, and is
		// appended only when the file does not already contain it; the train button then flashes
		// green.
		if(!File.Exists(Application.persistentDataPath + "/GenData/" + genre + ".txt")) {
			using (File.CreateText(Application.persistentDataPath + "/GenData/" + genre + ".txt")) {
				
			}
		}

		List<string>[] sample = new List<string>[rowSel.Length];
		for(int i = 0; i < sample.Length; i++) {
			sample[i] = new List<string>();
		}
		for(int i = 0; i < rowSel.Length; i++) {
			for(int j = 0; j < 16; j++) {
				if(patList[p].noteArr[i, j].active && !sample[i].Contains(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name)) {
					sample[i].Add(patList[p].noteArr[i, j].asrc.clip.name + "," + patList[p].noteArr[i, j].sprite.name);
				}
			}
		}
		string[] pattern = new string[rowSel.Length];
		for(int i = 0; i < rowSel.Length; i++) {
			if(sample[i].Count > 0) {
				pattern[i] = tempoSli.value.ToString("F0") + "#" + patList[p].shift[i];
				for(int j = 0; j < sample[i].Count; j++) {
					string[] split = sample[i][j].Split(new []{","}, System.StringSplitOptions.None);
					if(!split[1].Equals("User")) {
						pattern[i] = pattern[i] + "#" + split[1] + ",";
						for(int k = 0; k < 16; k++) {
							if(patList[p].noteArr[i, k].active && sample[i][j].Equals(patList[p].noteArr[i, k].asrc.clip.name + "," + patList[p].noteArr[i, k].sprite.name)) {
								pattern[i] = pattern[i] + k + ":" + patList[p].noteArr[i, k].nudge.ToString("F3") + ":" + SaveGetPan(patList[p].noteArr[i,k].asrc.panStereo).ToString("F1")
								+ ":" + patList[p].noteArr[i, k].vol.ToString("F1") + ":" + patList[p].noteArr[i, k].asrc.pitch.ToString("F3") + ":" + patList[p].noteArr[i, k].roll.ToString("F0") + ":" + patList[p].noteArr[i, k].rollSpeed.ToString("F1")
								+ ":" + patList[p].noteArr[i, k].length.ToString("F0")
								+ ":" + patList[p].noteArr[i, k].tuning.ToString("F0") + ":" + patList[p].noteArr[i, k].scale.ToString("F0") + ":" + patList[p].noteArr[i, k].pitchSli.ToString("F3") + "_";
						
							}
						}
						pattern[i] = pattern[i].TrimEnd('_');
					}
				}

				// The duplicate check drops the tempo, so a row already stored at another tempo is
				// not saved again; stripUserPattern starts at "#shift".
				string[] stripUser = pattern[i].Split(new[]{"#"}, System.StringSplitOptions.None);
				string stripUserPattern = "";
				for(int q = 1; q < stripUser.Length; q++) {
					stripUserPattern = stripUserPattern + "#" + stripUser[q];
				}
				if(!File.ReadAllText(Application.persistentDataPath + "/GenData/" + genre + ".txt").Contains(stripUserPattern)) {
					using (StreamWriter sw = File.AppendText(Application.persistentDataPath + "/GenData/" + genre + ".txt")) { 
						sw.WriteLine(pattern[i]); 
					}
					Debug.Log("Saved Row: " + i);
					Debug.Log(stripUserPattern);
					// Counts lines saved per genre in PlayerPrefs under "<genre>-lineCount".
					int prev = PlayerPrefs.GetInt(genre + "-lineCount");
					PlayerPrefs.SetInt(genre + "-lineCount", prev + 1);
				}
			}
		}
		StartCoroutine(ColorSignal(trainButton, Color.green));
	}



	public void GenreDrop() {
		// Reads the genre from the dropdown's caption Text child rather than from its option list.
		currentGenre = genreDrop.gameObject.GetComponentInChildren<Text>().text.ToString();
	}

	public void GenerateButton() {
		// Generation runs between two pattern snapshots, so one undo restores the previous grid.
		string before = Pattern2String();
		Generate(currentGenre);
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void AddTempoToGenre(string genre) {
		// Prefixes every line of a genre file with a random tempo from that genre's range, 85 to
		// 120 for HipHop for example, or 120 for names not listed, then rewrites the file:
		// CreateText empties it and each line is appended.
		string[] original = File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genre + ".txt");
		float tempo = 120f;
		for(int i = 0; i < original.Length; i++) {
			if(genre.Equals("HipHop")) {
				tempo = Random.Range(85f, 120f);
			} else if(genre.Equals("House")) {
				tempo = Random.Range(110f, 130f);
			} else if(genre.Equals("Trap")) {
				tempo = Random.Range(110f, 150f);
			} else if(genre.Equals("IDM")) {
				tempo = Random.Range(90f, 190f);
			} else if(genre.Equals("Footwork")) {
				tempo = Random.Range(145f, 165f);
			} else if(genre.Equals("Drum & Bass")) {
				tempo = Random.Range(160f, 195f);
			} else if(genre.Equals("Random")) {
				tempo = Random.Range(80f, 200f);
			}
			original[i] = tempo.ToString("F0") + "#" + original[i];
			
		}
		using (File.CreateText(Application.persistentDataPath + "/GenData/" + genre + ".txt")){

		}
		for(int i = 0; i < original.Length; i++) {
			using (StreamWriter sw = File.AppendText(Application.persistentDataPath + "/GenData/" + genre + ".txt")) { 
				sw.WriteLine(original[i]); 
			}
		}
	}

	public void ClearRow(int i) {
		// Deletes every note in row i of the current pattern and deselects those cells; shift and
		// labels stay.
		for(int j = 0; j < 16; j++) {
			if(patList[p].noteArr[i, j].active) {
				patList[p].noteArr[i, j].Delete();
				arr[i, j].Reset();
				arr[i, j].tog.isOn = false;
			}
		}
	}
	
	public void ClearSelectedRows() {
		// Clears each selected row between two snapshots.
		string before = Pattern2String();
		for(int i = 0; i < row.Length; i++) {
			if(rowSel[i].isOn) {
				ClearRow(i);
			}
		}
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void ClearAllButton() {
		string before = Pattern2String();
		Clear();
		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
	}

	public void ClearAll() {
		// Clears every pattern up to the slider maximum and returns to pattern 0 with maximum 0;
		// the BM_Pattern objects themselves stay in patList.
		for(int i = 0; i < arrangeSli.maxValue + 1; i++) {
			p = i;
			Clear();
		}
		p = 0;
		arrangeSli.maxValue = 0;
	}

	public void OpenProject(string[] arr) {
		// The parameter arr, one pattern string per pattern, hides the cell grid field inside this
		// method and FinishOpeningProject. Patterns beyond the new count are deleted from the end,
		// the rest cleared, missing ones created, and the strings parsed 1 s later.
		while(arrangeSli.maxValue > arr.Length - 1) {
			patList[(int)arrangeSli.maxValue].Delete();
			patList.RemoveAt((int)arrangeSli.maxValue);
			arrangeSli.maxValue--;
		}
		ClearAll();
		for(int i = 1; i <= arr.Length; i++) {
			if(patList.Count < i) {
				GameObject go = new GameObject();
				go.name = "BM_Pattern";
				patList.Insert(i - 1, go.AddComponent<BM_Pattern>());
			}
		}
		arrangeSli.maxValue = arr.Length - 1;
		StartCoroutine(FinishOpeningProject(arr));
	}

	IEnumerator FinishOpeningProject(string[] arr) {
		yield return new WaitForSeconds(1f);
		// savePage is 0 here, since ClearAll set p to 0; after parsing, the grid is repainted for
		// pattern 0 and the last string's tempo stays on the slider.
		int savePage = p;
		for(int i = 0; i < arr.Length; i++) {
			p = i;
			String2Pattern(arr[i]);
		}
		p = savePage;
		SwitchPattern();
	}

	public bool Rows2Similar(string next, string prev = null) {
		// Compares two genre-line rows "tempo#shift#Type,notes...". A null or blank prev never
		// matches. When shift plus first group differ, it scores 1 for equal shift and 1 for each
		// type of next also in prev, and 2 or more counts as similar: same shift and one shared
		// type score 2, different shift with one shared type scores 1.
		if(prev == null || prev.Equals("blank")) {
			return false;
		}
		List<string> nextTypes = new List<string>();
		List<string> prevTypes = new List<string>();
		int counter = 0;

		string[] hashSep = new []{"#"};
		string[] prevSplit = prev.Split(hashSep, System.StringSplitOptions.None);
		string[] nextSplit = next.Split(hashSep, System.StringSplitOptions.None);

		// Index 1 is the shift and 2 the first group, so equal shift and equal first group count
		// as similar straight away.
		if(!(nextSplit[1] + nextSplit[2]).Equals(prevSplit[1] + prevSplit[2])) {
			if(prevSplit[1].Equals(nextSplit[1])) {
				counter++;
			}
			for(int i = 2; i < prevSplit.Length; i++) {
				string[] prevGroup = prevSplit[i].Split(new []{","}, System.StringSplitOptions.None);
				prevTypes.Add(prevGroup[0]);
			}
			for(int i = 2; i < nextSplit.Length; i++) {
				string[] nextGroup = nextSplit[i].Split(new []{","}, System.StringSplitOptions.None);
				nextTypes.Add(nextGroup[0]);
			}
			foreach(string str in nextTypes) {
				if(prevTypes.Contains(str)) {
					counter++;
				}
			}
			if(counter > 1) {
				return true;
			}
		} else {
			return true;
		}
		return false;
	}

	public bool HasSynthOrTone(string pattern) {
		// Decides by genType whether a genre line is rejected: 0 rejects none, 1 rejects lines
		// with a Synth or Tone group, any other value rejects lines with any of the ten other
		// types, leaving only rows of Synth and Tone. A line with no groups always passes.
		if(genType == 0) {
		return false;
		}
		List<string> types = new List<string>();
		int counter = 0;

		string[] groups = pattern.Split(new []{"#"}, System.StringSplitOptions.None);
		
		for(int i = 2; i < groups.Length; i++) {
			string[] group = groups[i].Split(new []{","}, System.StringSplitOptions.None);
			types.Add(group[0]);
		}

		if(genType == 1) {
			foreach(string str in types) {
				if(str.Equals("Synth") || str.Equals("Tone")) {
					return true;
				}
			}
		} else {
			foreach(string str in types) {
				if(str.Equals("Kick") || str.Equals("Snare") || str.Equals("Hat") || str.Equals("Tom") || str.Equals("Clap")
				|| str.Equals("Perc") || str.Equals("Vocal") || str.Equals("Cymbal") || str.Equals("Other") || str.Equals("User")) {
					return true;
				}
			}
		}
		return false;
	}

	public void Generate(string genre) {
		// With every genre file empty, Mixed Genre has no line to draw and would look forever.
		if(genre.Equals("Mixed Genre") && genreDrop.options.FindIndex(1, o => File.ReadAllLines(Application.persistentDataPath + "/GenData/" + o.text + ".txt").Length > 0) < 0) {
			return;
		}
		// From here the grid is stopped until gc.Play at the end.
		gc.Stop(false);
		string[] original = new string[0];
		if(!genre.Equals("Mixed Genre")) {
			original = File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genre + ".txt");
			// Fewer than six stored lines stops generation: without the upgrade key in PlayerPrefs
			// the upgrade prompt opens, otherwise f.UpdateGenerationFiles(true) is called.
			if(original.Length < 6) {
				if(!PlayerPrefs.HasKey(f.iap.product_generation_upgrade_01)) {
					messages.GenUpgradeOpen();
				} else {
					f.UpdateGenerationFiles(true);
				}
				return;
			}
		}
		string[] picked = new string[rowSel.Length];
		float tempo = 120f;

		// All rows: each row draws up to 750 random lines, rejecting those HasSynthOrTone flags or
		// that Rows2Similar finds too close to any of the up to five rows picked before it; after
		// 750 tries the last draw is kept.
		if(!selectedRows.isOn) {
			for(int i = 0; i < rowSel.Length; i++) {
				if(genre.Equals("Mixed Genre")) {
					// Jump through pattern files to choose different tempos, genres for each row
					do {
						original = File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genreDrop.options[Random.Range(1,genreDrop.options.Count)].text + ".txt");
					} while (original.Length == 0);
				}
					if(clearPreviousPatTog.isOn) {
						ClearRow(i);
					}

					int safetySaver = 0;
					do {
						picked[i] = original[Random.Range(0, original.Length)];
						safetySaver++;
					} while (safetySaver < 750 && ( HasSynthOrTone(picked[i])
					|| (i > 0 && Rows2Similar(picked[i], picked[i - 1])) 
					|| (i > 1 && (Rows2Similar(picked[i], picked[i - 1]) || Rows2Similar(picked[i], picked[i - 2])) )
					|| (i > 2 && ( Rows2Similar(picked[i], picked[i - 1]) || Rows2Similar(picked[i], picked[i - 2]) || Rows2Similar(picked[i], picked[i - 3]) ))
					|| (i > 3 && ( Rows2Similar(picked[i], picked[i - 1]) || Rows2Similar(picked[i], picked[i - 2]) || Rows2Similar(picked[i], picked[i - 3]) || Rows2Similar(picked[i], picked[i - 4])) )
					|| (i > 4 && ( Rows2Similar(picked[i], picked[i - 1]) || Rows2Similar(picked[i], picked[i - 2]) || Rows2Similar(picked[i], picked[i - 3]) || Rows2Similar(picked[i], picked[i - 4])
					|| Rows2Similar(picked[i], picked[i - 5]) ))
						) );
				
				// Either path returns the line's tempo, and the tempo of the last row is the one
				// applied when adjustTempoTog is on.
				if(augmentation.isOn) {
					tempo = AugmentRow(picked[i], i);
				} else {
					tempo = ApplyString2Row4Generation(picked[i], i);
				}
			}

			if(adjustTempoTog.isOn) {
				tempoSli.value = tempo;
			}
			
		} else {
			// Selected rows only: temp starts as each row's current text, after clearing selected
			// rows if asked, and each pick is tested against temp[0] to temp[5], so this path
			// needs at least six rows. Each accepted pick replaces its row's entry so later rows
			// compare against it; up to 1500 draws per row. With no row selected the tempo applied
			// is 120.
			string[] temp = new string[rowSel.Length];

			// First Join all selected rows into a string[]

			for(int i = 0; i < temp.Length; i++) {
					if(clearPreviousPatTog.isOn && rowSel[i].isOn) {
						ClearRow(i);
					}
					temp[i] = GetRowInfo(i);
			}

			for(int i = 0; i < rowSel.Length; i++) {
				if(rowSel[i].isOn) {
					if(genre.Equals("Mixed Genre")) {
						Debug.Log("Row: " + i);
						// Jump through pattern files to choose different tempos, genres for each row
						do {
							original = File.ReadAllLines(Application.persistentDataPath + "/GenData/" + genreDrop.options[Random.Range(1,genreDrop.options.Count)].text + ".txt");
						} while (original.Length == 0);
					}
				// Make sure that none of the original 6 rows equals another original row or is too similar to a previous row
					int safetySaver = 0;
				do {
					picked[i] = original[Random.Range(0, original.Length)];
					safetySaver++;
				} while (safetySaver < 1500 && ( (HasSynthOrTone(picked[i])
				|| Rows2Similar(picked[i], temp[0]) || Rows2Similar(picked[i], temp[1]) 
				|| Rows2Similar(picked[i], temp[2]) || Rows2Similar(picked[i], temp[3]) || Rows2Similar(picked[i], temp[4])
				|| Rows2Similar(picked[i], temp[5])) ) );

				temp[i] = picked[i];

				
					if(augmentation.isOn) {
						tempo = AugmentRow(picked[i], i);
					} else {
						tempo = ApplyString2Row4Generation(picked[i], i);
					}
				}
			}
			if(adjustTempoTog.isOn) {
				tempoSli.value = tempo;
			}
		}
		gc.Play();
	}

	public float ApplyString2Row4Generation(string newRow, int i) {
		// Writes a genre line "tempo#shift#Type,notes..." into row i with a random sample per
		// type; notes follow the 5-, 8- and 11-field forms of String2Pattern. Notes are added over
		// the row as it stands, so callers clear it first when needed. Returns the line's tempo.
		string[] data = newRow.Split(new []{"#"}, System.StringSplitOptions.None);
		patList[p].shift[i] = float.Parse(data[1]);
		for(int j = 2; j < data.Length; j++) {
			string[] split = data[j].Split(new []{","}, System.StringSplitOptions.None);
			string[] split2 = split[1].Split(new []{"_"}, System.StringSplitOptions.None);
			Sample samp = GetRandomSampleFromType(split[0]);
			for(int k = 0; k < split2.Length; k++) {
				string[] split3 = split2[k].Split(new []{":"}, System.StringSplitOptions.None);
				if(split3.Length == 5) { // No roll, roll speed, or length values
					int step = int.Parse(split3[0]);
					float nudge = float.Parse(split3[1]);
					float pan = float.Parse(split3[2]);
					float vol = float.Parse(split3[3]);
					float pitch = float.Parse(split3[4]);
					Color acol = GetHSV(pitch, vol, true);
					arr[i, step].Set(acol, samp.sprite);
					patList[p].noteArr[i, step].Create(samp, vol, CheckPanVal(i, pan), pitch, nudge, acol, 1f, 1f, 25f, 0, 0, 0);
				} else if(split3.Length == 8) {
					int step = int.Parse(split3[0]);
					float nudge = float.Parse(split3[1]);	
					float pan = float.Parse(split3[2]); 
					float vol = float.Parse(split3[3]); 
					float pitch = float.Parse(split3[4]); 
					float roll = float.Parse(split3[5]);
					float speed = float.Parse(split3[6]);
					float length = float.Parse(split3[7]);
					Color acol = GetHSV(pitch, vol, true); 
					arr[i, step].Set(acol, samp.sprite); 
					patList[p].noteArr[i, step].Create(samp, vol, CheckPanVal(i, pan), pitch, nudge, acol, roll, speed, length, 0, 0, 0);
				} else if(split3.Length == 11) {
					int step = int.Parse(split3[0]);
					float nudge = float.Parse(split3[1]);	
					float pan = float.Parse(split3[2]); 
					float vol = float.Parse(split3[3]); 
					float pitch = float.Parse(split3[4]); 
					float roll = float.Parse(split3[5]);
					float speed = float.Parse(split3[6]);
					float length = float.Parse(split3[7]);
					int tuningIndex = int.Parse(split3[8]);
					int scaleIndex = int.Parse(split3[9]);
					float pitchSliVal = float.Parse(split3[10]);
					Color acol = GetHSV(pitch, vol, true); 
					arr[i, step].Set(acol, samp.sprite); 
					patList[p].noteArr[i, step].Create(samp, vol, CheckPanVal(i, pan), pitch, nudge, acol, roll, speed, length, tuningIndex, scaleIndex, pitchSliVal);
				}
			}
		}
		if(patList[p].shift[i] > .98f) {
			patList[p].shift[i] = .5f;
			rowText[i].text = mute[i] ? "M" : "+1/2";
		} else if(patList[p].shift[i] > .74f) {
			rowText[i].text = mute[i] ? "M" : "+3/4";
		} else if(patList[p].shift[i] > .65f) {
			rowText[i].text = mute[i] ? "M" : "+2/3";
		} else if(patList[p].shift[i] > .49f) {
			rowText[i].text = mute[i] ? "M" : "+1/2";
		} else if(patList[p].shift[i] > .32f) {
			rowText[i].text = mute[i] ? "M" : "+1/3";
		} else if(patList[p].shift[i] > .24f) {
			rowText[i].text = mute[i] ? "M" : "+1/4";
		} else {
			rowText[i].text = mute[i] ? "M" : "";
		}
		return float.Parse(data[0]);
	}

	public void Modify() { // for all selected rows
		// Rebuilds each selected row through AugmentRow with its own clips (generation false),
		// clearing it first; blank rows stay empty. The whole change is one snapshot pair, and the
		// grid restarts at the end.
		gc.Stop(false);
		string before = Pattern2String();
		for(int i = 0; i < row.Length; i++) {
			if(rowSel[i].isOn) {
				string rowInfo = GetRowInfo(i, false);
				ClearRow(i);
				if(!rowInfo.Equals("blank")) {
					AugmentRow(rowInfo, i, false);
				}
			}
		}

		string after = Pattern2String();
		gc.UndoPush(String2Pattern, before, after);
		gc.Play();
	}

	public void SwapNotes(int i1, int j1, int i2, int j2) {
		// Swaps two cells' notes through tempNote and repaints both, with no undo entry.
		tempNote.Assign(patList[p].noteArr[i1, j1]);
		patList[p].noteArr[i1, j1].Assign(patList[p].noteArr[i2, j2]);
		arr[i1, j1].Set(patList[p].noteArr[i2, j2].color, patList[p].noteArr[i2, j2].sprite);
		patList[p].noteArr[i2, j2].Assign(tempNote);
		arr[i2, j2].Set(tempNote.color, tempNote.sprite);
	}

	public Sample GetRandomSampleFromType(string type) {
		// Draws a random sample of the named type, redrawing up to ten times while the clip is on
		// the bad list for currentGenre; after ten the last draw is returned anyway. Unknown types
		// use the user list, or the Other list when there are no user samples.
		Sample samp;
		int safetySaver = 0;
		do {
			safetySaver++;
			if(type.Equals("Kick")) {
				samp = f.kicks[Random.Range(0, f.kicks.Count)];
			} else if(type.Equals("Snare")) {
				samp = f.snares[Random.Range(0, f.snares.Count)];
			} else if(type.Equals("Hat")) {
				samp = f.hats[Random.Range(0, f.hats.Count)];
			} else if(type.Equals("Tom")) {
				samp = f.toms[Random.Range(0, f.toms.Count)];
			} else if(type.Equals("Clap")) {
				samp = f.claps[Random.Range(0, f.claps.Count)];
			} else if(type.Equals("Perc")) {
				samp = f.percs[Random.Range(0, f.percs.Count)];
			} else if(type.Equals("Synth")) {
				samp = f.synths[Random.Range(0, f.synths.Count)];
			} else if(type.Equals("Tone")) {
				samp = f.tones[Random.Range(0, f.tones.Count)];
			} else if(type.Equals("Vocal")) {
				samp = f.vocals[Random.Range(0, f.vocals.Count)];
			} else if(type.Equals("Cymbal")) {
				samp = f.cymbals[Random.Range(0, f.cymbals.Count)];
			} else if(type.Equals("Other")) {
				samp = f.others[Random.Range(0, f.others.Count)];
			} else if(f.users.Count > 0) { // Otherwise "User's"
				samp = f.users[Random.Range(0, f.users.Count)];
			} else {
				samp = f.others[Random.Range(0, f.others.Count)];
			}
		} while(CheckSampleBadList(samp.clip.name) && safetySaver < 10);
		return samp;
	}

	private bool CheckSampleBadList(string name) {
		// Other-None never rejects; each other genre rejects names on generalBad, Mixed Genre
		// checks only that list, and each named genre also its own array. Names must match
		// exactly.
		if(currentGenre.Equals("Other-None")) {
			return false;
		}
		for(int i = 0; i < generalBad.Length; i++) {
			if(generalBad[i].Equals(name)) {
				return true;
			}	
		}
		string[] specific = null;
		
		if(currentGenre.Equals("Mixed Genre")) {
			return false;
		} else if(currentGenre.Equals("House-Techno")) {
			specific = houseTechBad;
		} else if(currentGenre.Equals("HipHop")) {
			specific = hipHopBad;
		} else if(currentGenre.Equals("Trap")) {
			specific = trapBad;
		} else if(currentGenre.Equals("Drum & Bass")) {
			specific = drumBassBad;
		} else if(currentGenre.Equals("IDM")) {
			specific = IDMBad;
		} else if(currentGenre.Equals("Juke-Footwork")) {
			specific = jukeFootBad;
		} else if(currentGenre.Equals("Downtempo")) {
			specific = downtempBad;
		} else if(currentGenre.Equals("Dub-Dubstep")) {
			specific = dubDubBad;
		} else if(currentGenre.Equals("Garage")) {
			specific = garageBad;
		} else if(currentGenre.Equals("Moombahton")) {
			specific = moombahBad;
		} else if(currentGenre.Equals("Trance")) {
			specific = tranceBad;
		} else if(currentGenre.Equals("Hardcore")) {
			specific = hardcoreBad;
		}

		for(int i = 0; i < specific.Length; i++) {
			if(specific[i].Equals(name)) {
				return true;
			}	
		}
		
		return false;
	}

	public void PanRow(int row, float val) {
		// Sets the pan of all 16 sources in one row of the current pattern, notes or not.
		for(int i = 0; i < 16; i++) {
			patList[p].noteArr[row, i].asrc.panStereo = val;
		}
	}

	public float GetPan(int row) {
		// New notes and the load-sound record take their pan from this value.
		return panSli.value;
	}

	public float CheckPanVal(int row, float val) {
		// Load and generation paths pass each stored pan through this; it returns the value as
		// given.
		return val;
	}

	public float SaveGetPan(float val) {
		// Pattern and genre strings write pan through this; it returns the value as given.
		return val;
	}

	public float AugmentRow(string input, int i, bool generation = true) {
		// Like ApplyString2Row4Generation, but collects each group's note fields into lists, lets
		// augment vary them, then builds the notes from the lists. With generation false each
		// group is "clip$Type" and keeps its own sample; otherwise a random sample of the type is
		// drawn. Returns the line's tempo.
		Debug.Log("AugementRow " + i);

		string[] data = input.Split(new []{"#"}, System.StringSplitOptions.None);
		patList[p].shift[i] = float.Parse(data[1]);
		for(int j = 2; j < data.Length; j++) {
			List<int> positions = new List<int>();
			List<float> nudges = new List<float>();
			List<float> panVals = new List<float>();
			List<float> vols = new List<float>();
			
			List<float> pitchRatios = new List<float>();
			List<float> rollVals = new List<float>();
			List<float> rollSpeedVals = new List<float>();
			List<float> lengthVals = new List<float>();
			List<int> tuningIndicies = new List<int>();
			List<int> scaleIndicies = new List<int>();
			List<float> pitchSliSliderVals = new List<float>();

			string[] split = data[j].Split(new []{","}, System.StringSplitOptions.None);
			string type = split[0];
			Sample samp;
			if(generation) {
				samp = GetRandomSampleFromType(type);
			} else {
				samp = GetSample(split[0]);
				string[] data1 = type.Split(new[]{"$"}, System.StringSplitOptions.None);
				type = data1[1];

			}



			string[] split2 = split[1].Split(new []{"_"}, System.StringSplitOptions.None);
			for(int k = 0; k < split2.Length; k++) {
				string[] split3 = split2[k].Split(new []{":"}, System.StringSplitOptions.None);
				 
				
				// Always do this
				positions.Add(int.Parse(split3[0]));
				nudges.Add(float.Parse(split3[1]));	
				panVals.Add(float.Parse(split3[2])); 
				pitchRatios.Add(float.Parse(split3[4])); 
				vols.Add(float.Parse(split3[3]));


				// Fields past 5 and past 8 add the roll and tuning lists, so the notes of a group
				// must share one format for the lists to line up by k.
				if(split3.Length > 5) {
					rollVals.Add(float.Parse(split3[5]));
					rollSpeedVals.Add(float.Parse(split3[6]));
					lengthVals.Add(float.Parse(split3[7]));
				}
				if(split3.Length > 8) {
					tuningIndicies.Add(int.Parse(split3[8]));
					scaleIndicies.Add(int.Parse(split3[9]));
					pitchSliSliderVals.Add(float.Parse(split3[10]));


					// AUGMENT 
					if(Random.Range(0,100) < 30) {
						List<float>[] augmented = augment.PitchAndPitchSli(pitchRatios, tuningIndicies, scaleIndicies, pitchSliSliderVals, type);
						pitchRatios = augmented[0];
						pitchSliSliderVals = augmented[1];
					}
				} 
			} // END OF FOR loop for indiv note augmentation

			Debug.Log("Sample: " + j + " Name: " + samp.clip.name);
			// AUGMENT
			if(Random.Range(0,100) < 30) {
				positions = augment.Position(positions, type);}
			if(Random.Range(0,100) < 30) {
				vols = augment.Volume(vols, type);}


			for(int k = 0; k < split2.Length; k++) {
				string[] split3 = split2[k].Split(new []{":"}, System.StringSplitOptions.None);
				Color acol = GetHSV(pitchRatios[k], vols[k], true);
				arr[i, positions[k]].Set(acol, samp.sprite);

				if(split3.Length == 5) { // No roll, roll speed, or length values
					patList[p].noteArr[i, positions[k]].Create(samp, vols[k], CheckPanVal(i, panVals[k]), pitchRatios[k], nudges[k], 
					acol, 1f, 1f, 25f, 0, 0, 0);	
				} else if(split3.Length == 8) {
					patList[p].noteArr[i, positions[k]].Create(samp, vols[k], CheckPanVal(i, panVals[k]), pitchRatios[k], nudges[k], 
					acol, rollVals[k], rollSpeedVals[k], lengthVals[k], 0, 0, 0);
				} else if(split3.Length == 11) {
					patList[p].noteArr[i, positions[k]].Create(samp, vols[k], CheckPanVal(i, panVals[k]), pitchRatios[k], nudges[k], 
					acol, rollVals[k], rollSpeedVals[k], lengthVals[k], tuningIndicies[k], scaleIndicies[k], pitchSliSliderVals[k]);
				}
				
			}
		}
		







		if(patList[p].shift[i] > .98f) {
			patList[p].shift[i] = .5f;
			rowText[i].text = mute[i] ? "M" : "+1/2";
		} else if(patList[p].shift[i] > .74f) {
			rowText[i].text = mute[i] ? "M" : "+3/4";
		} else if(patList[p].shift[i] > .65f) {
			rowText[i].text = mute[i] ? "M" : "+2/3";
		} else if(patList[p].shift[i] > .49f) {
			rowText[i].text = mute[i] ? "M" : "+1/2";
		} else if(patList[p].shift[i] > .32f) {
			rowText[i].text = mute[i] ? "M" : "+1/3";
		} else if(patList[p].shift[i] > .24f) {
			rowText[i].text = mute[i] ? "M" : "+1/4";
		} else {
			rowText[i].text = mute[i] ? "M" : "";
		}
		return float.Parse(data[0]);
	}

	public void Extend() {
		// Extending lowers the bottom of both scroll views by 70 units, flips the arrow image,
		// puts the content at position zero and the scrollbar at size 1, value 0; collapsing
		// restores the offsets and the arrow.
		if(!extended) {
			extended = true;
			scrollView.offsetMin = new Vector2(0,-70f);
			helpDocsScrollView.offsetMin = new Vector2(0,-70f);
			extendedImage.transform.rotation = new Quaternion(180f,0,0,0);
			scrollViewContent.anchoredPosition = Vector2.zero;
			scrollViewSlider.size = 1;
			scrollViewSlider.value = 0f;
		} else {
			extended = false;
			scrollView.offsetMin = new Vector2(0,0);
			helpDocsScrollView.offsetMin = new Vector2(0,0);
			extendedImage.transform.rotation = Quaternion.identity;
		}
	}

	public void ExtendSlider(float val) {
		// While collapsed the extend button shows only when the scrollbar value is below 0.01;
		// while extended the scrollbar is held at value 0 and size 1.
		if(!extended) {
			if(val < .01f) {
				extendedButton.SetActive(true);
			} else {
				extendedButton.SetActive(false);
			}
		} else {
			scrollViewSlider.value = 0;
			scrollViewSlider.size = 1;
		}
	}

	public void UR_CreateMode(string arg) {
		// Ignores its argument and calls WorkAreaButton on the create-mode tools window, for undo
		// and redo alike.
		editTools4CreateMode.WorkAreaButton();
	}

	public void SelectNoneForCreateMode() {
		// In create mode deselects every cell with the same strings as SelectNone, pushed even
		// when none were selected; otherwise pushes an empty pair for UR_CreateMode.
		if(createModeTog.isOn) {
			List<string> notesTurnedOff = new List<string>();
			for(int i = 0; i < rowSel.Length; i++) {
				for(int j = 0; j < 16; j++) {
					if(arr[i, j].tog.isOn) {
						notesTurnedOff.Add(i + "," + j);
						arr[i, j].tog.isOn = false;
					}
				}
			}
			gc.UndoPush(UR_SelectNoneForCreateMode, string.Join(",", notesTurnedOff.ToArray()), "none");
		} else {
			gc.UndoPush(UR_CreateMode, "", "");
		}
	}

	public void UR_SelectNoneForCreateMode(string arg) {
		// Calls WorkAreaButton first, then deselects all for "none" or reselects the listed cells;
		// an empty string does neither.
		editTools4CreateMode.WorkAreaButton();
		if(arg.Equals("none")) {
			for(int i = 0; i < rowSel.Length; i++) {
				for(int j = 0; j < 16; j++) {
					if(arr[i, j].tog.isOn) {
						arr[i, j].tog.isOn = false;
					}
				}
			}
		} else if(arg.Length > 0){
			string[] data = arg.Split(new []{","}, System.StringSplitOptions.None);
			for(int i = 0; i < data.Length; i += 2) {
				arr[int.Parse(data[i]), int.Parse(data[i + 1])].tog.isOn = true;
			}
		}
	}
}

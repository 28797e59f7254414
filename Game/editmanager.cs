/*
 * Runs a four-channel audio sequencing editor in Unity. It creates the timeline AudioClip once a
 * valid length is entered, keeps the main time slider and this AudioSource in step, and starts or
 * stops playback across four ChannelManagers. It also builds clip objects from a prefab when
 * importing, pasting or dragging audio. Most methods share the fields clip (the newest clip
 * object), lastSelClip, copyClip, seqLenth and globalSample. RealStart must run before any import
 * or paste, because those divide by seqLenth.samples. A drag starts in toucherDown, is tracked in
 * Update, calls trimDragImport past 25 pixels, and ends on mouse release.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System.IO;
using System;

/// <summary>
/// Clip objects built here take their waveform image from the first child of their second child.
/// The methods below reach it with GetChild(1).GetChild(0), so the prefab must keep that layout.
/// </summary>
public class editmanager : MonoBehaviour {

    /// <summary>
    /// The timeline clip made in RealStart. Its sample count is the denominator for every clip
    /// width and the maxValue of every clip slider, so it must exist before any import.
    /// </summary>
    public AudioClip seqLenth;
    /// <summary>
    /// Playhead slider, measured in samples so its value can be copied straight to and from
    /// AudioSource.timeSamples.
    /// </summary>
    public Slider mainTime;
    public int globalFreq;
    /// <summary>
    /// Timeline sample rate, set to 44100 in RealStart. simpleImport divides it by a clip's own
    /// frequency to get the offset ratio.
    /// </summary>
    public int globalSample;
    public GameObject clipPrefab;
    /// <summary>
    /// Always the most recently created clip object, overwritten by every import path. Update's
    /// mouse-up step unhides that object's waveform.
    /// </summary>
    public GameObject clip;
    public Transform clip1Trans;
    public Transform Channel1;
    public Transform clip2Trans;
    public Transform Channel2;
    public Transform clip3Trans;
    public Transform Channel3;
    public Transform clip4Trans;
    public Transform Channel4;
    public ChannelManager channel1Mang;
    public ChannelManager channel2Mang;
    public ChannelManager channel3Mang;
    public ChannelManager channel4Mang;
    /// <summary>
    /// True while playing. playpause flips it, and playbackSwitch and touchup read it.
    /// </summary>
    public bool playpauser;
    public Text playerpauseBut;
    public WaveFormTest waver;
    /// <summary>
    /// The AudioSource whose loaded clip is imported by import and trimDragImport.
    /// </summary>
    public AudioSource auder;
    /// <summary>
    /// Channel selection toggles. The toger methods keep at most one of them on, and every import
    /// and paste path checks them in order 1 to 4.
    /// </summary>
    public Toggle tog1;
    public Toggle tog2;
    public Toggle tog3;
    public Toggle tog4;
    /// <summary>
    /// Holds a reference to the copied clip object, not a duplicate. Changes made to that object
    /// before pasting carry into the paste.
    /// </summary>
    public GameObject copyClip;
    public AudioClip jungleCliper;
    /// <summary>
    /// The highlighted clip, tinted gray. The highlight only moves to a new clip when this is
    /// already non-null, so a null value is never replaced by these methods.
    /// </summary>
    public GameObject lastSelClip;
    /// <summary>
    /// Filled in Start by tag lookup. simpleImport parents new clips to it.
    /// </summary>
    public GameObject channelManager1;
    /// <summary>
    /// Undo entries come in pairs: an object goes into one of its lists and a code into globalUndo
    /// (0 for an added clip, 2 for a deleted one).
    /// </summary>
    public UndoManager undoer;
    /// <summary>
    /// Image that follows the pointer while a new clip is dragged. It shows the waveform while the
    /// clip's own waveform child is hidden.
    /// </summary>
    public GameObject falseHandler;
    public Slider scaleSlide;
    /// <summary>
    /// Grab point given to toucherDown as a percentage of clip width.
    /// </summary>
    public float falseHandleOffset;
    /// <summary>
    /// falseHandleOffset divided by 100. For example, an offset of 40 gives 0.4, and Update then
    /// shifts the handler left by 0.4 of its width.
    /// </summary>
    public float falseHandleRatio;
    /// <summary>
    /// While true, FixedUpdate stops writing the playback position into mainTime, so scrubbing or
    /// placing a clip is not overwritten.
    /// </summary>
    public bool playbackTouch;

    public int oldPos;

    /// <summary>
    /// Drag-tracking state. isTouching starts a possible drag, the three Y fields measure vertical
    /// travel, and didAttach marks a clip that now follows the pointer.
    /// </summary>
    public bool isTouching;
    public float startmouseYPos;
    public float curmouseYPos;
    public float deltamouseYPos;
    public bool didAttach;




    /// <summary>
    /// Timeline length in seconds, parsed from the timer field. Only values from 30 to 600 start a
    /// timeline.
    /// </summary>
    public int SequenceTime;
    public GameObject NewSequenceManager;
    public InputField timer;

    /// <summary>
    /// The four toger methods act as a radio group: each turns off the other three toggles.
    /// </summary>
    public void toger1()
    {
        tog2.isOn = false;
        tog3.isOn = false;
        tog4.isOn = false;
    }

    public void toger2()
    {
        tog1.isOn = false;
        tog3.isOn = false;
        tog4.isOn = false;
    }

    public void toger3()
    {
        tog1.isOn = false;
        tog2.isOn = false;
        tog4.isOn = false;
    }

    public void toger4()
    {
        tog1.isOn = false;
        tog2.isOn = false;
        tog3.isOn = false;
    }

    public void newTimelineStarter()
    {
        // Accepts 30 through 600 inclusive. For example, 29 is rejected, and 600 gives a
        // 26,460,000-sample timeline at 44100 Hz.
        if (SequenceTime > 29 && SequenceTime < 601)
        {
            RealStart();
        }
    }

	// Use this for initialization
	public void Start () {



        // Finds the object tagged ChannelMGR. simpleImport later parents clips to it, so that tag
        // must exist in the scene.
        channelManager1 = GameObject.FindGameObjectWithTag("ChannelMGR");

        int min;
        int caps;

        Microphone.GetDeviceCaps(string.Empty, out min, out caps);

    }

    /// <summary>
    /// Hides the setup panel and builds a mono clip of SequenceTime seconds at 44100 Hz. For
    /// example, 60 seconds gives 2,646,000 samples, which also becomes mainTime.maxValue.
    /// </summary>
    private void RealStart()
    {
        NewSequenceManager.SetActive(false);
            globalSample = 44100;

            seqLenth = AudioClip.Create("MySinusoid", globalSample * SequenceTime, 1, globalSample, true);
            GetComponent<AudioSource>().clip = seqLenth;
            mainTime.maxValue = GetComponent<AudioSource>().clip.samples;
        
    }

    // Update is called once per frame
    public void Update()
    {

        // While the button is held after toucherDown, records how far the pointer has moved
        // vertically, in either direction.
        if (isTouching && Input.GetMouseButton(0))
        {
            curmouseYPos = Input.mousePosition.y;

            deltamouseYPos = Mathf.Abs(startmouseYPos - curmouseYPos);
        }

        // Keeps the dragged handler under the pointer, offset by the grab point. For example, a
        // width of 200 and a ratio of 0.4 shift it 80 pixels left. This block runs before the
        // threshold check, so following begins on the frame after the attach.
        if (didAttach && Input.GetMouseButton(0))
        {
            float grabOffset = falseHandler.GetComponent<RectTransform>().sizeDelta.x * falseHandleRatio;
            falseHandler.transform.position = new Vector3(Input.mousePosition.x - grabOffset, Input.mousePosition.y, Input.mousePosition.z);
        }

        // A 25-pixel vertical move turns the press into a drag. trimDragImport clears
        // deltamouseYPos and isTouching, so this fires only once per press.
        if(deltamouseYPos > 25 && isTouching)
        {
            didAttach = true;
            curmouseYPos = 0;
            startmouseYPos = 0;
            trimDragImport();
        }

        // Release ends the drag: hides the handler, unhides the waveform of clip and clears the
        // tracking state. A press released before the threshold skips this reset and leaves
        // isTouching set.
        if (Input.GetMouseButtonUp(0) && didAttach)
        {
            falseHandler.SetActive(false);
            clip.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);

            deltamouseYPos = 0;
            curmouseYPos = 0;
            startmouseYPos = 0; isTouching = false;
            didAttach = false;
        }
    }

    /// <summary>
    /// Each physics step copies the playback position into the playhead slider unless the user
    /// holds it.
    /// </summary>
    void FixedUpdate()
    {
        if (!playbackTouch)
        {
            mainTime.value = GetComponent<AudioSource>().timeSamples;
        }
    }

    /// <summary>
    /// Starting playback asks each channel manager to schedule its clips. Pausing first writes the
    /// slider position into timeSamples, so playback resumes from where the playhead shows.
    /// </summary>
    public void playpause()
    {
        playpauser = !playpauser;
        if (playpauser)
        {
            channel1Mang.scheduleClipAudio();
            channel2Mang.scheduleClipAudio();
            channel3Mang.scheduleClipAudio();
            channel4Mang.scheduleClipAudio();
            playerpauseBut.text = "||";
        }
        else
        {
            GetComponent<AudioSource>().timeSamples = (int)mainTime.value;
            channel1Mang.stopClipAudio();
            channel2Mang.stopClipAudio();
            channel3Mang.stopClipAudio();
            channel4Mang.stopClipAudio();
            GetComponent<AudioSource>().Pause();
            playerpauseBut.text = "▶";

        }
    }

    /// <summary>
    /// Seeks the AudioSource to the slider while the user scrubs. During playback it also calls
    /// playpause, which stops the channels and flips playpauser to false.
    /// </summary>
    public void playbackSwitch()
    {
        if (playbackTouch)
        {
            GetComponent<AudioSource>().timeSamples = (int)mainTime.value;
            if (playpauser)
            {
                playpause();
            }
        }
    }

    public void touchdown()
    {
        Debug.Log("tswitch");
        playbackTouch = true;
    }
    /// <summary>
    /// If playback is still flagged on when the scrub ends, the channels are rescheduled before
    /// FixedUpdate resumes driving the slider.
    /// </summary>
    public void touchup()
    {
        if (playpauser)
        {
            channel1Mang.scheduleClipAudio();
            channel2Mang.scheduleClipAudio();
            channel3Mang.scheduleClipAudio();
            channel4Mang.scheduleClipAudio();
        }
        playbackTouch = false;
        Debug.Log("fswitch");
    }

    /// <summary>
    /// deletes the last selected clip
    /// </summary>
    public void dellastSelClip()
    {
        // Removes the clip from the list of the ChannelManager that its ClipData points to for its
        // channelNum. A channelNum outside 1 to 4, such as the 0 set by simpleImport, removes it
        // from no list, but the undo record and hiding still happen. A null lastSelClip throws
        // here.
        if (lastSelClip.GetComponent<ClipData>().channelNum == 1)
        {
            lastSelClip.GetComponent<ClipData>().channel1.GetComponent<ChannelManager>().clips.Remove(lastSelClip);
        }
        else if (lastSelClip.GetComponent<ClipData>().channelNum == 2)
        {
            lastSelClip.GetComponent<ClipData>().channel2.GetComponent<ChannelManager>().clips.Remove(lastSelClip);
        }
        else if (lastSelClip.GetComponent<ClipData>().channelNum == 3)
        {
            lastSelClip.GetComponent<ClipData>().channel3.GetComponent<ChannelManager>().clips.Remove(lastSelClip);
        }
        else if (lastSelClip.GetComponent<ClipData>().channelNum == 4)
        {
            lastSelClip.GetComponent<ClipData>().channel4.GetComponent<ChannelManager>().clips.Remove(lastSelClip);
        }

        // The clip is hidden rather than destroyed, so the object stays in undoer.del alongside
        // undo code 2.
        undoer.del.Add(lastSelClip);
        undoer.globalUndo.Add(2);

        lastSelClip.SetActive(false);
    }

    /// <summary>
    /// copys the last selected clip.
    /// </summary>
    public void copyLastSelClip()
    {
        // Stores a reference only, so a clip deleted after copying can still be pasted.
        copyClip = lastSelClip;
    }

    /// <summary>
    /// Pastes the clip in the last selected clips location
    /// </summary>
    public void pasteLastSelClip()
    {
        // This paste builds a fresh clip through pasterImport and simpleImport. passterclip
        // instead copies the clip's visual state through importClip.
        if (copyClip != null)
        {
            pasterImport(copyClip);
        }
    }

    /// <summary>
    /// Called when a clip source is pressed. It stores the press height for Update's drag test and
    /// the grab point for the handler offset.
    /// </summary>
    public void toucherDown(float offset)
    {
        isTouching = true;
        startmouseYPos = Input.mousePosition.y;
        falseHandleOffset = offset;

        falseHandleRatio = falseHandleOffset / 100;
    }

    /// <summary>
    /// Resets the touch state so Update does not trigger again, then crops the loaded audio,
    /// renders its waveform, builds a clip and hands it to attach. Both branches run the same
    /// steps.
    /// </summary>
    public void trimDragImport()
    {
        deltamouseYPos = 0;
        isTouching = false;
        if (auder.clip.channels > 1)
        {
            AudioClip croppedClip = waver.RarePepeCrop(auder.clip);
            Texture2D waveformTex = waver.GetWaveformTex(croppedClip);


            GameObject newClip = simpleImport(croppedClip, waveformTex);

            attach(newClip);
        }
        else
        {
            AudioClip clipToUse = waver.RarePepeCrop(auder.clip);
            Texture2D waveformTex = waver.GetWaveformTex(clipToUse);

            GameObject newClip = simpleImport(clipToUse, waveformTex);

            attach(newClip);
        }
    }

    /// <summary>
    /// Builds a new clip from the copied clip's audio and places it on the toggled channel at
    /// playhead plus the copy's startOffset. With no toggle on, the clip is created but joins no
    /// channel, and its channelNum stays 0.
    /// </summary>
    public void pasterImport(GameObject clip)
    {
        AudioClip audioClip = clip.GetComponent<AudioSource>().clip;

        Texture2D waveformTex = waver.GetWaveformTex(audioClip);


        GameObject newClip = simpleImport(audioClip, waveformTex);




        if (tog1.isOn)
        {
            newClip.GetComponent<ClipData>().channelNum = 1;
            channel1Mang.clips.Add(newClip);
            // Stops FixedUpdate from overwriting mainTime while the clip is placed. It is cleared
            // again further down.
            playbackTouch = true;

            newClip.transform.SetParent(channel1Mang.transform);
            // Vertical placement per channel is -50, +25, +100 and +175 from the manager's local
            // y. These are 75 apart, matching the handler height set in simpleImport.
            newClip.transform.localPosition = new Vector3(0,channel1Mang.transform.localPosition.y - 50,0);

            newClip.GetComponent<ClipData>().isReleased = false;
            // ClipData.Start is called by hand so the clip is set up before putBackAtPos positions
            // it.
            newClip.GetComponent<ClipData>().Start();
            newClip.GetComponent<ClipData>().putBackAtPos((int)mainTime.value + copyClip.GetComponent<ClipData>().startOffset, 1);


        }
        else if (tog2.isOn)
        {

            newClip.GetComponent<ClipData>().channelNum = 2;
            channel2Mang.clips.Add(newClip);
            playbackTouch = true;

            newClip.transform.SetParent(channel2Mang.transform);
            newClip.transform.localPosition = new Vector3(0, channel2Mang.transform.localPosition.y + 25, 0);

            newClip.GetComponent<ClipData>().isReleased = false;
            newClip.GetComponent<ClipData>().Start();
            newClip.GetComponent<ClipData>().putBackAtPos((int)mainTime.value + copyClip.GetComponent<ClipData>().startOffset, 2);


        }
        else if (tog3.isOn)
        {
            newClip.GetComponent<ClipData>().channelNum = 3;
            channel3Mang.clips.Add(newClip);
            playbackTouch = true;

            newClip.transform.SetParent(channel3Mang.transform);
            newClip.transform.localPosition = new Vector3(0, channel3Mang.transform.localPosition.y + 100, 0);

            newClip.GetComponent<ClipData>().isReleased = false;
            newClip.GetComponent<ClipData>().Start();
            newClip.GetComponent<ClipData>().putBackAtPos((int)mainTime.value + copyClip.GetComponent<ClipData>().startOffset, 3);


        }
        else if (tog4.isOn)
        {
            newClip.GetComponent<ClipData>().channelNum = 4;
            channel4Mang.clips.Add(newClip);
            playbackTouch = true;

            newClip.transform.SetParent(channel4Mang.transform);
            newClip.transform.localPosition = new Vector3(0, channel4Mang.transform.localPosition.y + 175, 0);

            newClip.GetComponent<ClipData>().isReleased = false;
            newClip.GetComponent<ClipData>().Start();
            newClip.GetComponent<ClipData>().putBackAtPos((int)mainTime.value + copyClip.GetComponent<ClipData>().startOffset, 4);


        }

        newClip.GetComponent<ClipData>().mayDrag = false;
        newClip.GetComponent<ClipData>().DragCount = 0;

        falseHandler.SetActive(false);
        newClip.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);

        // Moves the playhead forward by twice the half-length offset, that is, the clip's full
        // length in timeline samples. For example, an 88,200-sample clip at 44100 Hz moves it
        // 88,200.
        mainTime.value += (newClip.GetComponent<ClipData>().startOffset * 2);

        playbackTouch = false;

        // Records the pasted clip for undo with code 0.
        undoer.gameObject.GetComponent<UndoManager>().clips.Add(newClip);
        undoer.gameObject.GetComponent<UndoManager>().globalUndo.Add(0);

    }

    public void makeDummy()
    {

    }

    /// <summary>
    /// Passes the grab ratio to the clip's ClipData, then calls releaser on it.
    /// </summary>
    public void attach(GameObject gam)
    {
        gam.GetComponent<ClipData>().falseHandleRatio = falseHandleRatio;
        gam.GetComponent<ClipData>().releaser();
    }


    /// <summary>
    /// Creates a clip object sized in timeline units and shows the drag handler with its waveform.
    /// It returns the new clip, which is also stored in the clip field and becomes lastSelClip when
    /// one exists.
    /// </summary>
    public GameObject simpleImport(AudioClip audioClip, Texture2D tex)
    {


        clip = Instantiate(clipPrefab, waver.transform.position, waver.transform.rotation);
        // The clip is first parented to Channel1 to set its scale and local position. It is then
        // reparented to channelManager1, and SetParent's default keeps the resulting world
        // position.
        clip.transform.SetParent(Channel1);
        clip.transform.localScale = new Vector3(1, 1, 1);
        clip.transform.localPosition = new Vector3(100, 0, 0);

        clip.transform.SetParent(channelManager1.transform);

        // Width in pixels is this fraction times 1000 times the rate ratio. For example, a
        // 3-second clip at 22050 Hz has 66,150 samples; against a 60-second timeline that is
        // 0.025, and with a ratio of 2 the width is 50, the same share of 1000 as 3 of 60 seconds.
        double seqFraction = (double)audioClip.samples / (double)seqLenth.samples;




        // Converts a clip's own sample counts into 44100 Hz timeline samples.
        float h = globalSample;
        float c = audioClip.frequency;
        float ratio = h / c;
        clip.GetComponent<ClipData>().offsetRatio = ratio;
        Debug.Log(h + " Yes " + c + " Ratio " + ratio);

        clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000 * ratio, 0);
        clip.GetComponent<Slider>().maxValue = seqLenth.samples;





        // Setting 0 first means the next assignment is a real change. Slider only raises
        // onValueChanged when its value differs.
        clip.GetComponent<Slider>().value = 0;
        clip.GetComponent<Slider>().value = (int)(clip.GetComponent<Slider>().maxValue / 2);





        clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = tex;

        falseHandler.SetActive(true);


        // The clip's own waveform stays hidden while the handler shows it. Update's mouse-up step
        // or pasterImport unhides it.
        clip.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(false);
        // The handler also scales by scaleSlide, so it matches the zoomed timeline, and it is 75
        // units tall.
        falseHandler.GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000 * scaleSlide.value * clip.GetComponent<ClipData>().offsetRatio, 75);

        falseHandler.GetComponent<RawImage>().texture = tex;








        clip.GetComponent<AudioSource>().clip = audioClip;
        // Half the clip length in timeline samples. For example, 66,150 samples with a ratio of 2
        // gives 66,150.
        clip.GetComponent<ClipData>().startOffset = (int)(audioClip.samples / 2f * ratio);


        // Channel 0 means not yet on any channel. The callers assign the real number.
        clip.GetComponent<ClipData>().channelNum = 0;
        clip.GetComponent<ClipData>().channelNum = 0;

        clip.GetComponent<ClipData>().value = auder.clip.samples / 2;

        // Moves the gray highlight from the previous selection to the new clip.
        if (lastSelClip != null)
        {
            lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
            lastSelClip = clip;
            lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
        }

        return clip;
    }


    /// <summary>
    /// Import the audioSource from the audio clip and add it to the channel selected
    /// </summary>
    public void import()
    {

        if (tog1.isOn)
        {
            clip = Instantiate(clipPrefab, clip1Trans.position, clip1Trans.rotation);
            clip.transform.SetParent(Channel1);
            clip.transform.localScale = new Vector3(1, 1, 1);
            // For example, 5 seconds of source in a 60-second timeline gives about 0.083, so about
            // 83 pixels.
            double seqFraction = (double)auder.clip.samples / (double)seqLenth.samples;
            Debug.Log(seqFraction + "ok" + ((float)auder.clip.samples / (float)globalSample));
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = waver.texture;
            clip.GetComponent<Slider>().maxValue = seqLenth.samples;
            clip.GetComponent<AudioSource>().clip = auder.clip;
            Debug.Log(auder.clip.channels);
            // Half the source length in its own samples, with no rate conversion.
            clip.GetComponent<ClipData>().startOffset = auder.clip.samples / 2;


            clip.GetComponent<Slider>().value = 0;

            // The clip slider is set to playhead plus half the clip. For example, a playhead of
            // 100,000 and an 88,200-sample clip give 144,100. Slider clamps this to maxValue.
            clip.GetComponent<Slider>().value = mainTime.value + auder.clip.samples / 2;


            channel1Mang.clips.Add(clip);
            // Each branch re-sorts the channel's list right after adding the new clip.
            channel1Mang.sorter();

            clip.GetComponent<ClipData>().channelNum = 1;
            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }

        }
        else if (tog2.isOn)
        {
            // Channels 2, 3 and 4 repeat the channel 1 steps with their own transforms and
            // managers.
            clip = Instantiate(clipPrefab, clip2Trans.position, clip2Trans.rotation);
            clip.transform.SetParent(Channel2);
            clip.transform.localScale = new Vector3(1, 1, 1);
            double seqFraction = (double)auder.clip.samples / (double)seqLenth.samples;
            Debug.Log(seqFraction);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = waver.texture;
            clip.GetComponent<Slider>().maxValue = seqLenth.samples;
            clip.GetComponent<AudioSource>().clip = auder.clip;
            Debug.Log(auder.clip.channels);
            clip.GetComponent<ClipData>().startOffset = auder.clip.samples / 2;

            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }

            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = mainTime.value + auder.clip.samples / 2;


            channel2Mang.clips.Add(clip);
            channel2Mang.sorter();

            clip.GetComponent<ClipData>().channelNum = 2;
        }
        else if (tog3.isOn)
        {
            clip = Instantiate(clipPrefab, clip3Trans.position, clip3Trans.rotation);
            clip.transform.SetParent(Channel3);
            clip.transform.localScale = new Vector3(1, 1, 1);
            double seqFraction = (double)auder.clip.samples / (double)seqLenth.samples;
            Debug.Log(seqFraction);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = waver.texture;
            clip.GetComponent<Slider>().maxValue = seqLenth.samples;
            clip.GetComponent<AudioSource>().clip = auder.clip;
            Debug.Log(auder.clip.channels);
            clip.GetComponent<ClipData>().startOffset = auder.clip.samples / 2;

            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = mainTime.value + auder.clip.samples / 2;


            channel3Mang.clips.Add(clip);
            channel3Mang.sorter();
            clip.GetComponent<ClipData>().channelNum = 3;
        }
        else if (tog4.isOn)
        {
            clip = Instantiate(clipPrefab, clip4Trans.position, clip4Trans.rotation);
            clip.transform.SetParent(Channel4);
            clip.transform.localScale = new Vector3(1, 1, 1);
            double seqFraction = (double)auder.clip.samples / (double)seqLenth.samples;
            Debug.Log(seqFraction);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = waver.texture;
            clip.GetComponent<Slider>().maxValue = seqLenth.samples;
            clip.GetComponent<AudioSource>().clip = auder.clip;
            Debug.Log(auder.clip.channels);
            clip.GetComponent<ClipData>().startOffset = auder.clip.samples / 2;

            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }

            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = mainTime.value + auder.clip.samples / 2;

            channel4Mang.clips.Add(clip);
            channel4Mang.sorter();
            clip.GetComponent<ClipData>().channelNum = 4;
        }
        else //if none are selected default to c1
        {
            // With no toggle on, the clip goes to channel 1 as in the first branch.
            clip = Instantiate(clipPrefab, clip1Trans.position, clip1Trans.rotation);
            clip.transform.SetParent(Channel1);
            clip.transform.localScale = new Vector3(1, 1, 1);
            double seqFraction = (double)auder.clip.samples / (double)seqLenth.samples;
            Debug.Log(seqFraction);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2((float)seqFraction * 1000, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = waver.texture;
            clip.GetComponent<Slider>().maxValue = seqLenth.samples;
            clip.GetComponent<AudioSource>().clip = auder.clip;
            Debug.Log(auder.clip.channels);
            clip.GetComponent<ClipData>().startOffset = auder.clip.samples / 2;

            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = mainTime.value + auder.clip.samples / 2;


            channel1Mang.clips.Add(clip);
            channel1Mang.sorter();
            clip.GetComponent<ClipData>().channelNum = 1;

            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }

        }

    }
    /// <summary>
    /// Pastes the copied clip by cloning its on-screen state rather than rebuilding it from audio.
    /// </summary>
    public void passterclip()
    {
        if (copyClip != null)
        {
            importClip(copyClip);
        }
    }

    /// <summary>
    /// Copies width, texture, slider range, audio and startOffset from selClip. Only the channel 1
    /// branch positions the copy at playhead plus startOffset; the other branches reuse selClip's
    /// slider value, so the copy sits at the same time as the original.
    /// </summary>
    public void importClip(GameObject selClip)
    {
        if (tog1.isOn)
        {
            clip = Instantiate(clipPrefab, clip1Trans.position, clip1Trans.rotation);
            clip.transform.SetParent(Channel1);
            clip.transform.localScale = new Vector3(1, 1, 1);
            // Channels 1 and 3 set the image height to 0, while the other branches copy selClip's
            // height.
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture;
            clip.GetComponent<Slider>().maxValue = selClip.GetComponent<Slider>().maxValue;
            clip.GetComponent<AudioSource>().clip = selClip.GetComponent<AudioSource>().clip;
            clip.GetComponent<ClipData>().startOffset = selClip.GetComponent<ClipData>().startOffset;

            clip.GetComponent<Slider>().value = 0;

            Debug.Log(clip.GetComponent<Slider>().value);

            clip.GetComponent<Slider>().value = mainTime.value + clip.GetComponent<ClipData>().startOffset;

            Debug.Log(clip.GetComponent<Slider>().value);


            channel1Mang.clips.Add(clip);
            channel1Mang.sorter();

            clip.GetComponent<ClipData>().channelNum = 1;
            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
        }
        else if (tog2.isOn)
        {
            clip = Instantiate(clipPrefab, clip2Trans.position, clip2Trans.rotation);
            clip.transform.SetParent(Channel2);
            clip.transform.localScale = new Vector3(1, 1, 1);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture;
            // The track's range is the copied clip's: the sequence length in samples.
            clip.GetComponent<Slider>().maxValue = selClip.GetComponent<Slider>().maxValue;
            clip.GetComponent<AudioSource>().clip = selClip.GetComponent<AudioSource>().clip;
            clip.GetComponent<ClipData>().startOffset = selClip.GetComponent<ClipData>().startOffset;
            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = selClip.GetComponent<Slider>().value;



            channel2Mang.clips.Add(clip);
            channel2Mang.sorter();

            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
            clip.GetComponent<ClipData>().channelNum = 2;
        }
        else if (tog3.isOn)
        {
            clip = Instantiate(clipPrefab, clip3Trans.position, clip3Trans.rotation);
            clip.transform.SetParent(Channel3);
            clip.transform.localScale = new Vector3(1, 1, 1);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 0);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture;
            clip.GetComponent<Slider>().maxValue = selClip.GetComponent<Slider>().maxValue;
            clip.GetComponent<AudioSource>().clip = selClip.GetComponent<AudioSource>().clip;
            clip.GetComponent<ClipData>().startOffset = selClip.GetComponent<ClipData>().startOffset;
            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = selClip.GetComponent<Slider>().value;



            channel3Mang.clips.Add(clip);
            channel3Mang.sorter();
            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
            clip.GetComponent<ClipData>().channelNum = 3;
        }
        else if (tog4.isOn)
        {
            clip = Instantiate(clipPrefab, clip4Trans.position, clip4Trans.rotation);
            clip.transform.SetParent(Channel4);
            clip.transform.localScale = new Vector3(1, 1, 1);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture;
            clip.GetComponent<Slider>().maxValue = selClip.GetComponent<Slider>().maxValue;
            clip.GetComponent<AudioSource>().clip = selClip.GetComponent<AudioSource>().clip;
            clip.GetComponent<ClipData>().startOffset = selClip.GetComponent<ClipData>().startOffset;
            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = selClip.GetComponent<Slider>().value;

            channel4Mang.clips.Add(clip);
            channel4Mang.sorter();
            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
            clip.GetComponent<ClipData>().channelNum = 4;
        }
        else //if none are selected default to c1
        {
            clip = Instantiate(clipPrefab, clip1Trans.position, clip1Trans.rotation);
            clip.transform.SetParent(Channel1);
            clip.transform.localScale = new Vector3(1, 1, 1);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y);
            clip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture = selClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().texture;
            clip.GetComponent<Slider>().maxValue = selClip.GetComponent<Slider>().maxValue;
            clip.GetComponent<AudioSource>().clip = selClip.GetComponent<AudioSource>().clip;
            clip.GetComponent<ClipData>().startOffset = selClip.GetComponent<ClipData>().startOffset;
            clip.GetComponent<Slider>().value = 0;

            clip.GetComponent<Slider>().value = selClip.GetComponent<Slider>().value;


            channel1Mang.clips.Add(clip);
            channel1Mang.sorter();
            clip.GetComponent<ClipData>().channelNum = 1;
            if (lastSelClip != null)
            {
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white; //#FFFFFF
                lastSelClip = clip;
                lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
        }
    }

    public void timeChange(string str)
    {
        // Reads the input field's text rather than the str argument. If parsing fails,
        // SequenceTime becomes 0, which newTimelineStarter rejects.
        Int32.TryParse(timer.text, out SequenceTime);
        Debug.Log(SequenceTime);
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RARE;
using UnityEngine.UI;
using System.IO;


/// <summary>
/// Drives recording from the mic or the audio listener, looped playback between two crop sliders,
/// trimming, sharing, and copying a recording into the user sample pack.
/// </summary>
public class Record : MonoBehaviour
{
    public AudioSource currentAsrc;
    /// <summary>
    /// Kept one behind recordDropdown: option 0 is the instructions entry, so dropdown option i
    /// maps to myClips[i - 1].
    /// </summary>
    public List<AudioClip> myClips = new List<AudioClip>();
    [HideInInspector]
    public bool isRecording = false;
    public Dropdown recordDropdown;
    public GameObject popUp;
    public Text info;
    public Text playButtonText;
    public int recordNum = 0;
    public WaveFormDraw wfDraw;
    public bool isplaying;
    public Slider rightcropSli;
    public Slider leftcropSli;
    public GameObject trimButton;
    public Slider playbackSli;
    public FileBrowser_UI fileBrowser;
    public GameObject playButton;
    public float tracklength;
    public float currentTrackTime;
    public bool PlayBackTouchering;
    public Text audTime;
    public GameObject recordButton;
    public GameObject micButton;
    public float MicTime;
    public GlobalControls gc;

    ///IMPORT SECTOION
    public Transform importPanel;
    public Files fm;
    public InputField importFileName;
    public Dropdown importType;
    public Text importErrorText;
    /// <summary>
    /// Suffix picked by importType.value, so the dropdown's option order must match this array.
    /// </summary>
    string[] nameExt = { "", "_k", "_s", "_h", "_t", "_c", "_p", "_n", "_e", "_v", "_y", "_o" };

    public void OpenImportPanel()
    {
        // Sibling index 99 puts the panel above its siblings; index 0 sends it behind them.
        importPanel.SetSiblingIndex(99);
    }
    public void CloseImportPanel()
    {
        importPanel.SetSiblingIndex(0);
    }

    public void ImportToBeatMachine()
    {
        // Nothing recorded or chosen yet: there is no file to copy.
        if (currentAsrc.clip == null) return;
        if(!string.IsNullOrEmpty(importFileName.text))
        {
            // Example: name "kick1" with type index 1 gives ".../Sample Packs/User
            // Pack/kick1_k.wav".
            string path = Application.persistentDataPath + "/Sample Packs/User Pack/" + importFileName.text + nameExt[importType.value] + ".wav";
            
            // An existing file is never overwritten; the user is told to pick another name.
            if (!File.Exists(path))
            {
                 CloseImportPanel();

                string loadPath = Application.persistentDataPath + "/Recordings/" + currentAsrc.clip.name + ".wav";

                // Copies the saved WAV of the current clip, so this relies on the clip's name
                // matching its file under Recordings.
                File.Copy(loadPath, path);
                fm.LoadNewPurchase();

                info.text = ("Imported to " + importType.options[importType.value].text + "s");
            }
            else
            {
                StartCoroutine(ColorSignal(importFileName.gameObject, Color.red));
                StartCoroutine(ShowImportError("File name is taken, try again"));
                
            }
        }
        else
        {
            StartCoroutine(ColorSignal(importFileName.gameObject, Color.red));
            StartCoroutine(ShowImportError("Please enter a file name"));
        }


    }

    /// <summary>
    /// Flashes the field's Image twice, 0.2 s per step, then restores the colour it had when the
    /// flash began.
    /// </summary>
    IEnumerator ColorSignal(GameObject g, Color c)
    {
        // A press during the flash's first colour leaves the running flash to end it.
        if (g.GetComponent<Image>().color == c) yield break;
        Color original = g.GetComponent<Image>().color;
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;

    }

    IEnumerator ShowImportError(string error)
    {
        importErrorText.text = error;
        // The message clears after 6 seconds even if a newer error has replaced it.
        yield return new WaitForSeconds(6);
        importErrorText.text = string.Empty;
    }


    public void TrimClip()
    {//trim currenytly selected clip
        // Slider values are interleaved sample positions (samples times channels), cast straight
        // to int.
        RARE.Instance.CropAudioClip(currentAsrc.clip.name, (int)leftcropSli.value, (int)rightcropSli.value, currentAsrc.clip, ClipLoaded, popUp);
        info.text = "Trimmed & replaced file";
    }

    public void MicStartStop()
    {//for the microphone input
        if (isRecording)
        {//if we are currently recording, then this button will stop. 
            recordButton.SetActive(true);
            playButton.SetActive(true);
            popUp.GetComponentInChildren<Text>().text = "Processing, please do not close the application.";
            // The name is made unique before stopping, so an existing recording is not
            // overwritten; the finished clip arrives later through ClipLoaded.
            RARE.Instance.StopMicRecording(CheckFileName("Mic Recording"), ClipLoaded, popUp);
            // Incremented before ClipLoaded runs, so the new clip's dropdown index is recordNum.
            recordNum++;
            isRecording = false;
            info.text = "Done.";

        }
        else
        {//if we are not recording then start the recording.
            // The other record mode is hidden while recording, which is how DropdownChanged and
            // Update tell which mode is running.
            recordButton.SetActive(false);

            //stop any playback
            if(currentAsrc.isPlaying)
            {
                PlayStopRecording();
            }
            playButton.SetActive(false);
            info.text = "Mic recording...";
            isRecording = true;
            // The limit is a little above the 1400 s at which Update stops recording, so Update's
            // stop runs before the limit is reached.
            RARE.Instance.StartMicRecording(1402);//we need to input a time limit for the recording with mic
        }
    }



    public void Share()
    {
        if (currentAsrc != null && currentAsrc.clip != null)
        {
            // Shares the WAV saved under Recordings with the current clip's name, as audio/wav.
            NativeShare.Share("Made with Velviren Beat Machine", null, Application.persistentDataPath + "/Recordings/" + currentAsrc.clip.name + ".wav", string.Empty, "audio/wav", true, string.Empty);
        }
    }


    public void ListenerStartStop()
    {
        if (isRecording)
        {//if we are currently recording, then this button will stop.
            // Stops global playback before the listener recording is finalised.
            gc.Stop(false);

            micButton.SetActive(true);
            playButton.SetActive(true);

            popUp.GetComponentInChildren<Text>().text = "Processing, please do not close the application.";
            RARE.Instance.StopAudioListenerRecording(CheckFileName("Audio Recording"), ClipLoaded, popUp);
            recordNum++;
            isRecording = false;
            info.text = "Done.";

        }
        else
        {
            //if we are not recording then start the recording.
            if (currentAsrc.isPlaying)
            {
                PlayStopRecording();
            }

            //make unpresseable
            micButton.SetActive(false);
            playButton.SetActive(false);

            info.text = "Audio recording...";
            isRecording = true;
            RARE.Instance.StartAudioListenerRecording();
        }
    }
    /// <summary>
    /// Same as the listener stop in ListenerStartStop, but uses the given name and trims leading
    /// silence; does nothing if not recording.
    /// </summary>
    public void ListenerStopAndName(string fileName)
    {
        if (isRecording)
        {

            micButton.SetActive(true);
            playButton.SetActive(true);
            popUp.GetComponentInChildren<Text>().text = "Processing, please do not close the application.";
            RARE.Instance.StopAudioListenerRecordingAndTrimSilenceFromFront(CheckFileName(fileName), ClipLoaded, popUp);
            recordNum++;
            isRecording = false;
            info.text = "Done.";

        }
    }




    public void PlayStopRecording()
    {
        if (currentAsrc.isPlaying)
        {
            // Pause keeps the position, so the next Play resumes where playback stopped.
            currentAsrc.Pause();
            info.text = "Stopped playback.";
            playButtonText.text = "Play";
            isplaying = false;
        }
        else
        {
            currentAsrc.Play();
            info.text = "Looping playback...";
            playButtonText.text = "Stop";
            isplaying = true;
        }


    }

    public void DropdownChanged(int val)
    {//for selecting the clip
        // Option 0 is the instructions entry and has no clip behind it.
        if (val == 0)
        {//if instructions clicked, dont change
            return;
        }

        //if recording
        if (isRecording)
        {
            //stop it
            if (micButton.activeSelf)
            {
                MicStartStop();
            }
            else
            {
                ListenerStartStop();
            }
        }
        currentAsrc.Stop();//stop any other clipS

        //prime the playback
        currentAsrc.timeSamples = 0;
        playButton.SetActive(true);
        // Example: a 125 s clip shows "00:00 / 2:05".
        tracklength = myClips[val - 1].length;
        string floorMinutes = Mathf.Floor(tracklength / 60).ToString("0");
        string floorSeconds = Mathf.Floor(tracklength % 60).ToString("00");
        audTime.text = "00:00 / " + floorMinutes + ":" + floorSeconds;
        info.text = "Stopped playback.";
        playButtonText.text = "Play";

        if (val > 0)
        {
            currentAsrc.clip = myClips[val - 1];
            wfDraw.StartWaveFormGeneration(myClips[val - 1]);
        }

        playbackSli.value = 0;
    }

    public void OutputVolumeChange(float input)
    {
        RARE.Instance.OutputVolume(input);
        info.text = "Volume: " + input;
    }

    /// <summary>
    /// Callback for every finished record or trim. Zero-length clips are ignored; a clip with the
    /// same name replaces the old entry so trims do not leave duplicates.
    /// </summary>
    public void ClipLoaded(AudioClip myClip, string clipName = null)
    {
        //when clip is loaded, add it to the dropdown and select it
        if (myClip.length != 0f)
        {//if the clip has at least 1 sample

            //name it correctly
            if (clipName != null)
            {
                myClip.name = clipName;
            }
            else
            {
                myClip.name = "untitled";
            }


            //remove clips with !that name from the list, and corresponding dropdown

            for(int i = 1; i < recordDropdown.options.Count; i++)
            {
                if(recordDropdown.options[i].text.Equals(myClip.name))
                {
                    myClips.RemoveAt(i-1);//need to remove at i-1 as i includes information at index 0
                    recordDropdown.options.RemoveAt(i);
                    // Ends the loop after the first match, so only one entry is removed.
                    i = recordDropdown.options.Count;
                }
            }




            myClips.Add(myClip);
            recordDropdown.options.Add(new Dropdown.OptionData { text = myClip.name });
            // Setting the dropdown to its current value fires no change event, so the handler is
            // called directly.
            if (recordDropdown.value == recordNum)
            {//if this is the same recordnum as the dropdown then we need to manually trigger dropdownchange, otherwise it will be triggered by its value change
                DropdownChanged(recordNum);
            }
            else
            {
                recordDropdown.value = recordNum;
            }
            info.text = "Clip loaded.";

            fileBrowser.Refresh();
        }
    }

    /// <summary>
    /// Example: with "Mic Recording.wav" present, returns "Mic Recording (1)"; once "(1)" exists,
    /// returns the first free number from 2 up.
    /// </summary>
    public string CheckFileName(string input)
    { //allow multiple files with same name by appending a number
        if(File.Exists(Application.persistentDataPath + "/Recordings/" + input + " (" + 1 + ").wav"))
        {//this filename is taken, start looping to find the next one
            int Counter = 2;
            for(; File.Exists(Application.persistentDataPath + "/Recordings/" + input + " (" + Counter + ").wav"); Counter++){}

            return input + " (" + Counter + ")";
        }
        else if(File.Exists(Application.persistentDataPath + "/Recordings/" + input + ".wav"))
        {//if first name is not taken then start this one from 1
            return input + " (1)";
        }
        else
        {//return the name if this is a new file
            return input;
        }
    }





    // Update is called once per frame
    void Update()
    {
        if (isRecording)
        {//updare the recording time
            MicTime += Time.deltaTime;
            string floorMinutes = Mathf.Floor(MicTime / 60).ToString("0");
            string floorSeconds = Mathf.Floor(MicTime % 60).ToString("00");
            audTime.text = floorMinutes + ":" + floorSeconds;

            //save the recording after about 24 mind
            if (MicTime >= 1400)
            {

                if (micButton.activeSelf)
                {
                    recordButton.GetComponentInChildren<Text>().text = "Mic";
                    MicStartStop();
                }
                else
                {
                    recordButton.GetComponentInChildren<Text>().text = "Rec";
                    ListenerStartStop();
                }
            }
        }
        else
        {
            MicTime = 0;
        }

        if (currentAsrc.clip != null && currentAsrc.isPlaying)
        {//if we are currently playing a loaded clip
            currentTrackTime = currentAsrc.time;
            string floorMinutes = Mathf.Floor(tracklength / 60).ToString("0");
            string floorSeconds = Mathf.Floor(tracklength % 60).ToString("00");
            string floorMinutesCurrent = Mathf.Floor(currentTrackTime / 60).ToString("0");
            string floorSecondsCurrent = Mathf.Floor(currentTrackTime % 60).ToString("00");
            audTime.text = floorMinutesCurrent + ":" + floorSecondsCurrent + " / " + floorMinutes + ":" + floorSeconds;
        }

        if(!currentAsrc.isPlaying && isplaying)
        {//if we stopped playing then reset
            // Playback ended by itself, so it is reset to the left crop point and stopped;
            // timeSamples is per channel, hence the division.
            currentAsrc.timeSamples = (int)leftcropSli.value / currentAsrc.clip.channels;
            PlayStopRecording();
        }

        //trim button show or not
        if(currentAsrc.clip != null)
        {
            // The trim button shows only when a crop point has moved off either end of the whole
            // clip.
            if(leftcropSli.value > 0 || rightcropSli.value < currentAsrc.clip.samples * currentAsrc.clip.channels)
            {
                trimButton.SetActive(true);
            }
            else
            {
                trimButton.SetActive(false);
            }
        }
        else
        {
            trimButton.SetActive(false);
        }
        

        // The left thumb is clamped first, so when they cross the right thumb wins.
        if (leftcropSli.value > rightcropSli.value)
        {//stop these thumbs from crossing
            leftcropSli.value = rightcropSli.value;
        }
        if (rightcropSli.value <= leftcropSli.value)
        {
            rightcropSli.value = leftcropSli.value;
        }

        if(currentAsrc.clip == null)
        {
            return;
        }

        //if at the right we have to loop
        if ((currentAsrc.timeSamples * currentAsrc.clip.channels) >= (int)rightcropSli.value && currentAsrc.isPlaying)
        {
            currentAsrc.timeSamples = (int)leftcropSli.value / currentAsrc.clip.channels;
            playbackSli.value = currentAsrc.timeSamples * currentAsrc.clip.channels;
        }
        // The scrub bar is not moved while the user is dragging it.
        if (isplaying && !PlayBackTouchering)
        {
            playbackSli.value = currentAsrc.timeSamples * currentAsrc.clip.channels;
        }
    }

    public void playbackTouchDown()
    {
        PlayBackTouchering = true;
    }
    public void playbackTouchUp()
    {
        PlayBackTouchering = false;
    }

    public void sliderChange()
    {//if changing the playback slider
        // Only drags by the user seek; value changes made by Update are ignored.
        if(PlayBackTouchering)
        {
            //stop the playing to change the position else this button causes crushing crackling sounds
            if (currentAsrc.isPlaying)
            {
                PlayStopRecording();
            }

            //change the position, and display it
            if (currentAsrc.clip != null)
            {
                currentAsrc.timeSamples = (int)playbackSli.value / currentAsrc.clip.channels;

                currentTrackTime = currentAsrc.time;
                string floorMinutes = Mathf.Floor(tracklength / 60).ToString("0");
                string floorSeconds = Mathf.Floor(tracklength % 60).ToString("00");
                string floorMinutesCurrent = Mathf.Floor(currentTrackTime / 60).ToString("0");
                string floorSecondsCurrent = Mathf.Floor(currentTrackTime % 60).ToString("00");
                audTime.text = floorMinutesCurrent + ":" + floorSecondsCurrent + " / " + floorMinutes + ":" + floorSeconds;
            }
        }

    }


}

/*
 * Connects UI controls to audio playback, recording, export and a waveform display, with the RARE
 * singleton doing the recording and export work. Each finished recording or export names a clip
 * from a prefix plus numRecordings and passes ClipLoaded to RARE as the callback. ClipLoaded names
 * the clip, appends it to myClips, makes it the playback clip and redraws waver. The listener and
 * mic toggles share one isRecording flag, and pointer presses are passed to the editor as local x
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasicAudio1 : MonoBehaviour, IPointerDownHandler// required interface when using the OnPointerDown method.
{
    public AudioSource jungleLoop;
    public AudioSource playback;
    public bool isRecording;
    public Dropdown recordDropdown;
    public GameObject popUp;
    int audioListenerRecordNum;
    int exportClipRecordNum;
    int recordNum;
    int micRecordNum;
    List<AudioClip> myClips = new List<AudioClip>();
    public Text info;
    public Text rec;
    public Text play;
    public int numRecordings;
    public bool isplaying;
    public GameObject[] example = new GameObject[3];
    public GameObject recplay;
    public WaveFormTest waver;
    public editmanager editor;
    public bool firsttime;
    public GameObject importButton;



    /// <summary>
    /// Sends the press's x position, in this object's own RectTransform space, to
    /// editor.toucherDown.
    /// </summary>
    public void OnPointerDown(PointerEventData ped)
    {
        editor.toucherDown(LocalPointerX(ped));


    }

    float LocalPointerX(PointerEventData ped)
    {

        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this.GetComponent<RectTransform>(), ped.position, ped.pressEventCamera, out localPoint))
        {
            return localPoint.x;
        }
        // A press that cannot be mapped into the rectangle is reported as x = 0.
        return 0;
    }

    public void resetClip()
    {
        waver.okStart(jungleLoop.clip);
    }

    public void Start()
    {
        // Starts the waveform display with no clip, before anything has been loaded.
        waver.okStart(null);
    }

    public void ChangeExample(int val)
    {
        info.text = "example: " + val;
        // Only example[val] is left active. A val outside 0 to Length - 1 deactivates every entry.
        for (int i = 0; i < example.Length; i++)
        {
            if (i == val)
            {
                example[i].SetActive(true);
            }
            else
            {
                example[i].SetActive(false);
            }
        }
    }

    public void PlayPause()
    {
        if (jungleLoop.isPlaying)
        {
            jungleLoop.Pause();
            info.text = "paused";
        }
        else
        {
            jungleLoop.Play();
            info.text = "playing";
        }
    }

    public void PitchChange(float input)
    {
        jungleLoop.pitch = input;
        info.text = "pitch: " + input;
    }

    public void OutputVolumeChange(float input)
    {
        RARE.Instance.OutputVolume(input);
        info.text = "volume: " + input;
    }

    public void ClipLoaded(AudioClip myClip, string clipName = null)
    {
        // A null name becomes "untitled". Clips are appended in load order, and DropdownChanged
        // relies on that order.
        if (clipName != null)
        {
            myClip.name = clipName;
        }
        else
        {
            myClip.name = "untitled";
        }
        myClips.Add(myClip);
        info.text = "clip loaded";
        playback.clip = myClip;
        waver.okStart(myClip);
    }

    public void ListenerStartStop()
    {
        if (isRecording)
        {
            string clipName = "audioListener";
            // The name is the prefix plus the shared counter, so the first stop gives
            // "audioListener0". Mic and export names draw on the same counter, so a later mic clip
            // could be "micRecording1".
            RARE.Instance.StopAudioListenerRecording(clipName + numRecordings, ClipLoaded, popUp);
            numRecordings++;
            isRecording = false;
            info.text = "done";
        }
        else
        {
            info.text = "audio recording...";
            isRecording = true;
            RARE.Instance.StartAudioListenerRecording();
        }
    }

    public void MicStartStop()
    {
        if (isRecording)
        {
            string clipName = "micRecording";
            RARE.Instance.StopMicRecording(clipName + numRecordings, ClipLoaded, popUp);
            numRecordings++;
            rec.text = "Record";
            isRecording = false;
            // The import button is shown again once a mic recording stops.
            importButton.SetActive(true);

        }
        else
        {
            rec.text = "Stop Recording";

            isRecording = true;
            RARE.Instance.StartMicRecording(1500);
        }
    }

    public void ExportToWavFile()
    {
        string clipName = "exportClip";
        RARE.Instance.ExportClip(clipName + numRecordings, playback.clip, ClipLoaded, popUp);
        numRecordings++;
        isRecording = false;
        info.text = "export done";
    }

    public void PlayStopRecording()
    {
        // The flag is flipped before anything plays, so it tracks the button state rather than the
        // source itself.
        isplaying = !isplaying;
        if (isplaying)
        {
            if (waver.playback.value == 0)
            {
                playback.Play();
            }
            else
            {
                // Pitch is reset to 1 before seeking, so the clip plays at normal speed.
                playback.pitch = 1f; 
                Debug.Log(waver.playback.value / playback.clip.length);
               // The slider value is used as a fraction of the clip's samples. For example, 0.25
               // of a 44100-sample clip starts at sample 11025.
               playback.timeSamples = (int)(waver.playback.value * playback.clip.samples);
               playback.Play();
            }

            play.text = "Stop Clip";

        }
        else
        {
            playback.Stop();
            play.text = "Play Clip";

        }

    }

    public void DropdownChanged(int val)
    {
        Debug.Log("ok");


        // Option 0 is not a clip, so "Clip n" is myClips[n - 1].
        if (val > 0)
        {
            playback.clip = myClips[val - 1];
            waver.okStart(myClips[val - 1]);
        }
        else
        {
            // With val 0, myClips[0] is loaded, which is the same clip as option 1. Only this
            // branch sets firsttime.
            playback.clip = myClips[val];
            waver.okStart(myClips[val]);
            firsttime = true;
        }



    }
}

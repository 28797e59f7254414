using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChannelManager : MonoBehaviour
{
    public List<GameObject> clips = new List<GameObject>();
    public List<GameObject> clipinQuene = new List<GameObject>();
    public List<double> cliptimetoPlay = new List<double>();

    public Slider playheadSlider;
    public editmanager edit;
    public double editOffset;
    public double lastOffset;

     void Start()
    {
       
    }

    /// <summary>
    /// Orders clip objects by their Slider value, lowest first.
    /// </summary>
    static int SortByValue(GameObject p1, GameObject p2)
    {
        return p1.GetComponent<Slider>().value.CompareTo(p2.GetComponent<Slider>().value);
    }

    public void  sorter()
    {
        if (clips.Count > 0)
        {
            clips.Sort(SortByValue);
        }
       
    }

     void Update()
    {
        
    }

    public IEnumerator schedul()
    {


        yield return null;

    }

    public void scheduleClipAudio()
    {
        // Time.timeScale is held at 0 while scheduling and set back to 1 at the end, not to any
        // earlier value.
        Time.timeScale = 0;

        int editHeadval = (int)playheadSlider.value;

        foreach (GameObject clip in clips)
        {
            if (clip != null)
            {
                // Samples from the playhead to this clip's start.
                int samplesToStart = clip.GetComponent<ClipData>().startPos - editHeadval;


                // A clip ahead waits samplesToStart / frequency seconds: 22050 samples at 44100 Hz is
                // 0.5 s. A clip already started within twice its startOffset is sought forward by
                // that distance and started there; clips further back are left alone.
                if (samplesToStart > 0)
                {
                    double actualorderPlaytime = (double)samplesToStart / (double)edit.GetComponent<AudioSource>().clip.frequency;

                    clipinQuene.Add(clip);
                    cliptimetoPlay.Add(actualorderPlaytime);

                }
                else if (samplesToStart <= 0 && samplesToStart > -(clip.GetComponent<ClipData>().startOffset * 2))
                {
                    clip.GetComponent<AudioSource>().timeSamples = Mathf.Abs(samplesToStart);
                    clip.GetComponent<AudioSource>().Play();
                }

            }

        }

        // One dspTime reading is the base for every clip, so their start times stay in step.
        editOffset = AudioSettings.dspTime;
        int counter = 0;

        foreach (GameObject clip in clipinQuene)
        {
            // counter pairs clipinQuene with cliptimetoPlay, which were filled in the same order.
            clip.GetComponent<AudioSource>().PlayScheduled(cliptimetoPlay[counter] + editOffset);
            counter++;

        }

        // The four tracks share the sequence's source: the first starts it, as a second Play would
        // start it again from 0.
        if (!edit.GetComponent<AudioSource>().isPlaying)
        {
            edit.GetComponent<AudioSource>().Play();
        }
        Time.timeScale = 1;
        // Both lists are emptied so the next call starts from nothing.
        clipinQuene.Clear();
        cliptimetoPlay.Clear();
    }

    public void stopClipAudio()
    {
        foreach (GameObject clip in clips)
        {
            if (clip != null)
            {
                clip.GetComponent<AudioSource>().Stop();
            }

        }

    }
}

/*
 * Keeps the dropdown's options in step with projectClips, so each option after the first selects
 * projectClips[value - 1]. Start adds options for the clips already in the list, and
 * createNewDropper adds a clip to both lists so their indices stay aligned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MediaDropDownManager : MonoBehaviour
{
    public Dropdown droper;
    public WaveFormTest wavering;
    public List<AudioClip> projectClips;
    public AudioSource playback;
    public bool firsttime;

     void Start()
    {
        foreach (AudioClip clip in projectClips)
        {
            droper.options.Add(new Dropdown.OptionData()
            {
                text = clip.name,
            });
            Debug.Log(clip.samples);
        }
    }

    public void createNewDropper(AudioClip clip)
    {
        projectClips.Add(clip);
        droper.options.Add(new Dropdown.OptionData()
        {
            text = clip.name,
        });
    }

     void Update()
    {
        
    }

    public void DropdownChanged()
    {

        // Both branches load the selected clip into playback and the waveform. The second branch
        // also sets firsttime, and value 0 loads nothing.
        if (droper.value > 0 && firsttime == true)
        {
           
            playback.clip = projectClips[droper.value -1];
            wavering.okStart(projectClips[droper.value - 1]);

        }
        else if (droper.value > 0)
        {
            playback.clip = projectClips[droper.value - 1];
            wavering.okStart(projectClips[droper.value - 1]);
            firsttime = true;
        }


    }
    
}

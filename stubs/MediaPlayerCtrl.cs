// Stand-in for the MediaPlayerCtrl video player plug-in: keeps the file name and whether it plays,
// and says what it would play (the picture is the host's).
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    /// <summary>The address of the video to play.</summary>
    public string m_strFileName;
    public bool playing { get; private set; }

    /// <summary>Turning the component on starts the video it was given.</summary>
    void OnEnable()
    {
        if (!string.IsNullOrEmpty(m_strFileName))
        {
            Play();
        }
    }

    public void Play()
    {
        playing = true;
        Console.WriteLine("Video: playing " + m_strFileName);
    }

    public void Pause()
    {
        playing = false;
        Console.WriteLine("Video: paused " + m_strFileName);
    }
}

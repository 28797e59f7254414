/*
 * Pairs an audio clip with a sprite; the constructor sets only the clip.
 */
using UnityEngine;
[System.Serializable]
public class Sample
{
    public AudioClip clip;
    public Sprite sprite;

    public Sample(AudioClip _clip)
    {
        clip = _clip;
    }
}

using UnityEngine;
//Simple class for passing to lerp coroutine for volume fading purposes.
public class BM_Fade
{
	public AudioSource asrc;
	/// <summary>
	/// Volume to restore on the source once the fade coroutine finishes.
	/// </summary>
	public float returnVol;
	public BM_Fade (AudioSource audioSrc, float vol)
	{
		asrc = audioSrc;
		returnVol = vol;
	}
}

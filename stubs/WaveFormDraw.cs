// Stand-in for the RARE recorder plug-in's waveform view: draws a clip's samples into a texture and
// sets the crop and playback sliders to the clip's interleaved sample count.
using UnityEngine;
using UnityEngine.UI;

public class WaveFormDraw : MonoBehaviour
{
    const int Width = 512;
    const int Height = 128;

    public AudioClip clip;
    public Texture2D texture;
    /// <summary>Left and right crop thumbs and the playback bar, in interleaved samples.</summary>
    public Slider cropStart;
    public Slider cropEnd;
    public Slider playback;
    public Color waveColor = Color.white;

    /// <summary>Each column shows the loudest sample of its share of the clip, around the middle row.</summary>
    public void StartWaveFormGeneration(AudioClip audioClip)
    {
        clip = audioClip;
        int frames = clip.samples;
        int channels = clip.channels;
        float[] data = new float[frames * channels];
        clip.GetData(data, 0);

        texture = new Texture2D(Width, Height);
        for (int x = 0; x < Width; x++)
        {
            float peak = 0f;
            for (int i = (int)((long)x * frames / Width) * channels; i < (int)((long)(x + 1) * frames / Width) * channels; i++)
            {
                peak = Mathf.Max(peak, Mathf.Abs(data[i]));
            }
            int half = Mathf.RoundToInt(Mathf.Min(peak, 1f) * (Height / 2 - 1));
            for (int y = Height / 2 - half; y <= Height / 2 + half; y++)
            {
                texture.SetPixel(x, y, waveColor);
            }
        }
        texture.Apply();

        int total = frames * channels;
        cropEnd.maxValue = total;
        cropEnd.value = total;
        cropStart.maxValue = total;
        cropStart.value = 0;
        playback.maxValue = total;
    }
}

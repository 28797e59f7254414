using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The waveform view of the clip being prepared for the timeline. playback is the position in the
/// clip as a fraction from 0 to 1: play starts there, and a crop takes the clip from there to its
/// end.
/// </summary>
public class WaveFormTest : MonoBehaviour
{
    public Slider playback;
    public RawImage image;
    /// <summary>
    /// The waveform last drawn by GetWaveformTex.
    /// </summary>
    public Texture2D texture;

    /// <summary>
    /// Shows the clip's waveform and puts playback back at the start. A null clip clears the view.
    /// </summary>
    public void okStart(AudioClip clip)
    {
        playback.value = 0;
        if (clip == null)
        {
            texture = null;
            image.texture = null;
            return;
        }
        image.texture = GetWaveformTex(clip);
    }

    /// <summary>
    /// A new clip with the given clip's samples from the playback position to the end. Example: at
    /// 0.25, a 441000-sample clip gives a 330750-sample clip that starts at its sample 110250.
    /// </summary>
    public AudioClip RarePepeCrop(AudioClip clip)
    {
        int start = (int)(playback.value * clip.samples);
        int length = clip.samples - start;
        float[] data = new float[length * clip.channels];
        clip.GetData(data, start);
        AudioClip cropped = AudioClip.Create(clip.name, length, clip.channels, clip.frequency, false);
        cropped.SetData(data, 0);
        return cropped;
    }

    /// <summary>
    /// Draws the clip on a clear 1000 x 100 texture: each column is an equal share of the samples,
    /// filled white from the middle up and down by the loudest sample in it. Silence is a line
    /// across the middle. The texture is kept in texture.
    /// </summary>
    public Texture2D GetWaveformTex(AudioClip clip)
    {
        int width = 1000;
        int height = 100;
        int half = height / 2;
        float[] data = new float[clip.samples * clip.channels];
        clip.GetData(data, 0);
        int perColumn = Mathf.CeilToInt((float)data.Length / width);

        texture = new Texture2D(width, height);
        for (int x = 0; x < width; x++)
        {
            float peak = 0;
            for (int i = x * perColumn; i < (x + 1) * perColumn && i < data.Length; i++)
            {
                if (Mathf.Abs(data[i]) > peak)
                {
                    peak = Mathf.Abs(data[i]);
                }
            }
            int reach = (int)(Mathf.Min(peak, 1) * (half - 1));
            for (int y = 0; y < height; y++)
            {
                if (Mathf.Abs(y - half) <= reach)
                {
                    texture.SetPixel(x, y, Color.white);
                }
                else
                {
                    texture.SetPixel(x, y, new Color(0, 0, 0, 0));
                }
            }
        }
        texture.Apply();
        return texture;
    }
}

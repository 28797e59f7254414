/*
 * Writes a slider's value onto its handle text in one of three formats: a halved length or "off",
 * a fraction for the shift slider, or a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderText : MonoBehaviour
{
    public Text handleText;
    public Slider s;
    public bool shift;
    public bool length;

    public void UpdateText(float val)
    {
        if (length)
        {//if it is the length slider
            // Example: 10 shows "5.0", and anything above 24.3 shows "off".
            if (val > 24.3f)
            {
                handleText.text = "off";
            }
            else
            {
                val /= 2.0f;
                handleText.text = val.ToString("F1");
            }
        }
        else if (shift)
        {//if the shift slider has changed
            // Reads the slider itself rather than val. Values other than 0 to 5 leave the text
            // unchanged.
            if (s.value == 0)
            {
                handleText.text = "0";
            }
            else if (s.value == 1)
            {
                handleText.text = "1/4";
            }
            else if (s.value == 2)
            {
                handleText.text = "1/3";
            }
            else if (s.value == 3)
            {
                handleText.text = "1/2";
            }
            else if (s.value == 4)
            {
                handleText.text = "2/3";
            }
            else if (s.value == 5)
            {
                handleText.text = "3/4";
            }

        }
        else
        {//normal continuous
            // Rounds to a whole number, so 3.6 shows "4".
            handleText.text = val.ToString("F0");
        }
    }
}

/*
 * Sets a label to one of two strings, either from a toggle's bool or by flipping its own stored
 * state on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class TogTextFlip : MonoBehaviour
{
    public Text label;
    public string textOn;
    public string textOff;

    bool buttonClicked;

    public void ModeTog(bool x)
    {
        label.text = x ? textOn : textOff;
    }

    public void ButtonTextSwitch()
    {
        buttonClicked = !buttonClicked;
        label.text = buttonClicked ? textOn : textOff;
    }
}

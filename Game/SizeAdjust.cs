/*
 * Sets the range and starting value of the title bar sliders from the screen's width-to-height
 * ratio. On the narrowest screens it also moves the hidePos rects to x 22.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizeAdjust : MonoBehaviour
{
    public Slider[] titleBarSliders;
    public RectTransform[] hidePos;

    private void Awake()
    {
        // Example: a 16:9 screen gives about 1.78 and takes this branch. 16:10 gives 1.6 and takes
        // the next one, 3:2 takes the third, and 4:3 falls through to the last.
        if(Camera.main.aspect >= 1.7)
        {
            for (int i = 0; i < titleBarSliders.Length; i++)
            {
                // The maximum is set before the value so that a smaller earlier maximum cannot
                // clamp the value.
                titleBarSliders[i].maxValue = 1.3f;
                titleBarSliders[i].value = .95f;
                titleBarSliders[i].minValue = .6f;
            }
        }
        else if(Camera.main.aspect >= 1.6)
        {
            for (int i = 0; i < titleBarSliders.Length; i++)
            {
                titleBarSliders[i].maxValue = 1.2f;
                titleBarSliders[i].value = .9f;
                titleBarSliders[i].minValue = .6f;
            }
        }
        else if( Camera.main.aspect >= 1.5)
        {
            for (int i = 0; i < titleBarSliders.Length; i++)
            {
                titleBarSliders[i].maxValue = 1.13f;
                titleBarSliders[i].value = .845f;
                titleBarSliders[i].minValue = .56f;
            }
        }
        else
        {
            for (int i = 0; i < titleBarSliders.Length; i++)
            {
                titleBarSliders[i].maxValue = 1.0f;
                titleBarSliders[i].value = .75f;
                titleBarSliders[i].minValue = .5f;
            }

            for(int i = 0; i < hidePos.Length; i++)
            {
                hidePos[i].anchoredPosition = new Vector2(22f, hidePos[i].anchoredPosition.y);
            }


        }
    }
}

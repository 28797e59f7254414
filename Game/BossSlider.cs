/*
 * Copies one slider's value onto the first sixteen sliders sharing its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossSlider : MonoBehaviour
{
    public void OnValueChanged(float x)
    {
    
        for(int i=0;i<16;i++)
        {
            transform.parent.GetChild(i).GetComponent<Slider>().value = x;
        }
    }
    
}

/*
 * Steps through five onboarding screens, one per call. After the fifth it shows screen1 again,
 * hides itself and saves the "firstTime" flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnBoardingManager : MonoBehaviour
{
    public int screenNum = 0;
    public GameObject screen1;
    public GameObject screen2;
    public GameObject screen3;
    public GameObject screen4;
    public GameObject screen5;
    public Toggle tutorial0Tog;
    public GameObject settings;



    public void Onboardswitch()
    {
        
            // Example: from 0 the count becomes 1, so screen1 hides and screen2 shows. The fifth
            // call wraps back to the start.
            screenNum++;
        if(screenNum == 1) { screen1.SetActive(false); screen2.SetActive(true); }
        if(screenNum == 2) { screen2.SetActive(false); screen3.SetActive(true); }
        if (screenNum == 3) { screen3.SetActive(false); screen4.SetActive(true); }
        if (screenNum == 4) { screen4.SetActive(false); screen5.SetActive(true); }
        if (screenNum == 5) { screen5.SetActive(false); screen1.SetActive(true); this.gameObject.SetActive(false);
            PlayerPrefs.SetInt("firstTime", 1);
            // Reset so that a later showing starts again from screen1.
            screenNum = 0;

        }

        
    }
}

/*
 * Pages through three screens by raising the current one in the sibling order. It relabels the
 * next button and hides the back button on the first screen. Moving past the last screen hides the
 * whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Onboard : MonoBehaviour
{

    int index;
    public GameObject backBut;
    public GameObject nextBut;

    public Transform[] screens = new Transform[3];



    public void Next()
    {
        index += 1;
        if (index == 3){
            this.gameObject.SetActive(false);
        }
        else
        {
            // Sibling position 9 places this screen after earlier siblings, so it draws over them.
            screens[index].SetSiblingIndex(9);
            CheckButtons();
        }
    }


    public void Back()
    {
        index -= 1;
        if(index == -1)
        {
            index = 0;
        }

        screens[index].SetSiblingIndex(9);
        CheckButtons();
    }

    void CheckButtons()
    {
        // With three screens, index 2 shows "Done!". The back button keeps its last state there.
        if(index == (screens.Length - 1))
        {
            nextBut.transform.GetChild(0).GetComponent<Text>().text = "Done!";
        }
        else if(index == 0)
        {
            nextBut.transform.GetChild(0).GetComponent<Text>().text = "Okay";
            backBut.SetActive(false);
        }
        else
        {
            nextBut.transform.GetChild(0).GetComponent<Text>().text = "Next";
            backBut.SetActive(true);
        }
    }
}

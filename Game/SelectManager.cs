/*
 * Toggles a single highlighted entry among this object's children, starting from child 1. It shows
 * the okay button when a file is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SelectManager : MonoBehaviour
{
    public GameObject okayButton;
    public Dropdown action;
    public Color selected;
    public Color unselected;


    public void SetSelected(Transform t)
    {
        int index = t.GetSiblingIndex();

        // Clicking the entry that is already highlighted clears it and hides the okay button.
        if (transform.GetChild(index).GetComponent<Image>().color == selected)
        {
            transform.GetChild(index).GetComponent<Image>().color = unselected;
            okayButton.SetActive(false);
        }
        else
        {
            for (int i = 1; i < transform.childCount; i++)
            {
                if (i == index)
                {
                    transform.GetChild(i).GetComponent<Image>().color = selected;
                }
                else
                {
                    transform.GetChild(i).GetComponent<Image>().color = unselected;
                }
            }


            if (t.GetComponent<FileBrowser_Button>()._eType.Equals(FileBrowser_UI.ButtonType.File))
            {
                string extension = Path.GetExtension(t.GetComponent<FileBrowser_Button>()._sPath); 
                // The extension includes the dot and is matched case-sensitively. Text and project
                // files set the action dropdown to option 2.
                if (extension.Equals(".txt") || extension.Equals(".vbm"))
                {
                    action.value = 2;
                }
                // Non-file entries leave the okay button as it was.
                okayButton.SetActive(true);
            }
        }
        
    }


}

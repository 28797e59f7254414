/*
 * Shows or hides a linked object after a short delay, for use by a file browser button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectAppear : MonoBehaviour
{

    public GameObject someObject;
    public FileBrowser_Button thisButton;

    public void Appear()
    {
        thisButton._tButton.interactable = false;
        StartCoroutine(DelayAppear());
    }

    IEnumerator DelayAppear()
    {
        yield return new WaitForSeconds(0.35f);
        // This is checked after the 0.35 s wait, so the object appears only if this object's
        // button is of File type at that point.
        if (GetComponent<FileBrowser_Button>()._eType.Equals(FileBrowser_UI.ButtonType.File))
        {
            someObject.SetActive(true);
        }
    }

    public void Disappear()
    {
        StartCoroutine(DelayDisappear());
    }

    IEnumerator DelayDisappear()
    {
        // Hiding waits 0.25 s, which is shorter than the delay before showing.
        yield return new WaitForSeconds(0.25f);

        someObject.SetActive(false);
    }
}

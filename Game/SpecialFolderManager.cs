using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds separate button lists for PC and mobile; at start, the other platform's buttons are hidden.
/// </summary>
public class SpecialFolderManager : MonoBehaviour
{
    public List<GameObject> PcButtons = new List<GameObject>();
    public List<GameObject> MobileButtons = new List<GameObject>();

    

    // Start is called before the first frame update
    void Start()
    {
            // A phone hides the PC buttons, any other platform the mobile ones.
            foreach (GameObject g in Application.isMobilePlatform ? PcButtons : MobileButtons)
            {
                g.SetActive(false);
            }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

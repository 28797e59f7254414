using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds separate button lists for PC and mobile; at start, only the PC buttons are hidden.
/// </summary>
public class SpecialFolderManager : MonoBehaviour
{
    public List<GameObject> PcButtons = new List<GameObject>();
    public List<GameObject> MobileButtons = new List<GameObject>();

    

    // Start is called before the first frame update
    void Start()
    {
            // Runs on every platform; MobileButtons is never changed here.
            foreach (GameObject g in PcButtons)
            {
                g.SetActive(false);
            }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

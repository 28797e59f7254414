/*
 * Flips generateFlip on each call and shows GenerateWindow exactly when it is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GenerateBodge : MonoBehaviour 
{

    public GameObject GenerateWindow;
    public bool generateFlip;

    void Start()
    {
    }

    void Update ()
    {
	}


    public void generateFlipper()
    {
        // Until the first call, the window keeps whatever active state the scene gave it.
        generateFlip = !generateFlip;
        
        if (generateFlip == true)
        {
            GenerateWindow.SetActive(true);
        } else GenerateWindow.SetActive(false);
    }
}

/*
 * On the first run, with no "firstTime" key saved, this shows the first child and saves the key;
 * on later runs it hides that child.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OnBoardingListener : MonoBehaviour
{

    void Start()
    {

        if(PlayerPrefs.HasKey("firstTime") == true)
        {
            this.transform.GetChild(0).gameObject.SetActive(false);
            
        }
        else
        {
            PlayerPrefs.SetInt("firstTime", 1);
            this.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the first child again when requested.
    /// </summary>
    public void OnBoardReload(){
        this.transform.GetChild(0).gameObject.SetActive(true);
    }
}

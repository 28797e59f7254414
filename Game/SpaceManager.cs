using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every frame, each child's inner Canvas is given a sorting order from its distance to the camera.
/// </summary>
public class SpaceManager : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Organize();
    }

    

    public void Organize()
    {
            for (int i = 0; i < transform.childCount; i++)
            {

                float dist = Vector3.Distance(transform.GetChild(i).transform.position, Camera.main.transform.position);
                // Hundredths of a unit, so distances 2.2 and 2.7 get 220 and 270.
                transform.GetChild(i).GetChild(0).GetComponent<Canvas>().sortingOrder = (int)(dist * 100);
            }
        
    }
}

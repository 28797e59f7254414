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
                // The cast comes before the multiply, so distances 2.0 to 2.99 all get 200 and
                // ties can occur.
                transform.GetChild(i).GetChild(0).GetComponent<Canvas>().sortingOrder = (int)dist * 100;
            }
        
    }
}

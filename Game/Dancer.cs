/*
 * Lets the mouse drag this object at its own screen depth, keeping the grabbed point under the
 * cursor as it moves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Dancer : MonoBehaviour
{
    private Vector3 screenPoint;
    private Vector3 offset;
 
    public Animator anim;
    void OnMouseDown()
    {
        Debug.Log("down");
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // Storing this offset keeps the object from jumping its centre to the cursor when dragging
        // starts.
        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }
    void OnMouseDrag()
    {

        Debug.Log("drag");
        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
 
        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
        transform.position = curPosition;
    }
}

/*
 * Converts a pointer event's screen position into an x coordinate local to this object's
 * RectTransform, while the pointer-down handler and frame hooks stay empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClipHandlePos : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public void OnPointerDown(PointerEventData ped)
    {
    }

    private float LocalPointerX(PointerEventData ped)
    {
        Vector2 ret;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), ped.position, ped.pressEventCamera, out ret))
        {
            // Falls back to 0 when the screen point cannot be projected onto the rectangle's
            // plane.
            return 0f;
        }
        Debug.Log("LocalCursor:" + ret);
        return ret.x;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

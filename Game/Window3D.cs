using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Animates between the hide and show transforms. While moving is true, clicks are ignored until
/// the running coroutine finishes.
/// </summary>
public class Window3D : MonoBehaviour
{
    //globals
    public GlobalControls gc;
    public RectTransform rectTrans;
    public Transform trans;
    public bool active;
    Vector3 currentPosition;
    bool moving;

    //bounds
    public Transform hide;
    public Transform show;
    public float speedHideScale;//set speeds inside positions to the same value
    public float speedHidePosition; //since they are supposed to move together
    public float speedShowScale;
    public float speedShowPosition;


    //emergency time out for locks
    public float timeOut;  //timeout in : move

    //help panel
    public GameObject helpInfo;

    //3d gizmo text
    public string showText;
    public string hideText;
    public Text text2Edit;

    //scale specific
    public Slider scaleSli;

    public void Awake()
    {
        active = false;
        if (scaleSli != null)
        {
            // Example: a show scale of 1.0 gives a slider range of 0.78 to 1.22, starting at 1.0.
            float s = show.localScale.x; //get const from inspector
            scaleSli.minValue = s - 0.22f; //scale range +/- const
            scaleSli.maxValue = s + 0.22f;
            scaleSli.value = s; //set start window scale
        }
        trans = GetComponent<Transform>();


    }

    //window moves from work area to in front of camera
    public void TitleBarDown() //onClick
    {
        // Parenting to the camera keeps the window in front of the view while held. Camera child 0
        // supplies its rotation.
        transform.SetParent(Camera.main.transform);
        transform.rotation = Camera.main.transform.GetChild(0).transform.rotation; //same rotation as gantry
    }

    public void TitleBarUp() //onRelease
    {
        transform.SetParent(tools); //main work area
    }

    public Transform tools;  //main work area

    //coroutines
    void Start()
    {
        // Windows start hidden. HideIE clears moving when it ends.
        StartCoroutine("HideIE");

    }



    ///----------------------------------------------------------------
    //is this window in front
    public bool IsFront()
    {
        // The last sibling counts as front, so the window must have a parent.
        if (transform.GetSiblingIndex() == transform.parent.childCount - 1)
        {
            return true;
        }
        return false;
    }

    ///-------------------------------------------------------
    public void Scale(float val)
    {
        rectTrans.localScale = new Vector3(val, val, 1);
    }

    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData data = eventData as PointerEventData;
        if (data == null)
        {
            return;
        }


        currentPosition = trans.localPosition;

        //scale matches local space
        currentPosition.x += data.delta.x * .00045f;
        currentPosition.y += data.delta.y * .00045f;

        trans.localPosition = currentPosition;
    }

    //hide options, toggle toolbar
    public void DockButton()
    {
        if (!moving)
        {
            if (active)
            {
                moving = true;
                Hide();
            }
            else
            {
                moving = true;
                Show();
            }
        }
    }

    public void WorkAreaButton()
    {
        if (!moving)
        {
            moving = true;
            // Unlike Hide, this path leaves gc.activeWindow and sibling order unchanged.
            if (active)
            {
                active = false;
                StartCoroutine("HideIE");
            }
            else
            {
                Show();
            }
        }
    }


    public void Hide()
    {
        active = false;
        if (gc.importWindow != null) //not visualizer
        {
            // Focus passes to the window directly below this one if it is active, otherwise to
            // "none". After that, this window drops to index 0.
            if (transform.GetSiblingIndex() == 0 || !transform.parent.GetChild(transform.GetSiblingIndex() - 1).GetComponent<Window3D>().active)
            {
                gc.activeWindow = "none";
            }
            else
            {
                gc.activeWindow = transform.parent.GetChild(transform.GetSiblingIndex() - 1).name; //activate go below
            }
        }
        StartCoroutine("HideIE");
        transform.SetSiblingIndex(0); //move behind set
    }


    IEnumerator HideIE()
    {
        int i = 0;
        // Scale speed is 27 divided by the remaining distance. Example: a distance of 9 gives 3
        // units per second.
        speedHideScale = 27 / Vector3.Distance(trans.position, hide.position);
        // Stops a running show so the two animations don't pull against each other. Coroutines
        // started by name can only be stopped by name.
        StopCoroutine("ShowIE");
        // timeOut caps the fixed-step iterations, so moving is cleared even if the targets are
        // never reached exactly.
        while ((trans.localScale != hide.localScale || trans.position != hide.position) && i < timeOut) //set max iterations
        {//tweek scale for animation to fit button time
            trans.localScale = Vector3.MoveTowards(trans.localScale, hide.localScale, speedHideScale * Time.deltaTime);
            trans.position = Vector3.MoveTowards(trans.position, hide.position, speedHidePosition * Time.deltaTime);
            // Rotation runs at 50 times the position speed, in degrees per second.
            trans.rotation = Quaternion.RotateTowards(trans.rotation, hide.rotation, speedHidePosition * 50 * Time.deltaTime);
            i++;
            yield return new WaitForFixedUpdate();
        }
        moving = false; //save variable allow to be clicked again
    }

    ////-----------------------------------------------------------------
    //---------------clicking 3d buttons----------------------------
    public void Show()
    {
        active = true;
        StartCoroutine("ShowIE");
    }

    IEnumerator ShowIE()
    {
        int i = 0;

        StopCoroutine("HideIE");
        while ((trans.localScale != show.localScale || trans.position != show.position) && i < timeOut) //set max iterations
        {//tweek scale for animation to fit button time
            trans.localScale = Vector3.MoveTowards(trans.localScale, show.localScale, speedShowScale * Time.deltaTime);
            trans.position = Vector3.MoveTowards(trans.position, show.position, speedShowPosition * Time.deltaTime);
            trans.rotation = Quaternion.RotateTowards(trans.rotation, show.rotation, speedShowPosition * 50 * Time.deltaTime);
            i++;
            yield return new WaitForFixedUpdate();
        }

        moving = false;
    }
    ////-----------------------------------------------------------------
    

    //helpMenu
    public void HelpButton(bool turnOnHelp)
    {
        if (turnOnHelp)
        {
            helpInfo.SetActive(true);
        }
        else
        {
            helpInfo.SetActive(false);
        }

    }




}

/*
 * Controls a dockable, draggable UI window that animates between a hidden and a shown
 * RectTransform pose. The dock and work-area buttons call Show or Hide, which start the ShowIE or
 * HideIE coroutine. Each coroutine stops the other, moves scale and position toward its target and
 * clears moving when done, and moving blocks further button presses in the meantime. Sibling order
 * sets which window is in front, and the shared GlobalControls records the front window's name in
 * activeWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class WindowController : MonoBehaviour {

	public GlobalControls gc;
	public RectTransform rect;
	public bool active;
	private Vector3 currentPosition;
	private bool moving;
	public RectTransform hide;
	public RectTransform show;
	public float speedHideScale;
	public float speedHidePosition;
	public float speedShowScale;
	public float speedShowPosition;
    public float timeOut;
    public GameObject helpInfo;
    public string showText;
    public string hideText;
    public Text text2Edit;
    public Slider scaleSli;
    public Toggle tog;
    float screenDpiVal;

    public void Awake()
    {
     active=false;   
    }

    void Start(){
        StartCoroutine(FirstHide());
	}

    IEnumerator FirstHide()
    {
        // After a 0.6 second wait the window animates to its hidden pose; active is already false
        // from Awake.
        yield return new WaitForSeconds(.6f);
        StartCoroutine("HideIE");
    }

	public bool IsFront()
	{
		if(transform.GetSiblingIndex() == transform.parent.childCount - 1)
		{
			return true;
		}else{
			return false;
		}
	}

	public void Scale(float val)
	{
		rect.localScale = new Vector3 (val, val, 1);
		// Scaling the show target as well keeps a later ShowIE from undoing the new scale.
		show.localScale = new Vector3 (val, val, 1);
	}

	public void Move2Front()
	{
		transform.SetSiblingIndex (99);
		gc.activeWindow = this.gameObject.name;
	}

	public void OnDrag(BaseEventData eventData)
	{
		var pointerData = eventData as PointerEventData;
		if (pointerData == null)
			return;
		currentPosition = rect.position;
		// The window and its show target move by half the pointer delta, so a 10-unit drag moves
		// them 5, and a later show returns the window to the dragged spot.
		currentPosition.x += pointerData.delta.x * 0.5f;
		currentPosition.y += pointerData.delta.y * 0.5f;
		rect.position = currentPosition;
		show.position = currentPosition;
	}

	public void DockButton()
	{
		if(!moving)
        {
			if(active){
				// An open window that is not the recorded front window is only raised. An open
				// front window hides. A closed window comes to the front and opens.
				if(!gc.activeWindow.Equals(this.gameObject.name)){	
					Move2Front();
					return;
				}else{
					moving = true;
					Hide();
					return;
				}
			}else{
				moving = true;
				Move2Front();
				Show();
			}
		}
	}

	public void WorkAreaButton()
	{
		if (!moving) {
			moving = true;
			if(active){
				active = false;
				StartCoroutine ("HideIE");
			}else{
				Show ();
			}
		}
	}

	public void Hide()
	{
			active = false;
			// Needs a sibling just before this one that has a WindowController. If that window is
			// open it becomes the recorded front window, otherwise none is recorded, and this
			// window then moves to index 0.
			if(!transform.parent.GetChild(transform.GetSiblingIndex()-1).GetComponent<WindowController>().active){
				gc.activeWindow = "none";
			}else{
				gc.activeWindow = transform.parent.GetChild(transform.GetSiblingIndex()-1).gameObject.name;
			}
			StartCoroutine ("HideIE");
			transform.SetSiblingIndex (0);
	}

	private IEnumerator HideIE()
	{
		int count = 0;
		StopCoroutine ("ShowIE");
        if (text2Edit!=null) {
            text2Edit.text = hideText;
            if (tog!=null) {
                tog.isOn = true;
            }
        }

		// Stops at the hidden pose or after timeOut fixed updates, whichever comes first; with
		// timeOut 60, at most 60 steps run.
		while ((rect.localScale != hide.localScale || rect.position != hide.position) && count < timeOut)
		{
			rect.localScale = Vector3.MoveTowards (rect.localScale, hide.localScale, speedHideScale * Time.deltaTime);
			rect.position = Vector3.MoveTowards (rect.position, hide.position, speedHidePosition * Time.deltaTime);
			count++;
			yield return new WaitForFixedUpdate ();
		}
		moving = false;
	}

	public void Show()
	{
			active = true;
			StartCoroutine ("ShowIE");
	}

	IEnumerator ShowIE()
	{
		int count = 0;
		StopCoroutine ("HideIE");
        if (text2Edit!=null) {
            text2Edit.text = showText;
            if (tog!=null) {
                tog.isOn = false;
            }
        }

		while ((rect.localScale != show.localScale || rect.position != show.position) && count < timeOut)
		{
			rect.localScale = Vector3.MoveTowards (rect.localScale, show.localScale, speedShowScale* Time.deltaTime);
			rect.position = Vector3.MoveTowards (rect.position, show.position, speedShowPosition * Time.deltaTime);
			count++;
			yield return new WaitForFixedUpdate ();
		}
		moving = false;
	}

    public void HelpButton(bool turnOnHelp)
    {
        if (turnOnHelp)
        {
            helpInfo.transform.SetSiblingIndex(99);
        }else{
            helpInfo.transform.SetSiblingIndex(0);
        }

    }
		


}

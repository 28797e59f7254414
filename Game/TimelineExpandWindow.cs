/*
 * Slides a timeline panel open or shut as the toggles in a group change, and brings the chosen
 * page to the front. Each toggle handler raises its page. CheckExpansion then compares the group's
 * state with the expanded flag and starts ExpandCoroutine to open or close. Awake starts a close,
 * so the panel begins shut.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimelineExpandWindow : MonoBehaviour {


	public RectTransform timelineWindowRect;
	public Transform[] pages;
	public ToggleGroup togGroup;
	public RectTransform rt;
    private bool expanded;



	void Awake()
	{
		StartCoroutine (ExpandCoroutine (false));
	}

	IEnumerator ExpandCoroutine(bool open)
	{
		// Set as the animation starts, so a toggle turned off (or on again) before it ends starts
		// the way back.
		expanded = open;
		if (open) {
			// Opening widens sizeDelta by 20 per step, reaching 140 after seven fixed updates.
			// Meanwhile x moves from 30 to 60 in steps of 5 and reaches 60 on the sixth step.
			int sizeAdj = 0;
			int posAdj =  30;
			for (int i = 0; i < 7; i++) {
				sizeAdj += 20;
				rt.sizeDelta = new Vector2 (sizeAdj, 0);
				if (posAdj < 60) {
					posAdj += 5;
					rt.anchoredPosition = new Vector2 (posAdj, 0);
				}
				timelineWindowRect.offsetMin = new Vector2 (sizeAdj - 0, 0);
				yield return new WaitForFixedUpdate ();
			}
		} else {
			int sizeAdj = 140;
			int posAdj =  60;
			for (int i = 0; i < 7; i++) {
				sizeAdj -= 20;
				rt.sizeDelta = new Vector2 (sizeAdj, 0);
				if (posAdj > 30) {
					posAdj -= 5;
					rt.anchoredPosition = new Vector2 (posAdj, 0);
				}
				timelineWindowRect.offsetMin = new Vector2 (sizeAdj - 0, 0);
				yield return new WaitForFixedUpdate ();
			}
			// Sets again the resting x of 30, which the loop already reaches on its sixth step,
			// while the width ends at 0.
			rt.anchoredPosition = new Vector2 (30, 0);
		}
	}

	public void Sounds(bool isOn){
		if (isOn) {
			// Sibling index 9 puts this page after lower-indexed siblings, so it draws over the
			// other pages.
			pages[0].SetSiblingIndex (9);		
		}
		CheckExpansion ();
	}

	public void Tracks(bool isOn){
		if (isOn) {
			pages[1].SetSiblingIndex (9);
		}
		CheckExpansion ();
	}

	public void Snap(bool isOn){
		if (isOn) {
			pages[2].SetSiblingIndex (9);
		}
		CheckExpansion ();
	}

	public void Tools(bool isOn){
		if (isOn) {
			pages[3].SetSiblingIndex (9);
		}
		CheckExpansion ();
	}

	public void Clips(bool isOn){
		if (isOn) {
			pages[4].SetSiblingIndex (9);
		}
		CheckExpansion ();
	}

	public void CheckExpansion(){
		if (togGroup.AnyTogglesOn ()) {
			if (!expanded) {
				StartCoroutine (ExpandCoroutine (true));
			}
		} else {
			if (expanded) {
				StartCoroutine (ExpandCoroutine (false));
			}
		}
	}
}

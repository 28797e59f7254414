/*
 * Forwards pointer and value events from one Toggle cell to BeatMachine, tagged with its row i and
 * column j, and paints the cell's colour and its child icon.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BM_Tog : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
	public Toggle tog;
	public BeatMachine main;
	public int i;
	public int j;

	void Awake ()
	{
		tog = GetComponent<Toggle>();
		tog.onValueChanged.AddListener(TogFunc);
		// The column comes from the cell's place among its siblings; i is set from outside.
		j = transform.GetSiblingIndex();
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		main.TogPointerClick(i, j);
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		main.TogPointerDown();
	}

	public void TogFunc (bool togOn)
	{
		main.TogFunc(togOn, i, j);
	}

	public void Set (Color c, Sprite s)
	{
		GetComponent<Image>().color = c;
		transform.GetChild(0).GetComponent<Image>().sprite = s;
	}

	public void Reset ()
	{
		GetComponent<Image>().color = new Color32(132, 132, 132, 255);
		transform.GetChild(0).GetComponent<Image>().sprite = null;
	}
}

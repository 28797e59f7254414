/*
 * OnTimelineOpen sets a private opened flag once; later calls find it set and do nothing.
 */
using UnityEngine;

public class TimelineStartup : MonoBehaviour {

	public GameObject expandWindow;
	private bool opened;
	public void OnTimelineOpen(){
		if (!opened) {

			opened = true;
		}
	}

}

/*
 * OnLearnHow activates every GameObject in the videos list each time it is called.
 */
using UnityEngine;
using System.Collections.Generic;
using YoutubeLight;

public class videoStartUp : MonoBehaviour {
	public bool didload;
	public List<GameObject> videos;

	public void OnLearnHow(){
		foreach (GameObject temp in videos) {
			temp.SetActive(true);
		}
	}
}

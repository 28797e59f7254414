/*
 * turnOn activates every listed tutorial object once; after it sets firstTime, later calls do
 * nothing, and presetting firstTime to true disables it.
 */
using UnityEngine;
using System.Collections.Generic;

public class videoLoadOnStartup : MonoBehaviour {

	public List<GameObject> videoTutorials;
	public bool firstTime;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void turnOn(){
		if (!firstTime) {
			foreach (GameObject temp in videoTutorials) {
				temp.SetActive(true);
			}
			firstTime = true;
		}
	}
}

/*
 * Plays one clip at pitches a whole number of semitones apart, each on its own AudioSource, when
 * the input button named by that semitone offset is pressed.
 */
using UnityEngine;

[System.Serializable]
public class Sampler : MonoBehaviour {
	public AudioClip sample;
	public int numberOfNotes;
	GameObject[] pitches;
	string[] pitchInput;
	int shiftRange;
	
	public void Start() {
		pitches = new GameObject[numberOfNotes];
		pitchInput = new string[numberOfNotes];
		// Ratio of one equal-tempered semitone.
		var r = Mathf.Pow(2, 1f/12f);
		for (var i = 0; i < numberOfNotes; i++) {
			// 5 notes gives shiftRange 3 and offsets -2..2; 4 notes gives offsets -1..2.
			shiftRange = Mathf.CeilToInt(numberOfNotes * 0.5f - 0.1f);
			var posVar = i - shiftRange + 1;
			var posVarString = posVar.ToString();
			pitches[i] = new GameObject(posVarString, typeof(AudioSource));
			pitches[i].GetComponent<AudioSource>().playOnAwake = false;
			pitches[i].GetComponent<AudioSource>().clip = sample;
			pitches[i].GetComponent<AudioSource>().pitch = Mathf.Pow(r, posVar);
			pitchInput[i] = posVarString;
		}
	}
	
	public void Update() {
		foreach (string s in pitchInput) {
			if (Input.GetButtonDown(s)) {
				var parsed = int.Parse(s);
				// Inverts posVar: offset -2 with shiftRange 3 gives index 0.
				var index = parsed + shiftRange - 1;
				pitches[index].GetComponent<AudioSource>().PlayOneShot(pitches[index].GetComponent<AudioSource>().clip);
				Debug.Log(parsed);
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small random changes for BeatMachine.AugmentRow. Pitch moves by slider steps under each note's
/// own tuning and scale, positions move a step or two along the 16 steps, and volumes move a
/// little. How far each may move comes from the sample type's name: drums move less in pitch than
/// the melodic types.
/// </summary>
public class Augment : MonoBehaviour {
	public BeatMachine bm;

	/// <summary>
	/// Moves every note of the row by the same number of slider steps, so the row keeps its
	/// intervals. [0] holds the new pitch ratios and [1] the new slider values. Example: a Synth
	/// note in Major at slider 2 moved by +3 goes to slider 5, which is 9 semitones, ratio about 1.68
	/// under equal tuning.
	/// </summary>
	public List<float>[] PitchAndPitchSli(List<float> pitchRatios, List<int> tuning, List<int> scale, List<float> pitchSliderVals, string type) {
		int steps = Random.Range(1, PitchSteps(type) + 1);
		if(Random.Range(0, 2) == 0) {
			steps = -steps;
		}
		List<float> ratios = new List<float>();
		List<float> sliVals = new List<float>();
		for(int k = 0; k < pitchRatios.Count; k++) {
			float sli = pitchSliderVals[k];
			// As when BeatMachine loads a note: no tuning, no scale and a zero slider value means
			// only the ratio is stored, and the slider value is log base 1.05946 of it.
			if(tuning[k] == 0 && scale[k] == 0 && (int)sli == 0) {
				sli = Mathf.Log(pitchRatios[k]) / Mathf.Log(1.05946f);
			}
			float range = SliderRange(scale[k]);
			sli = Mathf.Clamp(sli + steps, -range, range);
			sliVals.Add(sli);
			ratios.Add(Ratio(tuning[k], scale[k], sli));
		}
		return new List<float>[] { ratios, sliVals };
	}

	/// <summary>
	/// Moves each note on its own by up to PositionSteps, wrapping around the 16 steps.
	/// </summary>
	public List<int> Position(List<int> positions, string type) {
		int most = PositionSteps(type);
		List<int> moved = new List<int>();
		foreach(int pos in positions) {
			moved.Add((pos + Random.Range(-most, most + 1) + 16) % 16);
		}
		return moved;
	}

	/// <summary>
	/// Changes each note's volume by up to VolumeChange, kept within 0 to 1.
	/// </summary>
	public List<float> Volume(List<float> vols, string type) {
		float most = VolumeChange(type);
		List<float> changed = new List<float>();
		foreach(float v in vols) {
			changed.Add(Mathf.Clamp01(v + Random.Range(-most, most)));
		}
		return changed;
	}

	/// <summary>
	/// The pitch ratio for a note, the same way BeatMachine.TuningDropdown sets it.
	/// </summary>
	float Ratio(int tuning, int scale, float sli) {
		if(bm.tuningDrop.options[tuning].text.Equals("Just Tuning")) {
			return bm.GetJustPitch(bm.CheckScalesPerNote(scale, sli));
		} else if(bm.tuningDrop.options[tuning].text.Equals("Precise Tuning")) {
			return Mathf.Pow(1.05946f, sli);
		}
		return Mathf.Pow(1.05946f, bm.CheckScalesPerNote(scale, sli));
	}

	/// <summary>
	/// The pitch slider's reach for a scale, as BeatMachine.ScaleDropdown sets it.
	/// </summary>
	float SliderRange(int scale) {
		string name = bm.scaleDrop.options[scale].text;
		if(name.Equals("None (scale)")) {
			return 24;
		} else if(name.Equals("Pentatonic Major") || name.Equals("Pentatonic Minor")) {
			return 10;
		} else if(name.Equals("Minor Blues") || name.Equals("Whole Tone")) {
			return 12;
		}
		return 14;
	}

	int PitchSteps(string type) {
		if(type.Equals("Synth") || type.Equals("Tone") || type.Equals("Vocal")) {
			return 4;
		} else if(type.Equals("Kick") || type.Equals("Snare") || type.Equals("Hat") || type.Equals("Clap") || type.Equals("Cymbal")) {
			return 1;
		}
		return 2;
	}

	int PositionSteps(string type) {
		if(type.Equals("Kick") || type.Equals("Snare") || type.Equals("Clap")) {
			return 1;
		}
		return 2;
	}

	float VolumeChange(string type) {
		if(type.Equals("Kick") || type.Equals("Snare") || type.Equals("Clap")) {
			return 0.1f;
		}
		return 0.2f;
	}
}

/*
 * Connects an effects panel of sliders and dropdowns to exposed parameters on the AudioMixer of
 * each FxChannel's group. The field i picks the channel that every setter writes to.
 * ChangeFxChannel copies that channel's mixer values into the controls, and clears fxOn while it
 * does so that setters write nothing to the mixer during the copy. Each parameter also has a PU_
 * method, which pushes a before/after pair onto gc's undo stack, and a matching UR_ callback,
 * which puts a value back on the control and the channel's stored before-value. Projects are saved
 * as one comma-separated line per channel read from the mixers and reloaded by driving the
 * controls, while Effects2String and String2Effects keep a separate snapshot of the controls for
 * undoing reset and random changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// As a MonoBehaviour it can run the delayed undo coroutines below, which StartCoroutine can only
/// start while this component's GameObject is active.
/// </summary>
public class Effects : MonoBehaviour {

	public BeatMachine bm;
	public GlobalControls gc;
	/// <summary>
	/// A null auto means there are no autotune controls: reset and random then skip every autotune
	/// step, and RandomEffect never picks case 8.
	/// </summary>
	public template auto;

	/// <summary>
	/// SetPage indexes this array directly, so any page number passed in must be below its length.
	/// </summary>
	public GameObject[] pages;
	/// <summary>
	/// While false, every setter skips its SetFloat call. ChangeFxChannel clears it while it loads
	/// the sliders, so that loading the controls does not write back into the mixer it is reading
	/// from.
	/// </summary>
	private bool fxOn = true;
	/// <summary>
	/// Index of the selected channel. Every setter, PU_ and UR_ method uses channels[i], and
	/// ResetAllEffects borrows it as its loop counter before restoring it.
	/// </summary>
	private int i;
	public AudioMixerGroup[] audioMixers;
	/// <summary>
	/// Each entry's channel.audioMixer receives the SetFloat and GetFloat calls, reverbNum keeps
	/// the chosen preset, and the before fields hold the last value pushed to undo for that
	/// channel.
	/// </summary>
	public FxChannel[] channels;

	public Dropdown effects;

	public int numRows;
	public Slider distSlider;
	public Slider volumeSlider;
	public Slider pitchSlider;

	public Slider lowCutoffSlider;
	public Slider lowResSlider;
	public Slider highCutoffSlider;
	public Slider highResSlider;

	public Slider flangeWetSlider;
	public Slider flangeDrySlider;
	public Slider flangeRateSlider;
	public Slider flangeDepthSlider;

	public Slider echoWetSlider;
	public Slider echoDrySlider;
	public Slider echoDelaySlider;
	public Slider echoDecaySlider;

	public Slider chorusWetSlider;
	public Slider chorusDrySlider;
	public Slider chorusDelaySlider;
	public Slider chorusDepthSlider;
	public Slider chorusFbackSlider;
	public Slider chorusRateSlider;

	public Slider autoWetSlider;
	public Slider autoFFTSlider;
	public Slider autoOverlapSlider;

	public Dropdown reverbDropDown;

	public Dropdown effectsChoice;
	public Dropdown channelChoice;
	public Dropdown autoScale;
	public Dropdown autoKey;

	/// <summary>
	/// Scratch values that SelectReverbPreset fills and then writes to the selected channel's
	/// mixer; all channels share them, so they only hold the last preset applied. The trailing
	/// columns give each value's range and default.
	/// </summary>
	private float dryLevel;       							//-10000 -> 0							0
	private float room;      								//-10000 -> 0							-10000
	private float roomHF;    								//-10000 -> 0							-10000
	private float roomLF;        							//-10000 -> 0							-10000
	private float decayTime;      							// 0.1 -> 20.0							1.0
	private float decayHFRatio;     						// 0.1 -> 2.0							0.5
	private float reflectionsLevel;       					//-10000 -> 1000						-10000
	private float reflectionsDelay;      					// 0.0 -> 0.3							0.02
	private float reverbLevel;        						//-10000 -> 2000						-10000
	private float reverbDelay;       						// 0.0 -> 0.1							0.04
	private float HFReference;         						//20.0 -> 20000.0						5000.0
	private float LFReference;           					//20.0 -> 1000.0						250.0
	private float diffusion;         						//0.0 -> 100.0							100.0
	private float density;										//0.0 -> 100.0							100.0

	/// <summary>
	/// Last values recorded for the page and channel dropdowns, used as the "before" side of the
	/// next undo entry for each.
	/// </summary>
	private int beforePage;
	private int beforeChannel;

	/// <summary>
	/// Semitone step patterns of one octave, each summing to 12; CalculatePitchList cycles through
	/// them from a start note.
	/// </summary>
	int[] minor = { 2, 1, 2, 2, 1, 2, 2 };
	int[] major = { 2, 2, 1, 2, 2, 2, 1 };

	/// <summary>
	/// Each element of arr is read as one channel line in the layout SaveProject writes after its
	/// "FX-" count line. Line j is applied to channel j in order, and the dropdown is put back to
	/// channel 0 at the end.
	/// </summary>
	public void OpenProject(string[] arr){
		for (int j = 0; j < arr.Length; j++) { //fx lines
			// Selecting j comes first because the sliders below can only reach channel j's mixer
			// once i points at it, which happens if the dropdown's change handler calls
			// ChangeFxChannel.
			channelChoice.value = j;
			string[] separators = { "," };
			string[] ef = arr[j].Split (separators, System.StringSplitOptions.None);

			// Field order matches SaveProject: 0 distortion, 1–4 lowpass and highpass, 5–8 flange
			// wet, dry, depth, rate, 9–12 echo, 13–18 chorus wet, dry, depth, delay, rate,
			// feedback, 19 reverb preset, 20–21 volume and pitch.
			distSlider.value = float.Parse (ef [0]);
			lowCutoffSlider.value = float.Parse (ef [1]);
			lowResSlider.value = float.Parse (ef [2]);
			highCutoffSlider.value = float.Parse (ef [3]);
			highResSlider.value = float.Parse (ef [4]);

			flangeWetSlider.value = float.Parse (ef [5]);
			flangeDrySlider.value = float.Parse (ef [6]);
			flangeDepthSlider.value = float.Parse (ef [7]);
			flangeRateSlider.value = float.Parse (ef [8]);

			echoWetSlider.value = float.Parse (ef [9]);
			echoDrySlider.value = float.Parse (ef [10]);
			echoDelaySlider.value = float.Parse (ef [11]);
			echoDecaySlider.value = float.Parse (ef [12]);

			chorusWetSlider.value = float.Parse (ef [13]);
			chorusDrySlider.value = float.Parse (ef [14]);
			chorusDepthSlider.value = float.Parse (ef [15]);
			chorusDelaySlider.value = float.Parse (ef [16]);
			chorusRateSlider.value = float.Parse (ef [17]);
			chorusFbackSlider.value = float.Parse (ef [18]);

			// The reverb field is an integer preset index, so it is parsed with int.Parse; a
			// decimal value here would throw.
			reverbDropDown.value = int.Parse (ef [19]);

			// A line of only 20 fields has no volume or pitch, and those sliders keep whatever
			// value they had; SaveProject always writes 22 fields.
			if (ef.Length > 20) {
				volumeSlider.value = float.Parse (ef [20]);
				pitchSlider.value = float.Parse (ef [21]);
			}
		}
		// Leaves channel 0 selected after loading, whatever channel was shown before.
		channelChoice.value = 0;
	}

	/// <summary>
	/// Returns a first line "FX-" plus the channel count, then one line per channel. Values are
	/// read from each channel's mixer rather than from the sliders, so channels that are not
	/// selected are saved too.
	/// </summary>
	public List<string> SaveProject(){
		List<string> data = new List<string>(); //fx lines
		// For example, with four channels the list holds "FX-4" followed by four value lines.
		data.Add("FX-"+channels.Length);
		for (int j = 0; j < channels.Length; j++) {

			string ef = string.Empty;

			float val;
			// GetFloat fills val from the exposed parameter; the same variable is reused for every
			// field, and each value is added straight after its read.
			channels [j].channel.audioMixer.GetFloat ("distortionLevel", out val);
			ef += val.ToString ("F2") + ",";

			channels [j].channel.audioMixer.GetFloat ("lowpassCutoffFreq", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("lowpassResonance", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("highpassCutoffFreq", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("highpassResonance", out val);
			ef += val.ToString ("F2") + ",";

			channels [j].channel.audioMixer.GetFloat ("flangeWetMix", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("flangeDryMix", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("flangeDepth", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("flangeRate", out val);
			// Rate, delay and pitch values are written with three decimals (F3) and the rest with
			// two, so small values in those fields keep more precision through a save and load.
			ef += val.ToString ("F3") + ",";

			channels [j].channel.audioMixer.GetFloat ("echoWetMix", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("echoDryMix", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("echoDelay", out val);
			ef += val.ToString ("F3") + ",";
			channels [j].channel.audioMixer.GetFloat ("echoDecay", out val);
			ef += val.ToString ("F2") + ",";

			// Only the first chorus wet parameter is saved, which is enough because ChorusWet
			// always writes the same level to both wet parameters.
			channels [j].channel.audioMixer.GetFloat ("chorusWetMix1", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("chorusDryMix", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("chorusDepth", out val);
			ef += val.ToString ("F2") + ",";
			channels [j].channel.audioMixer.GetFloat ("chorusDelay", out val);
			ef += val.ToString ("F3") + ",";
			channels [j].channel.audioMixer.GetFloat ("chorusRate", out val);
			ef += val.ToString ("F3") + ",";
			channels [j].channel.audioMixer.GetFloat ("chorusFeedback", out val);
			ef += val.ToString ("F2") + ",";
			// The reverb preset is stored as the channel's reverbNum index, not as a mixer value;
			// OpenProject reads it back as field 19.
			ef += channels[j].reverbNum + ",";

			channels [j].channel.audioMixer.GetFloat ("volume", out val);
			ef += val.ToString ("F2") + ",";

			channels [j].channel.audioMixer.GetFloat ("pitch", out val);
			// The last field has no trailing comma, so a line splits into exactly 22 fields.
			ef += val.ToString ("F3");

			data.Add (ef);
		}
		return data;
	}

	public void PU_ChangeFxChannelHelper(){
		// Starts the delayed undo recording so that gc.UndoPush runs half a second after the
		// dropdown changes.
		StartCoroutine (PU_ChangeFxChannel ());
	}
	private IEnumerator PU_ChangeFxChannel(){
		// The "after" value is read once the wait ends, so the entry records the channel as it
		// stands half a second after this was called.
		yield return new WaitForSeconds (0.5f);
		gc.UndoPush (UR_ChangeFxChannel, beforeChannel + string.Empty, channelChoice.value + string.Empty);
		beforeChannel = channelChoice.value;
	}
	/// <summary>
	/// Undo/redo callback: arg is a channel index as text. Setting the dropdown changes the shown
	/// channel, and beforeChannel is synced so the next push starts from it.
	/// </summary>
	public void UR_ChangeFxChannel(string arg){
		channelChoice.value = int.Parse (arg);
		beforeChannel = channelChoice.value;
	}

	/// <summary>
	/// Makes x the selected channel and copies its mixer values into the controls, so the panel
	/// shows channel x.
	/// </summary>
	public void ChangeFxChannel(int x){
		i = x;
		// Cleared before any slider is set, so that setters reached while loading skip their mixer
		// writes; it is set back to true at the end.
		fxOn = false;
		float val;
		channels [i].channel.audioMixer.GetFloat ("distortionLevel", out val);
		distSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("lowpassCutoffFreq", out val);
		lowCutoffSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("lowpassResonance", out val);
		lowResSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("highpassCutoffFreq", out val);
		highCutoffSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("highpassResonance", out val);
		highResSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("flangeWetMix", out val);
		flangeWetSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("flangeDryMix", out val);
		flangeDrySlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("flangeDepth", out val);
		flangeDepthSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("flangeRate", out val);
		flangeRateSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("echoWetMix", out val);
		echoWetSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("echoDryMix", out val);
		echoDrySlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("echoDelay", out val);
		echoDelaySlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("echoDecay", out val);
		echoDecaySlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("chorusWetMix1", out val);
		chorusWetSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("chorusDryMix", out val);
		chorusDrySlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("chorusDepth", out val);
		chorusDepthSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("chorusDelay", out val);
		chorusDelaySlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("chorusRate", out val);
		chorusRateSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("chorusFeedback", out val);
		chorusFbackSlider.value = val;

		channels [i].channel.audioMixer.GetFloat ("volume", out val);
		volumeSlider.value = val;
		channels [i].channel.audioMixer.GetFloat ("pitch", out val);
		pitchSlider.value = val;

		// The reverb dropdown comes from the stored reverbNum, since a preset index cannot be read
		// back from the mixer's reverb values.
		reverbDropDown.value = channels[i].reverbNum;
		fxOn = true;
	}

	public void SetPage(int selectNum){
		// Moving the page to sibling index 99 places it after its siblings when there are fewer
		// than 100, so it is drawn on top of the other pages.
		pages [selectNum].transform.SetSiblingIndex (99);
	}
	public void PU_SetPageHelper(){
		StartCoroutine (PU_SetPage ());
	}
	private IEnumerator PU_SetPage(){
		yield return new WaitForSeconds (0.5f);
		// Without a GlobalControls reference no undo entry is made and beforePage keeps its old
		// value.
		if (gc != null) {
			gc.UndoPush (UR_SetPage, beforePage + string.Empty, effectsChoice.value + string.Empty);
			beforePage = effectsChoice.value;
		}
	}
	/// <summary>
	/// Undo/redo callback for the page dropdown; arg is a page index as text.
	/// </summary>
	public void UR_SetPage(string arg){
		effectsChoice.value = int.Parse (arg);
		beforePage = effectsChoice.value;
	}

	/// <summary>
	/// Resets the selected channel to fixed defaults and records the whole change as one undo
	/// entry. Flange rate and depth, echo delay and decay, and chorus rate, depth, delay and
	/// feedback are not reset.
	/// </summary>
	public void ResetEffect(){
		// The snapshot is taken before any change, so String2Effects can restore this state when
		// the entry is undone.
		string before = Effects2String ();
		distSlider.value = 0;
		// Each setter is also called directly, so the mixer is written even if setting the slider
		// raises no change, for example when it already held that value.
		Distortion (0);
		lowCutoffSlider.value = 20000;
		LowpassCutoff (20000);
		lowResSlider.value = 1f;
		LowpassResonance (1f);
		highCutoffSlider.value = 10;
		HighpassCutoff (10);
		highResSlider.value = 1f;
		HighpassResonance (1f);
		flangeWetSlider.value = 0;
		FlangeWet (0);
		flangeDrySlider.value = 1;
		FlangeDry (1);
		echoWetSlider.value = 0;
		EchoWet (0);
		echoDrySlider.value = 1;
		EchoDry (1);
		chorusWetSlider.value = 0;
		ChorusWet (0);
		chorusDrySlider.value = 1;
		ChorusDry (1);
		reverbDropDown.value = 0;
		SelectReverbPreset (0);
		volumeSlider.value = 0;
		Volume (0);
		pitchSlider.value = 1f;
		Pitch (1f);

		// Autotune key and scale go to index 0, which makes AutotuneScale leave the pitch list
		// alone.
		if (auto != null) {
			autoKey.value = 0;
			autoScale.value = 0;
			autoWetSlider.value = 1f;
			autoFFTSlider.value = 4096;
			AutotuneFFT (4096);
		}

		// The "after" snapshot covers only what Effects2String reads, so the autotune values are
		// not part of this undo entry.
		if (gc != null) {
			string after = Effects2String();
			gc.UndoPush (String2Effects, before, after);
		}
	}
	/// <summary>
	/// Resets the shown controls, then writes the same defaults into every channel's mixer. No undo
	/// entry is made.
	/// </summary>
	public void ResetAllEffects(){ //reset all
		distSlider.value = 0;
		lowCutoffSlider.value = 20000;
		lowResSlider.value = 1f;
		highCutoffSlider.value = 10;
		highResSlider.value = 1f;
		flangeWetSlider.value = 0;
		flangeDrySlider.value = 1;
		echoWetSlider.value = 0;
		echoDrySlider.value = 1;
		chorusWetSlider.value = 0;
		chorusDrySlider.value = 1;
		reverbDropDown.value = 0;
		volumeSlider.value = 0;
		pitchSlider.value = 1f;

		if (auto != null) {
			autoKey.value = 0;
			autoScale.value = 0;
			autoWetSlider.value = 1f;
			autoFFTSlider.value = 4096;
		}

		// The setters all write channels[i], so the loop has to use the field i itself; the
		// selection is saved here and put back after the loop.
		int savedChannel = i;
		for (i = 0; i < channels.Length; i++) { 
			Distortion (0);
			LowpassCutoff (20000);
			LowpassResonance (1f);
			HighpassCutoff (10);
			HighpassResonance (1f);
			FlangeWet (0);
			FlangeDry (1);
			EchoWet (0);
			EchoDry (1);
			ChorusWet (0);
			ChorusDry (1);
			SelectReverbPreset (0);
			Volume (0);
			Pitch (1f);
			if (auto != null) {
				AutotuneFFT (4096);
			}
		}
		// Restores the selected channel so later setters and PU_ methods keep acting on it.
		i = savedChannel;

		// Sends the confirmation panel back to sibling index 0, behind its siblings, once the
		// reset is done.
		if (areYouSure != null) {
			areYouSure.transform.SetSiblingIndex (0	);
		}
	}
	public GameObject areYouSure;
	/// <summary>
	/// Shows the confirmation panel by moving it to the front (index 99) when open is true, or
	/// sends it to the back otherwise.
	/// </summary>
	public void VerifyResetAll(bool open){
		if (open) {
			areYouSure.transform.SetSiblingIndex (99);
		} else {
			areYouSure.transform.SetSiblingIndex (0);
		}
	}

	/// <summary>
	/// Snapshot of the controls, not the mixer, in its own order of 21 fields. Dist, lowpass cutoff
	/// and resonance come first, then flange wet, dry, rate, depth, then echo wet, dry, delay,
	/// decay, then chorus wet, dry, rate, depth, delay, then reverb, volume, pitch, and last
	/// highpass cutoff and resonance. Chorus feedback is not included.
	/// </summary>
	public string Effects2String(){
		return distSlider.value.ToString ("F2") + "," 
			+ lowCutoffSlider.value.ToString ("F2") + "," + lowResSlider.value.ToString ("F2") + "," 
			+ flangeWetSlider.value.ToString ("F2") + "," + flangeDrySlider.value.ToString ("F2") + "," 
			+ flangeRateSlider.value.ToString ("F3") + "," + flangeDepthSlider.value.ToString ("F2") + "," 
			+ echoWetSlider.value.ToString ("F2") + "," + echoDrySlider.value.ToString ("F2") + "," 
			+ echoDelaySlider.value.ToString ("F3") + "," + echoDecaySlider.value.ToString ("F2") + "," 
			+ chorusWetSlider.value.ToString ("F2") + "," + chorusDrySlider.value.ToString ("F2") + "," 
			+ chorusRateSlider.value.ToString ("F3") + "," + chorusDepthSlider.value.ToString ("F2") + "," + chorusDelaySlider.value.ToString ("F3") + "," 
			+ reverbDropDown.value.ToString ("F0") + "," + volumeSlider.value.ToString ("F2") + "," + pitchSlider.value.ToString ("F3") + ","
			+ highCutoffSlider.value.ToString ("F2") + "," + highResSlider.value.ToString ("F2");
	}

	/// <summary>
	/// Inverse of Effects2String, with fields read by the same positions; it only sets controls, so
	/// the mixer changes only through whatever listens to those controls.
	/// </summary>
	public void String2Effects(string arg){
		string[] separators = { "," };
		string[] ef = arg.Split (separators, System.StringSplitOptions.None);
		distSlider.value = float.Parse (ef [0]);
		lowCutoffSlider.value = float.Parse (ef [1]);
		lowResSlider.value = float.Parse (ef [2]);
		flangeWetSlider.value = float.Parse (ef [3]);
		flangeDrySlider.value = float.Parse (ef [4]);
		flangeRateSlider.value = float.Parse (ef [5]);
		flangeDepthSlider.value = float.Parse (ef [6]);
		echoWetSlider.value = float.Parse (ef [7]);
		echoDrySlider.value = float.Parse (ef [8]);
		echoDelaySlider.value = float.Parse (ef [9]);
		echoDecaySlider.value = float.Parse (ef [10]);
		chorusWetSlider.value = float.Parse (ef [11]);
		chorusDrySlider.value = float.Parse (ef [12]);
		chorusRateSlider.value = float.Parse (ef [13]);
		chorusDepthSlider.value = float.Parse (ef [14]);
		chorusDelaySlider.value = float.Parse (ef [15]);
		// Field 16 is the dropdown value written with F0 and carries no decimals, so int.Parse
		// reads it.
		reverbDropDown.value = int.Parse (ef [16]);
		// Volume and pitch (and the highpass after them) are applied only when the snapshot holds more than seventeen fields.
		if (ef.Length > 17) {
			volumeSlider.value = float.Parse (ef [17]);
			pitchSlider.value = float.Parse (ef [18]);
			highCutoffSlider.value = float.Parse (ef [19]);
			highResSlider.value = float.Parse (ef [20]);
		}
	}

	/// <summary>
	/// Applies one to four random changes to the controls and records them as one undo entry built
	/// from Effects2String snapshots.
	/// </summary>
	public void RandomEffect(){
		string before = Effects2String ();
		// The integer Random.Range excludes its upper bound, so times is 1 to 4; the same group
		// can be picked more than once.
		int times = Random.Range (1, 5); //this builds up a random amount of effects
		for (int y = 0; y < times; y++) {			
			int e = 0;
			if (auto != null) {
				// With autotune present, a stored "fx" key allows all nine groups (0–8). Without
				// it, y is set to times so the loop ends after this pass, and only the autotune
				// group (8) changes.
				if (PlayerPrefs.HasKey ("fx")) {
					e = Random.Range (0, 9);
				} else {
					y = times;
					e = 8;
				}
			} else {
				// Without autotune only groups 0–7 can be picked.
				e = Random.Range (0, 8);
			}
			if (e == 0) {
				// Unlike the other groups, distortion is limited to 0–0.5 instead of the slider's
				// full range.
				distSlider.value = Random.Range (0, 0.5f);
			} else if (e == 1) {
				lowCutoffSlider.value = Random.Range (lowCutoffSlider.minValue, lowCutoffSlider.maxValue);
				lowResSlider.value = Random.Range (lowResSlider.minValue, lowResSlider.maxValue);
			} else if (e == 2) {
				highCutoffSlider.value = Random.Range (highCutoffSlider.minValue, highCutoffSlider.maxValue);
				highResSlider.value = Random.Range (highResSlider.minValue, highResSlider.maxValue);
			} else if (e == 3) {
				flangeWetSlider.value = Random.Range (flangeWetSlider.minValue, flangeWetSlider.maxValue);
				flangeDrySlider.value = Random.Range (flangeDrySlider.minValue, flangeDrySlider.maxValue);
				flangeRateSlider.value = Random.Range (flangeRateSlider.minValue, flangeRateSlider.maxValue);
				flangeDepthSlider.value = Random.Range (flangeDepthSlider.minValue, flangeDepthSlider.maxValue);
			} else if (e == 4) {
				echoWetSlider.value = Random.Range (echoWetSlider.minValue, echoWetSlider.maxValue);
				echoDrySlider.value = Random.Range (echoDrySlider.minValue, echoDrySlider.maxValue);
				echoDelaySlider.value = Random.Range (echoDelaySlider.minValue, echoDelaySlider.maxValue);
				echoDecaySlider.value = Random.Range (echoDecaySlider.minValue, echoDecaySlider.maxValue);
			} else if (e == 5) {
				chorusWetSlider.value = Random.Range (chorusWetSlider.minValue, chorusWetSlider.maxValue);
				chorusDrySlider.value = Random.Range (chorusDrySlider.minValue, chorusDrySlider.maxValue);
				chorusRateSlider.value = Random.Range (chorusRateSlider.minValue, chorusRateSlider.maxValue);
				chorusDelaySlider.value = Random.Range (chorusDelaySlider.minValue, chorusDelaySlider.maxValue);
				chorusDepthSlider.value = Random.Range (chorusDepthSlider.minValue, chorusDepthSlider.maxValue);
			} else if (e == 6) {
				// Case 6 picks a random reverb preset through the dropdown.
				ReverbNavigate (2);
			} else if (e == 7) {
				pitchSlider.value = Random.Range (pitchSlider.minValue, pitchSlider.maxValue);
			} else if (e == 8) {
				// Dropdown indices are drawn from 0 up to the option count, excluding the count,
				// so every option, index 0 included, can come up.
				autoKey.value = Random.Range (0, autoKey.options.Count);
				autoScale.value = Random.Range (0, autoScale.options.Count);
				autoWetSlider.value = Random.Range (autoWetSlider.minValue, autoWetSlider.maxValue);
				autoFFTSlider.value = Random.Range (autoFFTSlider.minValue, autoFFTSlider.maxValue);
			}
		}
		// The autotune controls and chorus feedback are not in the snapshot, so undoing this entry
		// leaves their random values in place.
		if (gc != null) {
			string after = Effects2String();
			gc.UndoPush (String2Effects, before, after);
		}
	}

	public void AutotuneWet(float level){
	}
	/// <summary>
	/// Writes the FFT value only to the selected channel's mixer, and only while fxOn is set.
	/// </summary>
	public void AutotuneFFT(float level){
		if (fxOn) {
			channels[i].channel.audioMixer.SetFloat ("autoFFT", level);
		}
	}
	/// <summary>
	/// Rebuilds auto.globalList when both a key and a scale are chosen; index 0 in either dropdown
	/// leaves the list as it was.
	/// </summary>
	public void AutotuneScale(){
		if (autoKey.value != 0 && autoScale.value != 0) {
			if (autoScale.value == 1) { //major
				// Key index 1 maps to start note 0, so the key dropdown's option order sets the
				// root: index k starts the list at note k−1.
				auto.globalList = CalculatePitchList(autoKey.value - 1, major);
			} else if (autoScale.value == 2) { //minor
				auto.globalList = CalculatePitchList(autoKey.value - 1, minor);
			}
		}
	}
	public void AutotuneOverlap(float level){ 
		if (fxOn) {
			channels[i].channel.audioMixer.SetFloat ("autoOverlap", level);
		}
	}

	/// <summary>
	/// Walks up from startNote, adding each scale step in turn and repeating the pattern, and
	/// returns every note below 128. For example, startNote 0 with major gives 0, 2, 4, 5, 7, 9,
	/// 11, 12, 14, ... up to 127, 75 notes in all.
	/// </summary>
	public List<int> CalculatePitchList(int startNote, int[] scale){
		List<int> notes = new List<int>();
		int x = startNote;
		int y = 0;
		// The limit is checked before each add, so the list never holds a note of 128 or more; a
		// startNote of 128 or higher returns an empty list.
		while (x < 128) {
			notes.Add(x);
			x += scale[y];
			y++;
			// Wraps the step index back to the start of the pattern after the seventh step, so the
			// steps repeat every octave.
			if (y >= scale.Length) {
				y = 0;
			}
		}
		return notes;
	}
	/// <summary>
	/// Live setter; like the other setters below, it writes one exposed parameter on the selected
	/// channel's mixer and does nothing while fxOn is false.
	/// </summary>
	public void LowpassCutoff(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("lowpassCutoffFreq", level);
		}
	}
	/// <summary>
	/// Records an undo step from the channel's last recorded value to the slider's current value,
	/// then makes the current value the new "before". Values travel as text made with
	/// float-to-string concatenation.
	/// </summary>
	public void PU_LowpassCutoff(){
		gc.UndoPush (UR_LowpassCutoff, channels [i].beforeLowpassCutoff + string.Empty, lowCutoffSlider.value + string.Empty);
		channels [i].beforeLowpassCutoff = lowCutoffSlider.value;
	}
	/// <summary>
	/// Undo/redo callback: sets the slider from text and syncs the before-value. It acts on
	/// whichever channel is selected when it runs.
	/// </summary>
	public void UR_LowpassCutoff(string arg){
		lowCutoffSlider.value = float.Parse (arg);
		channels [i].beforeLowpassCutoff = lowCutoffSlider.value;
	}

	public void LowpassResonance(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("lowpassResonance", level);
		}
	}
	public void PU_LowpassResonance(){
		gc.UndoPush (UR_LowpassResonance, channels [i].beforeLowRes + string.Empty, lowResSlider.value + string.Empty);
		channels [i].beforeLowRes = lowResSlider.value;
	}
	public void UR_LowpassResonance(string arg){
		lowResSlider.value = float.Parse (arg);
		channels [i].beforeLowRes = lowResSlider.value;
	}

	public void HighpassCutoff(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("highpassCutoffFreq", level);
		}
	}
	public void PU_HighpassCutoff(){
		gc.UndoPush (UR_HighpassCutoff, channels [i].beforeHighCutoff + string.Empty, highCutoffSlider.value + string.Empty);
		channels [i].beforeHighCutoff = highCutoffSlider.value;
	}
	public void UR_HighpassCutoff(string arg){
		highCutoffSlider.value = float.Parse (arg);
		channels [i].beforeHighCutoff = highCutoffSlider.value;
	}

	public void HighpassResonance(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("highpassResonance", level);
		}
	}
	public void PU_HighpassResonance(){
		gc.UndoPush (UR_HighpassResonance, channels [i].beforeHighRes + string.Empty, highResSlider.value + string.Empty);
		channels [i].beforeHighRes = highResSlider.value;
	}
	public void UR_HighpassResonance(string arg){
		highResSlider.value = float.Parse (arg);
		channels [i].beforeHighRes = highResSlider.value;
	}

	/// <summary>
	/// The distortion level written here is the value saved as the first project field.
	/// </summary>
	public void Distortion(float level)
	{
		if (fxOn) { 
			channels [i].channel.audioMixer.SetFloat ("distortionLevel", level);
		}
	}
	public void PU_Distortion(){
		gc.UndoPush (UR_Distortion, channels [i].beforeDistortion + string.Empty, distSlider.value + string.Empty);
		channels [i].beforeDistortion = distSlider.value;
	}
	public void UR_Distortion(string arg){
		distSlider.value = float.Parse (arg);
		channels [i].beforeDistortion = distSlider.value;
	}

	/// <summary>
	/// Writes the exposed "volume" parameter; reset treats 0 as its neutral value.
	/// </summary>
	public void Volume(float level){
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("volume", level);
		}
	}
	public void PU_Volume(){
		gc.UndoPush (UR_Volume, channels [i].beforeVolume + string.Empty, volumeSlider.value + string.Empty);
		channels [i].beforeVolume = volumeSlider.value;
	}
	public void UR_Volume(string arg){
		volumeSlider.value = float.Parse (arg);
		channels [i].beforeVolume = volumeSlider.value;
	}

	/// <summary>
	/// Writes the exposed "pitch" parameter; reset treats 1 as its neutral value.
	/// </summary>
	public void Pitch(float level){
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("pitch", level);
		}
	}
	public void PU_Pitch(){
		gc.UndoPush (UR_Pitch, channels [i].beforePitch + string.Empty, pitchSlider.value + string.Empty);
		channels [i].beforePitch = pitchSlider.value;
	}
	public void UR_Pitch(string arg){
		pitchSlider.value = float.Parse (arg);
		channels [i].beforePitch = pitchSlider.value;
	}
	/// <summary>
	/// Puts the pitch slider back to 1 and records that change as an ordinary pitch undo step from
	/// the last recorded pitch.
	/// </summary>
	public void PitchReset(){
		pitchSlider.value = 1;
		PU_Pitch ();
	}

	/// <summary>
	/// Flange wet; reset sets this to 0 and flange dry to 1.
	/// </summary>
	public void FlangeWet(float level)
	{
		if (fxOn) {
			channels[i].channel.audioMixer.SetFloat ("flangeWetMix", level);
		}
	}
	public void PU_FlangeWet(){
		gc.UndoPush (UR_FlangeWet, channels [i].beforeFlangeWet + string.Empty, flangeWetSlider.value + string.Empty);
		channels [i].beforeFlangeWet = flangeWetSlider.value;
	}
	public void UR_FlangeWet(string arg){
		flangeWetSlider.value = float.Parse (arg);
		channels [i].beforeFlangeWet = flangeWetSlider.value;
	}

	public void FlangeDry(float level)
	{
		if (fxOn) {
			channels[i].channel.audioMixer.SetFloat ("flangeDryMix", level);
		}
	}
	public void PU_FlangeDry(){
		gc.UndoPush (UR_FlangeDry, channels [i].beforeFlangeDry + string.Empty, flangeDrySlider.value + string.Empty);
		channels [i].beforeFlangeDry = flangeDrySlider.value;
	}
	public void UR_FlangeDry(string arg){
		flangeDrySlider.value = float.Parse (arg);
		channels [i].beforeFlangeDry = flangeDrySlider.value;
	}

	public void FlangeDepth(float level)
	{
		if (fxOn) {
			channels[i].channel.audioMixer.SetFloat ("flangeDepth", level);
		}
	}
	public void PU_FlangeDepth(){
		gc.UndoPush (UR_FlangeDepth, channels [i].beforeFlangeDepth + string.Empty, flangeDepthSlider.value + string.Empty);
		channels [i].beforeFlangeDepth = flangeDepthSlider.value;
	}
	public void UR_FlangeDepth(string arg){
		flangeDepthSlider.value = float.Parse (arg);
		channels [i].beforeFlangeDepth = flangeDepthSlider.value;
	}

	public void FlangeRate(float level)
	{
		if (fxOn) {
			channels[i].channel.audioMixer.SetFloat ("flangeRate", level);
		}
	}
	public void PU_FlangeRate(){
		gc.UndoPush (UR_FlangeRate, channels [i].beforeFlangeRate + string.Empty, flangeRateSlider.value + string.Empty);
		channels [i].beforeFlangeRate = flangeRateSlider.value;
	}
	public void UR_FlangeRate(string arg){
		flangeRateSlider.value = float.Parse (arg);
		channels [i].beforeFlangeRate = flangeRateSlider.value;
	}

	/// <summary>
	/// Echo wet; reset sets this to 0 and echo dry to 1.
	/// </summary>
	public void EchoWet(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("echoWetMix", level);
		}
	}
	public void PU_EchoWet(){
		gc.UndoPush (UR_EchoWet, channels [i].beforeEchoWet + string.Empty, echoWetSlider.value + string.Empty);
		channels [i].beforeEchoWet = echoWetSlider.value;
	}
	public void UR_EchoWet(string arg){
		echoWetSlider.value = float.Parse (arg);
		channels [i].beforeEchoWet = echoWetSlider.value;
	}

	public void EchoDry(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("echoDryMix", level);
		}
	}
	public void PU_EchoDry(){
		gc.UndoPush (UR_EchoDry, channels [i].beforeEchoDry + string.Empty, echoDrySlider.value + string.Empty);
		channels [i].beforeEchoDry = echoDrySlider.value;
	}
	public void UR_EchoDry(string arg){
		echoDrySlider.value = float.Parse (arg);
		channels [i].beforeEchoDry = echoDrySlider.value;
	}

	public void EchoDelay(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("echoDelay", level);
		}
	}
	public void PU_EchoDelay(){
		gc.UndoPush (UR_EchoDelay, channels [i].beforeEchoDelay + string.Empty, echoDelaySlider.value + string.Empty);
		channels [i].beforeEchoDelay = echoDelaySlider.value;
	}
	public void UR_EchoDelay(string arg){
		echoDelaySlider.value = float.Parse (arg);
		channels [i].beforeEchoDelay = echoDelaySlider.value;
	}

	public void EchoDecay(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("echoDecay", level);
		}
	}
	public void PU_EchoDecay(){
		gc.UndoPush (UR_EchoDecay, channels [i].beforeEchoDecay + string.Empty, echoDecaySlider.value + string.Empty);
		channels [i].beforeEchoDecay = echoDecaySlider.value;
	}
	public void UR_EchoDecay(string arg){
		echoDecaySlider.value = float.Parse (arg);
		channels [i].beforeEchoDecay = echoDecaySlider.value;
	}

	public void ChorusWet(float level)
	{
		if (fxOn) {
			// The same level goes to both chorus wet parameters; SaveProject and ChangeFxChannel
			// read only the first.
			channels [i].channel.audioMixer.SetFloat ("chorusWetMix1", level);
			channels [i].channel.audioMixer.SetFloat ("chorusWetMix2", level);
		}
	}
	public void PU_ChorusWet(){
		gc.UndoPush (UR_ChorusWet, channels [i].beforeChorusWet + string.Empty, chorusWetSlider.value + string.Empty);
		channels [i].beforeChorusWet = chorusWetSlider.value;
	}
	public void UR_ChorusWet(string arg){
		chorusWetSlider.value = float.Parse (arg);
		channels [i].beforeChorusWet = chorusWetSlider.value;
	}

	public void ChorusDry(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("chorusDryMix", level);
		}
	}
	public void PU_ChorusDry(){
		gc.UndoPush (UR_ChorusDry, channels [i].beforeChorusDry + string.Empty, chorusDrySlider.value + string.Empty);
		channels [i].beforeChorusDry = chorusDrySlider.value;
	}
	public void UR_ChorusDry(string arg){
		chorusDrySlider.value = float.Parse (arg);
		channels [i].beforeChorusDry = chorusDrySlider.value;
	}

	public void ChorusDelay(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("chorusDelay", level);
		}
	}
	public void PU_ChorusDelay(){
		gc.UndoPush (UR_ChorusDelay, channels [i].beforeChorusDelay + string.Empty, chorusDelaySlider.value + string.Empty);
		channels [i].beforeChorusDelay = chorusDelaySlider.value;
	}
	public void UR_ChorusDelay(string arg){
		chorusDelaySlider.value = float.Parse (arg);
		channels [i].beforeChorusDelay = chorusDelaySlider.value;
	}

	public void ChorusRate(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("chorusRate", level);
		}
	}
	public void PU_ChorusRate(){
		gc.UndoPush (UR_ChorusRate, channels [i].beforeChorusRate + string.Empty, chorusRateSlider.value + string.Empty);
		channels [i].beforeChorusRate = chorusRateSlider.value;
	}
	public void UR_ChorusRate(string arg){
		chorusRateSlider.value = float.Parse (arg);
		channels [i].beforeChorusRate = chorusRateSlider.value;
	}

	public void ChorusDepth(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("chorusDepth", level);
		}
	}
	public void PU_ChorusDepth(){
		gc.UndoPush (UR_ChorusDepth, channels [i].beforeChorusDepth + string.Empty, chorusDepthSlider.value + string.Empty);
		channels [i].beforeChorusDepth = chorusDepthSlider.value;
	}
	public void UR_ChorusDepth(string arg){
		chorusDepthSlider.value = float.Parse (arg);
		channels [i].beforeChorusDepth = chorusDepthSlider.value;
	}

	/// <summary>
	/// Chorus feedback reaches the mixer and project files, but neither Effects2String nor either
	/// reset covers it.
	/// </summary>
	public void ChorusFeedback(float level)
	{
		if (fxOn) {
			channels [i].channel.audioMixer.SetFloat ("chorusFeedback", level);
		}
	}
	public void PU_ChorusFeedback(){
		gc.UndoPush (UR_ChorusFeedback, channels [i].beforeChorusFback + string.Empty, chorusFbackSlider.value + string.Empty);
		channels [i].beforeChorusFback = chorusFbackSlider.value;
	}
	public void UR_ChorusFeedback(string arg){
		chorusFbackSlider.value = float.Parse (arg);
		channels [i].beforeChorusFback = chorusFbackSlider.value;
	}

	/// <summary>
	/// x picks the move: 0 steps back, wrapping from 0 to 27; 1 steps forward, wrapping from 27 to
	/// 0; 2 picks at random. Any other value does nothing. Changing the dropdown only applies a
	/// preset through whatever listens to it.
	/// </summary>
	public void ReverbNavigate(int x){
		if (x == 0) { //prev
			if (reverbDropDown.value == 0) {
				reverbDropDown.value = 27;
			} else {
				reverbDropDown.value -= 1;
			}
		} else if (x == 1) { //next
			if (reverbDropDown.value == 27) {
				reverbDropDown.value = 0;
			} else {
				reverbDropDown.value += 1;
			}
		} else if (x == 2) { //random
			// The integer Random.Range gives 0–27, the same 28 positions the wraparound uses.
			reverbDropDown.value = Random.Range (0, 28);
		}
	}
	public void PU_SelectReverbPresetHelper(){
		// Starts the delayed undo recording for the reverb dropdown.
		StartCoroutine (PU_SelectReverbPreset ());
	}
	private IEnumerator PU_SelectReverbPreset(){
		yield return new WaitForSeconds (0.5f);
		// The "after" value is read after the half-second wait, and the entry is stored against
		// whichever channel is selected at that moment.
		gc.UndoPush (UR_SelectReverbPreset, channels [i].beforeReverbDropdown + string.Empty, reverbDropDown.value + string.Empty);
		channels [i].beforeReverbDropdown = reverbDropDown.value;
	}
	public void UR_SelectReverbPreset(string arg){
		// Undo/redo callback: arg is a preset index as text.
		reverbDropDown.value = int.Parse (arg);
		channels [i].beforeReverbDropdown = reverbDropDown.value;
	}

	/// <summary>
	/// Loads the numbered preset into the shared scratch fields and writes all fourteen to the
	/// selected channel's mixer. Indices 0–26 have values; any other index, such as 27, leaves the
	/// fields as the last preset set them and writes those again.
	/// </summary>
	public void SelectReverbPreset(int x)
	{
		if (fxOn) {
			// reverbNum is set only while fxOn is true, so a preset chosen while channels are
			// being switched is neither stored nor applied.
			channels [i].reverbNum = x;
			// Preset 0 is the value reset uses; its levels sit at −10000, the bottom of their
			// ranges.
			if (x == 0) {
				dryLevel = 0;
				room = -10000;
				roomHF = -10000;
				roomLF = -10000;
				decayTime = 1f;
				decayHFRatio = .5f;
				reflectionsLevel = -10000;
				reflectionsDelay = 0.02f;
				reverbLevel = -10000;
				reverbDelay = 0.01f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 0;
				density = 100;
			} else if (x == 1) { // GENERIC
				dryLevel = 0;
				room = -1000;
				roomHF = -100;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .83f;
				reflectionsLevel = -2602;
				reflectionsDelay = 0;
				reverbLevel = 200;
				reverbDelay = 0.011f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 0;
				density = 0;
			} else if (x == 2) { //PADDEDCELL
				dryLevel = 0;
				room = -1000;
				roomHF = -6000;
				roomLF = 0;
				decayTime = .17f;
				decayHFRatio = .1f;
				reflectionsLevel = -1204;
				reflectionsDelay = 0;
				reverbLevel = 207;
				reverbDelay = 0.002f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 3) { //ROOM
				dryLevel = 0;
				room = -1000;
				roomHF = -454;
				roomLF = 0;
				decayTime = .4f;
				decayHFRatio = .83f;
				reflectionsLevel = -1646;
				reflectionsDelay = 0;
				reverbLevel = 53;
				reverbDelay = .003f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 4) { //BATHROOM
				dryLevel = 0;
				room = -1000;
				roomHF = -1200;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .54f;
				reflectionsLevel = -370;
				reflectionsDelay = 0;
				reverbLevel = 1030;
				reverbDelay = .011f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 60;
			} else if (x == 5) { //LIVINGROOM
				dryLevel = 0;
				room = -1000;
				roomHF = -6000;
				roomLF = 0;
				decayTime = 0.50f;
				decayHFRatio = .1f;
				reflectionsLevel = -1376;
				reflectionsDelay = 0;
				reverbLevel = -1104;
				reverbDelay = .004f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 6) { //STONEROOM
				dryLevel = 0;
				room = -1000;
				roomHF = -300;
				roomLF = 0;
				decayTime = 2.31f;
				decayHFRatio = .64f;
				reflectionsLevel = -711;
				reflectionsDelay = 0;
				reverbLevel = 83;
				reverbDelay = .017f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 7) { //AUDITORIUM
				dryLevel = 0;
				room = -1000;
				roomHF = -476;
				roomLF = 0;
				decayTime = 4.32f;
				decayHFRatio = .59f;
				reflectionsLevel = -789;
				reflectionsDelay = 0;
				reverbLevel = -289;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 8) { //CONCERTHALL
				dryLevel = 0;
				room = -1000;
				roomHF = -500;
				roomLF = 0;
				decayTime = 3.92f;
				decayHFRatio = .7f;
				reflectionsLevel = -1230;
				reflectionsDelay = 0;
				reverbLevel = -2;
				reverbDelay = .029f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 9) { //CAVE
				dryLevel = 0;
				room = -1000;
				roomHF = 0;
				roomLF = 0;
				decayTime = 2.91f;
				decayHFRatio = 1.3f;
				reflectionsLevel = -602;
				reflectionsDelay = 0;
				reverbLevel = -302;
				reverbDelay = .022f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 10) { //ARENA
				dryLevel = 0;
				room = -1000;
				roomHF = -698;
				roomLF = 0;
				decayTime = 7.24f;
				decayHFRatio = .33f;
				reflectionsLevel = -1166;
				reflectionsDelay = 0;
				reverbLevel = 16;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 11) { //HANGAR
				dryLevel = 0;
				room = -1000;
				roomHF = -1000;
				roomLF = 0;
				decayTime = 10.05f;
				decayHFRatio = .23f;
				reflectionsLevel = -602;
				reflectionsDelay = 0;
				reverbLevel = 198;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 12) { //CARPETEDHALLWAY
				dryLevel = 0;
				room = -1000;
				roomHF = -4000;
				roomLF = 0;
				decayTime = 0.30f;
				decayHFRatio = .1f;
				reflectionsLevel = -1831;
				reflectionsDelay = 0;
				reverbLevel = -1630;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 13) { //HALLWAY
				dryLevel = 0;
				room = -1000;
				roomHF = -300;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .59f;
				reflectionsLevel = -1219;
				reflectionsDelay = 0;
				reverbLevel = 441;
				reverbDelay = .011f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 14) { //STONECORRIDOR
				dryLevel = 0;
				room = -1000;
				roomHF = -237;
				roomLF = 0;
				decayTime = 2.70f;
				decayHFRatio = .79f;
				reflectionsLevel = -1214;
				reflectionsDelay = 0;
				reverbLevel = 395;
				reverbDelay = .020f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 15) { //ALLEY
				dryLevel = 0;
				room = -1000;
				roomHF = -270;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .86f;
				reflectionsLevel = -1204;
				reflectionsDelay = 0;
				reverbLevel = -4;
				reverbDelay = .011f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 16) { //FOREST
				dryLevel = 0;
				room = -1000;
				roomHF = -3300;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .54f;
				reflectionsLevel = -2560;
				reflectionsDelay = 0;
				reverbLevel = -229;
				reverbDelay = .088f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 79;
				density = 100;
			} else if (x == 17) { //CITY
				dryLevel = 0;
				room = -1000;
				roomHF = -800;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .67f;
				reflectionsLevel = -2273;
				reflectionsDelay = 0;
				reverbLevel = -1691;
				reverbDelay = .011f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 50;
				density = 100;
			} else if (x == 18) { //MOUNTAINS
				dryLevel = 0;
				room = -1000;
				roomHF = -2500;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .21f;
				reflectionsLevel = -2780;
				reflectionsDelay = 0;
				reverbLevel = -1434;
				reverbDelay = .100f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 27;
				density = 100;
			} else if (x == 19) { //QUARRY
				dryLevel = 0;
				room = -1000;
				roomHF = -1000;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .83f;
				reflectionsLevel = -10000;
				reflectionsDelay = 0;
				reverbLevel = 500;
				reverbDelay = .025f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 20) { //PLAIN
				dryLevel = 0;
				room = -1000;
				roomHF = -2000;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .50f;
				reflectionsLevel = -2466;
				reflectionsDelay = 0;
				reverbLevel = -1926;
				reverbDelay = .100f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 21;
				density = 100;
			} else if (x == 21) { //PARKINGLOT
				dryLevel = 0;
				room = -1000;
				roomHF = 0;
				roomLF = 0;
				decayTime = 1.65f;
				decayHFRatio = 1.5f;
				reflectionsLevel = -1363;
				reflectionsDelay = 0;
				reverbLevel = -1153;
				reverbDelay = .012f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 22) { //SEWERPIPE
				dryLevel = 0;
				room = -1000;
				roomHF = -1000;
				roomLF = 0;
				decayTime = 2.81f;
				decayHFRatio = .14f;
				reflectionsLevel = 429;
				reflectionsDelay = 0;
				reverbLevel = 1023;
				reverbDelay = .021f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 80;
				density = 60;
			} else if (x == 23) { //UNDERWATER
				dryLevel = 0;
				room = -1000;
				roomHF = -4000;
				roomLF = 0;
				decayTime = 1.49f;
				decayHFRatio = .10f;
				reflectionsLevel = -449;
				reflectionsDelay = 0;
				reverbLevel = 1700;
				reverbDelay = .011f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 24) {
				dryLevel = 0;
				room = -1000;
				roomHF = 0;
				roomLF = 0;
				decayTime = 8.39f;
				decayHFRatio = 1.39f;
				reflectionsLevel = -115;
				reflectionsDelay = 0;
				reverbLevel = 985;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 25) {
				dryLevel = 0;
				room = -1000;
				roomHF = -400;
				roomLF = 0;
				decayTime = 17.23f;
				decayHFRatio = .56f;
				reflectionsLevel = -1713;
				reflectionsDelay = 0;
				reverbLevel = -613;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			} else if (x == 26) {
				dryLevel = 0;
				room = -1000;
				roomHF = -151;
				roomLF = 0;
				decayTime = 7.56f;
				decayHFRatio = .91f;
				reflectionsLevel = -626;
				reflectionsDelay = 0;
				reverbLevel = 774;
				reverbDelay = .030f;
				HFReference = 5000;
				LFReference = 250;
				diffusion = 100;
				density = 100;
			}
			// The fourteen writes happen after the chosen branch, so every preset sends the full
			// set and none is left over from an earlier preset.
			channels[i].channel.audioMixer.SetFloat("reverbDryLevel", dryLevel); 
			channels[i].channel.audioMixer.SetFloat("reverbRoom", room); 
			channels[i].channel.audioMixer.SetFloat("reverbRoomHF", roomHF); 
			channels[i].channel.audioMixer.SetFloat("reverbRoomLF", roomLF); 
			channels[i].channel.audioMixer.SetFloat("reverbDecayTime", decayTime); 
			channels[i].channel.audioMixer.SetFloat("reverbDecayHFRatio", decayHFRatio);
			channels[i].channel.audioMixer.SetFloat("reverbReflections", reflectionsLevel);
			channels[i].channel.audioMixer.SetFloat("reverbReflectDelay", reflectionsDelay);
			channels[i].channel.audioMixer.SetFloat("reverbReverb", reverbLevel);
			channels[i].channel.audioMixer.SetFloat("reverbDelay", reverbDelay);
			// The parameter names must match the exposed names in the mixer exactly as spelled
			// here, or these writes will not reach a parameter.
			channels[i].channel.audioMixer.SetFloat("reverbHFReferance", HFReference);
			channels[i].channel.audioMixer.SetFloat("reverbLFReferance", LFReference);
			channels[i].channel.audioMixer.SetFloat("reverbDiffusion", diffusion);
			channels[i].channel.audioMixer.SetFloat("reverbDensity", density);
		}
	}

}

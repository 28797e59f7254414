/*
 * Builds a grid of notes as components on this object, with one row per Effects row and 16 steps
 * per row, and sends each row's sources to the matching mixer group. Delete and Enable walk the
 * same grid, using shift's length as the row count.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Use this and pool multiple patterns instead of Play() on notes
/// </summary>
public class BM_Pattern : MonoBehaviour
{
	[HideInInspector]
	public BM_Note[,] noteArr;

	Effects fx;
	[HideInInspector]
	public float[] shift;

	void OnEnable ()
	{
		fx = GameObject.FindGameObjectWithTag("Effects").GetComponent<Effects>();
		noteArr = new BM_Note[fx.numRows,16];
		shift = new float[fx.numRows];
		for (int i = 0; i < shift.Length; i++) {
			for (int j = 0; j < 16; j++) {
				noteArr[i,j] = gameObject.AddComponent<BM_Note>();
				StartCoroutine(AssignMixers(i, j));
			}
		}
	}

	/// <summary>
	/// Waits half a second so that each note's Start has created its AudioSource before the mixer
	/// group is set.
	/// </summary>
	IEnumerator AssignMixers (int i, int j)
	{ yield return new WaitForSeconds(0.5f);
		noteArr[i,j].asrc.outputAudioMixerGroup = fx.audioMixers[i];
	}

	public void Delete ()
	{
		for (int i = 0; i < shift.Length; i++) {
			for (int j = 0; j < 16; j++) {
				Destroy(noteArr[i,j]);
			}
		}
		Destroy(this);
	}

	public void Enable (bool x)
	{
		for (int i = 0; i < shift.Length; i++) {
			for (int j = 0; j < 16; j++) {
				noteArr[i,j].asrc.enabled = x;
			}
		}
	}
}

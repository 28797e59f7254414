/*
 * Holds one step of a beat grid: its own AudioSource, made at Start, plus the sample, colour and
 * playback settings tied to it. Create fills every setting from a Sample and arguments, Delete
 * restores defaults, and the smaller setters change one group at a time. vol mirrors asrc.volume
 * so that copies and displays read the same level.
 */
using UnityEngine;

public class BM_Note : MonoBehaviour {

	[HideInInspector]
	public float nudge;
	[HideInInspector]
	public AudioSource asrc;
	[HideInInspector]
	public Sprite sprite;
	[HideInInspector]
	public bool active;
	[HideInInspector]
	public float roll = 1;
	[HideInInspector]
	public float rollSpeed = 1;
	[HideInInspector]
	public float length = 1;
	[HideInInspector]
	public float vol = 1;
	[HideInInspector]
	public Color color = new Color32(132, 132, 132, 255);
	[HideInInspector]
	public int tuning;
	[HideInInspector]
	public int scale;
	[HideInInspector]
	public float pitchSli;

	void Start ()
	{
		// Each note gets its own non-spatial source, so every method that touches asrc needs Start
		// to have run first.
		asrc = gameObject.AddComponent<AudioSource>();
		asrc.playOnAwake = false;
		asrc.spatialBlend = 0;
		asrc.spatialize = false;
	}

	public void Delete ()
	{
		active = false;
		asrc.clip = null;
		asrc.volume = 1f;
		asrc.panStereo = 0;
		asrc.pitch = 1;
		nudge = 0;
		color = new Color32(132, 132, 132, 255);
		sprite = null;
		roll = 1;
		rollSpeed = 1f;
		// Resets length to 25, the same as Create's default, rather than the field's starting
		// value of 1.
		length = 25f;
		vol = 1f;
		tuning = 0;
		scale = 0;
		pitchSli = 0f;
	}

	public void Create (Sample s, float v, float pa, float pi, float n, Color c, float r = 1f, float rs = 1f, float l = 25f, int tun = 0, int sca = 0, float ps = 0f)
	{
		active = true;
		asrc.clip = s.clip;
		sprite = s.sprite;
		asrc.volume = v;
		vol = v;
		asrc.panStereo = pa;
		asrc.pitch = pi;
		nudge = n;
		color = c;
		roll = r;
		rollSpeed = rs;
		length = l;
		tuning = tun;
		scale = sca;
		pitchSli = ps;
	}

	/// <summary>
	/// Changes only the pitch data; the source's actual pitch is set through Pitch or Create.
	/// </summary>
	public void PitchInfo (int _tuning, int _scale, float _pitchSli)
	{
		tuning = _tuning;
		scale = _scale;
		pitchSli = _pitchSli;
	}

	public void Level (float v, Color c)
	{
		asrc.volume = v;
		vol = v;
		color = c;
	}

	public void Volume (float v)
	{
		asrc.volume = v;
		vol = v;
	}

	/// <summary>
	/// Pitch is kept only on the AudioSource, so Assign reads it back from there.
	/// </summary>
	public void Pitch (float p, Color c)
	{
		asrc.pitch = p;
		color = c;
	}

	public void Sample (Sample s)
	{
		asrc.clip = s.clip;
		sprite = s.sprite;
	}

	/// <summary>
	/// Copies every setting from another note; volume comes from its vol field, while pan and pitch
	/// are read from its AudioSource because no field holds them.
	/// </summary>
	public void Assign (BM_Note newNote)
	{
		active = newNote.active;
		asrc.clip = newNote.asrc.clip;
		sprite = newNote.sprite;
		asrc.volume = newNote.vol;
		vol = newNote.vol;
		asrc.panStereo = newNote.asrc.panStereo;
		asrc.pitch = newNote.asrc.pitch;
		nudge = newNote.nudge;
		color = newNote.color;
		roll = newNote.roll;
		rollSpeed = newNote.rollSpeed;
		length = newNote.length;
		tuning = newNote.tuning;
		scale = newNote.scale;
		pitchSli = newNote.pitchSli;
	}
}

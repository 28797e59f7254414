using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Sample objects are stored here which can be toggled and are assigned to AudioSources in Effects class.
/// </summary>
public class SamPack
{
	public string name;
	/// <summary>
	/// Starts empty; ready marks when the list may be used.
	/// </summary>
	public List<Sample> samps = new List<Sample>();
	public bool ready;
}

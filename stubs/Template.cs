// Stand-in for the autotune effect's binding ("template"): holds the notes the autotune snaps to.
using System.Collections.Generic;
using UnityEngine;

public class template : MonoBehaviour
{
    /// <summary>MIDI note numbers the autotune may snap to (Effects.AutotuneScale fills it).</summary>
    public List<int> globalList = new List<int>();
}

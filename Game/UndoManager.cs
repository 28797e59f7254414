using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The timeline's undo history. globalUndo holds one code per step, newest last: 0 = a clip was
/// created or pasted (the clip is in clips), 1 = a clip was moved (where it was is in prevTrans),
/// 2 = a clip was deleted (the hidden clip is in del). Each step takes the last entry of its list.
/// </summary>
public class UndoManager : MonoBehaviour
{
    public List<int> globalUndo = new List<int>();
    public List<GameObject> clips = new List<GameObject>();
    public List<GameObject> del = new List<GameObject>();
    public List<PrevTrans> prevTrans = new List<PrevTrans>();
    /// <summary>
    /// Set while undo moves a clip back, so ClipData.putBack does not record the move as a step.
    /// </summary>
    public bool undoSwitch;

    /// <summary>
    /// A clip's slider value and track before a move. A channel of 0 means it was on no track.
    /// </summary>
    public class PrevTrans
    {
        public int value;
        public int channel;
        public GameObject clip;

        public PrevTrans(int value, int channel, GameObject clip)
        {
            this.value = value;
            this.channel = channel;
            this.clip = clip;
        }
    }

    /// <summary>
    /// Takes back the last step. A moved clip goes back to its old value and track, a deleted clip
    /// is shown again on its track, and a created or pasted clip is taken off its track and
    /// destroyed.
    /// </summary>
    public void Undo()
    {
        if (globalUndo.Count == 0)
        {
            return;
        }
        int code = globalUndo[globalUndo.Count - 1];
        globalUndo.RemoveAt(globalUndo.Count - 1);

        if (code == 0)
        {
            GameObject clip = clips[clips.Count - 1];
            clips.RemoveAt(clips.Count - 1);
            // A clip moved back to track 0 by an earlier undo is already destroyed.
            if (clip != null)
            {
                // Track 0 takes the clip off its track's list and destroys it.
                clip.GetComponent<ClipData>().putBackAtPos(0, 0);
            }
        }
        else if (code == 1)
        {
            PrevTrans prev = prevTrans[prevTrans.Count - 1];
            prevTrans.RemoveAt(prevTrans.Count - 1);
            if (prev.clip != null)
            {
                ClipData data = prev.clip.GetComponent<ClipData>();
                // putBackAtPos does not pass through putBack, so the switch is cleared here; left
                // set, it would skip recording the user's next drop.
                undoSwitch = true;
                // Put back lifted, as a refused drop is: it joins its track's list last, before the
                // sort, where the push off its neighbours would misplace it.
                data.isReleased = true;
                data.putBackAtPos(prev.value, prev.channel);
                undoSwitch = false;
                // The clip's last recorded place is where it now is, for the next move's entry.
                data.prevMoveValue = prev.value;
                data.prevMoveChannel = prev.channel;
            }
        }
        else if (code == 2)
        {
            GameObject clip = del[del.Count - 1];
            del.RemoveAt(del.Count - 1);
            clip.SetActive(true);
            // The delete left channelNum as it was, so it still names the clip's track.
            ChannelManager chan = GameObject.FindGameObjectWithTag("Channel" + clip.GetComponent<ClipData>().channelNum).GetComponent<ChannelManager>();
            chan.clips.Add(clip);
            chan.sorter();
        }
    }
}

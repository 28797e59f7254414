/*
 * Drives one audio clip on a four-track timeline built on a Unity Slider: the slider value marks
 * the centre of the clip's span and startOffset is half its length. sliderChange recomputes the
 * span, keeps the value inside its limits, marks the clip selected and slides it off an
 * overlapping neighbour in its track's clips list. A sliderChange call made while the mouse is
 * held opens a short window in which a vertical pull lifts the clip out through releaser. Update
 * then makes the clip follow the mouse, and on release putBack picks a track and a position or
 * reverts through putBackAtPos. Moves that stand are logged to the UndoManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Each instance holds its clip's span, its track number and the drag state that Update, the drag
/// handlers and the placement methods share. Example: with value 50000 and startOffset 10000 the
/// clip covers samples 40000 to 60000.
/// </summary>
public class ClipData : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Half the clip's length in slider units. frontSamples and endSamples sit this far either side
    /// of the value, and the two limits keep the whole span inside 0 to maxValue.
    /// </summary>
    public int startOffset;
    /// <summary>
    /// Start of the span, value minus startOffset. Start and sliderChange rewrite it, and nothing
    /// else in this class reads it.
    /// </summary>
    public int startPos;
    /// <summary>
    /// Which of channel1 to channel4 holds this clip, and every per-track branch is chosen by this
    /// number. A value outside 1 to 4 matches none of them, so releaser and putBackAtPos then take
    /// the clip out of no list.
    /// </summary>
    public int channelNum;
    public Slider clipslide;
    public editmanager editer;
    /// <summary>
    /// Set by holdDown and cleared by holdUp. While it is set, Update adds each frame's vertical
    /// mouse movement into totalPos through lastPositon and deltaPositon.
    /// </summary>
    public bool touching;
    public float currentPositon;
    public float deltaPositon;
    public float lastPositon;
    public float totalPos;
    /// <summary>
    /// Opens the window in which a vertical pull lifts the clip. sliderChange opens it and resets
    /// DragCount, and Update closes it once DragCount passes 20 or the button is released outside a
    /// lift.
    /// </summary>
    public bool mayDrag;
    public int DragCount;
    /// <summary>
    /// Mouse height when the lift window opened. Update compares the current height with it, and a
    /// difference above 60 pixels in either direction lifts the clip.
    /// </summary>
    public float startmouseYPos;
    public float curmouseYPos;
    public float deltamouseYPos;
    /// <summary>
    /// True from releaser until the clip is dropped. While it is true, the clip follows the mouse
    /// and sliderChange skips its neighbour checks.
    /// </summary>
    public bool isReleased;
    public GameObject channelManager1;
    public GameObject channel1;
    public GameObject channel2;
    public GameObject channel3;
    public GameObject channel4;
    /// <summary>
    /// Lowest and highest slider values that keep the span inside the slider range. Example: with
    /// maxValue 100000 and startOffset 10000 they are 10000 and 90000.
    /// </summary>
    public int clipfrontLimit;
    public int clipbackLimit;
    /// <summary>
    /// Slider value copied by releaser when the clip is lifted; nothing else in this class reads
    /// this field.
    /// </summary>
    public int value; 
    public GameObject undoManager;
    /// <summary>
    /// Ends of the span, set to the value plus and minus startOffset, and written only by
    /// sliderChange. putBack and the neighbour checks compare them with the ends of the adjacent
    /// clips in the track's list.
    /// </summary>
    public float endSamples;
    public float frontSamples;
    /// <summary>
    /// Where along the handle the drag began, as a fraction of the handle's width. putBack
    /// multiplies it by the clip's sample count and subtracts the result from the drop position.
    /// </summary>
    public float falseHandleRatio;
    /// <summary>
    /// When true, sliderChange skips all of its per-track neighbour adjustments.
    /// </summary>
    public bool didWall;
    /// <summary>
    /// Value and track at the moment of lifting. Every rejected drop passes them to putBackAtPos,
    /// and a track of 0 makes that call destroy the clip.
    /// </summary>
    public int prevValue;
    public int prevChannel;
    /// <summary>
    /// Value and track recorded as the undo target of the next move. They are set in Start,
    /// releaser, OnEndDrag and after an accepted drop, and a track of 0 marks a first placement in
    /// putBack's undo step.
    /// </summary>
    public int prevMoveValue;
    public int prevMoveChannel;
    /// <summary>
    /// Set to true by OnEndDrag and putBack; no code in this class sets it back or reads it.
    /// </summary>
    public bool dragging;
    public float offsetRatio;


    /// <summary>
    /// Converts the pointer's screen position into the handle rect's local space and returns its x.
    /// When the conversion fails it returns 0, which makes falseHandleRatio 0 and takes no grab
    /// offset off in putBack.
    /// </summary>
    float LocalPointerX(PointerEventData ped)
    {
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(clipslide.handleRect, ped.position, ped.pressEventCamera, out localPoint))
            return localPoint.x;

        return 0f;
    }

    /// <summary>
    /// Records the grab point once, at the start of a drag, so putBack can subtract it later.
    /// Example: a grab at local x 30 on a handle 120 wide gives a ratio of 0.25.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        float grabX = LocalPointerX(eventData);
        falseHandleRatio = grabX/clipslide.handleRect.rect.width;
    }
    /// <summary>
    /// Looks up the four tracks and the undo manager by tag before Start runs, so placeAtPos and
    /// putBackAtPos can reach the tracks on a clip created this frame. channelManager1, the slider
    /// and the edit manager are looked up in Start.
    /// </summary>
    public void Awake()
    {
        channel1 = GameObject.FindGameObjectWithTag("Channel1");
        channel2 = GameObject.FindGameObjectWithTag("Channel2");
        channel3 = GameObject.FindGameObjectWithTag("Channel3");
        channel4 = GameObject.FindGameObjectWithTag("Channel4");
        undoManager = GameObject.FindGameObjectWithTag("UndoManager");

    }
    /// <summary>
    /// Repeats the Awake lookups, then takes the slider, derives startPos and makes this clip the
    /// edit manager's selection, before setting the limits and running sliderChange.
    /// </summary>
    public void Start()
    {
        channelManager1 = GameObject.FindGameObjectWithTag("ChannelMGR");
        channel1 = GameObject.FindGameObjectWithTag("Channel1");
        channel2 = GameObject.FindGameObjectWithTag("Channel2");
        channel3 = GameObject.FindGameObjectWithTag("Channel3");
        channel4 = GameObject.FindGameObjectWithTag("Channel4");
        undoManager = GameObject.FindGameObjectWithTag("UndoManager");
        // The slider must be fetched first, because startPos, both limits and sliderChange read
        // it.
        clipslide = GetComponent<Slider>();
        startPos = (int)(clipslide.value - startOffset);
        editer = GameObject.FindGameObjectWithTag("edit").GetComponent<editmanager>();

        // Hands the selection over. The button under child 1, child 0 of the previous selection
        // becomes interactable again, and this clip's own button is disabled.
        if(editer.lastSelClip != null)
        {
            editer.lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<Button>().interactable = true;
        }

        editer.lastSelClip = gameObject;

        transform.GetChild(1).transform.GetChild(0).GetComponent<Button>().interactable = false;

        // The limits must be set before sliderChange runs. Left at 0, both would be 0, and
        // sliderChange would pull any positive value down to 0.
        clipfrontLimit = startOffset;
        clipbackLimit = (int)clipslide.maxValue - startOffset;
        sliderChange();
        // Where the clip starts from, for the undo of its first move. A clip still lifted from the
        // waveform has channel 0.
        prevMoveValue = (int)clipslide.value;
        prevMoveChannel = channelNum;

    }

    /// <summary>
    /// A drag that ends while the clip is still in its track counts as a move within that track.
    /// The old position is pushed as a PrevTrans with a 1 in globalUndo, and the current position
    /// becomes the next undo target. For a lifted clip, putBack records the move instead.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if(isReleased == false)
        {
            dragging = true;
            Debug.Log("clipslide.value");
            // Logs the position held before this drag, so an undo returns the clip there.
            undoManager.GetComponent<UndoManager>().prevTrans.Add(new UndoManager.PrevTrans(prevMoveValue, prevMoveChannel, gameObject));
            undoManager.GetComponent<UndoManager>().globalUndo.Add(1);
            Debug.Log("yesssir");
            // The spot reached by this drag becomes the undo target of the next move.
            prevMoveValue = (int)clipslide.value;
            prevMoveChannel = channelNum;  
        }
        
    }

    /// <summary>
    /// Runs the lift-and-drop cycle each frame. A lifted clip follows the mouse until the left
    /// button comes up, a pending lift is tested against the vertical pull, and a release outside a
    /// lift closes the window.
    /// </summary>
    void Update()
    {
        if(isReleased == true)
        {
            // Writes the mouse's screen position straight into the world position, at z 0, while
            // the clip is lifted.
            transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            // Releasing the left button drops the clip. putBack, or the putBackAtPos it falls back
            // on, clears isReleased, so this runs once per lift.
            if(Input.GetMouseButtonUp(0))
            {
                putBack();
            }


        }

        // Counts frames while the window is open and the button is held. A pull of more than 60
        // pixels from startmouseYPos lifts the clip. Example: a start of 400 and a current height
        // of 330 give a delta of 70 and lift it; 350 gives 50 and does not.
        if(mayDrag)
        {
            if(Input.GetMouseButton(0) && isReleased == false)
            {
            DragCount += 1;
            curmouseYPos = Input.mousePosition.y;
            deltamouseYPos = (startmouseYPos - curmouseYPos);
                if(Mathf.Abs(deltamouseYPos) > 60)
                {
                    releaser();
                    isReleased = true;
                }
            }
        }

        // Closes the window on the 21st counted frame. The pull must therefore happen within about
        // 21 held frames of the last sliderChange call that reset DragCount.
        if(DragCount > 20)
        {
            mayDrag = false;
            DragCount = 0;
        }

        // Sums each frame's height change into totalPos, so totalPos gathers the net vertical
        // movement over the frames in which touching is true.
        if(touching)
        {
            currentPositon = Input.mousePosition.y;
            deltaPositon = currentPositon - lastPositon;
            lastPositon = currentPositon;
            totalPos = totalPos + deltaPositon;
            Debug.Log("lit");
            Debug.Log(totalPos);

        }

        // A button release that is not a drop cancels any pending lift.
        if(isReleased == false)
        {
             if(Input.GetMouseButtonUp(0))
            {
                
                    mayDrag = false;
                    DragCount = 0;

            }
        }

        
    }

    /// <summary>
    /// Starts the vertical tracking in Update, and holdUp stops it. Neither method resets totalPos
    /// or lastPositon.
    /// </summary>
    public void holdDown()
    {
        Debug.Log("lit");
        touching = true;
    }

    public void holdUp()
    {
        touching = false;
    }

    /// <summary>
    /// Lifts the clip out of its track. The current value and track are stored as both the revert
    /// target and the undo target. The clip is then removed from its track's list, that track runs
    /// sorter, and the clip is reparented to the track manager so Update can move it freely.
    /// </summary>
    public void releaser()
    {
        prevValue = (int)clipslide.value;
        prevChannel = channelNum;
        prevMoveValue = (int)clipslide.value;
        prevMoveChannel = channelNum;
        value = (int)clipslide.value;
        isReleased = true;
  
        
        
        // channelManager1 is set in Start; a clip lifted before its Start has run finds it here.
        if(channelManager1 == null)
        {
            channelManager1 = GameObject.FindGameObjectWithTag("ChannelMGR");
            
        }
         
        // Only a clip in tracks 1 to 4 is taken out of a list. With channelNum 0 the clip is
        // reparented without touching any list.
        if(channelNum == 1)
        {
            channel1.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel1.GetComponent<ChannelManager>().sorter();
        }

        else if(channelNum == 2)
        {
            channel2.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel2.GetComponent<ChannelManager>().sorter();
            
        }

        else if(channelNum == 3)
        {
            channel3.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel3.GetComponent<ChannelManager>().sorter();
        }

        else if(channelNum == 4)
        {
            channel4.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel4.GetComponent<ChannelManager>().sorter();
        }

        

        // From here the clip's localPosition is measured in the track manager's space, which is
        // the space putBack reads to choose the drop track and position.
        gameObject.transform.SetParent(channelManager1.transform);
        mayDrag = false;
        DragCount = 0;
    }

     /// <summary>
     /// Puts the clip at a given value on a given track without taking it out of any other track's
     /// list. It ends with the clip not lifted and the lift window closed. A chanNum outside 1 to 4
     /// only sets the limits and clears the drag state.
     /// </summary>
     public void placeAtPos(int value, int chanNum)
    {
        // A clip made this frame has not run Start yet, so its limits are set here too.
        clipfrontLimit = startOffset;
        clipbackLimit = (int)clipslide.maxValue - startOffset;

        // Each track branch does the same steps in the same order: reparent, set a height tied to
        // the track, add to its list, set channelNum and the value, run sorter, then run
        // sliderChange.
        if(chanNum == 1)
        {
            gameObject.transform.SetParent(channel1.transform);
            // The height offsets are -50, +25, +100 and +175 for tracks 1 to 4, stepping by 75 as
            // the drop bands in putBack do.
            gameObject.transform.localPosition = new Vector3(0, channel1.transform.localPosition.y - 50, 0);
            // The clip must be in the list, with channelNum set, before sliderChange runs, because
            // its neighbour checks find the clip with IndexOf. A missing clip would give -1, and
            // the lookups would read the wrong entries or go out of range.
            channel1.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 1; 
            clipslide.value = value;
            channel1.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        else if(chanNum == 2)
        {
            gameObject.transform.SetParent(channel2.transform);
            gameObject.transform.localPosition = new Vector3(0, channel2.transform.localPosition.y + 25, 0);
            channel2.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 2;
            clipslide.value = value;
            channel2.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        else if(chanNum == 3)
        {
            gameObject.transform.SetParent(channel3.transform);
            gameObject.transform.localPosition = new Vector3(0, channel3.transform.localPosition.y + 100, 0);
            channel3.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 3;
            clipslide.value = value;
            channel3.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        else if(chanNum == 4)
        {
            gameObject.transform.SetParent(channel4.transform);
            gameObject.transform.localPosition = new Vector3(0, channel4.transform.localPosition.y + 175, 0);
            channel4.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 4;
            clipslide.value = value;
            channel4.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        // Clears the lift state, so Update neither moves the clip with the mouse nor lifts it from
        // a stale window.
        isReleased = false;
        mayDrag = false;
        DragCount = 0;
    }

    /// <summary>
    /// Moves the clip back to a stored value and track, the revert target of a rejected drop. It
    /// first takes the clip out of the list of the track it is in now, then adds it to the target
    /// track the way placeAtPos does.
    /// </summary>
    public void putBackAtPos(int value, int chanNum)
    {
        // A target track of 0 destroys the clip. Unity destroys the object at the end of the
        // frame, so the method carries on: it takes the clip out of its current track's list and
        // resets the drag state, and no placement branch matches 0.
        if(chanNum == 0)
        {
            Debug.Log("ok");
            Destroy(gameObject);
        }

        // Removal uses the current channelNum. When called from putBack this is already the drop
        // track, so the clip leaves the list it was just added to.
        if(channelNum == 1)
        {
            channel1.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel1.GetComponent<ChannelManager>().sorter();
        }

        else if(channelNum == 2)
        {
            channel2.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel2.GetComponent<ChannelManager>().sorter();
            
        }

        else if(channelNum == 3)
        {
            channel3.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel3.GetComponent<ChannelManager>().sorter();
        }

        else if(channelNum == 4)
        {
            channel4.GetComponent<ChannelManager>().clips.Remove(gameObject);
            channel4.GetComponent<ChannelManager>().sorter();
        }

        // Same placement steps as placeAtPos, including putting the clip in the list before
        // sliderChange.
        if(chanNum == 1)
        {
            gameObject.transform.SetParent(channel1.transform);
            gameObject.transform.localPosition = new Vector3(0, channel1.transform.localPosition.y - 50, 0);
            channel1.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 1; 
            clipslide.value = value;
            channel1.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        else if(chanNum == 2)
        {
            gameObject.transform.SetParent(channel2.transform);
            gameObject.transform.localPosition = new Vector3(0, channel2.transform.localPosition.y + 25, 0);
            channel2.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 2;
            clipslide.value = value;
            channel2.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        else if(chanNum == 3)
        {
            gameObject.transform.SetParent(channel3.transform);
            gameObject.transform.localPosition = new Vector3(0, channel3.transform.localPosition.y + 100, 0);
            channel3.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 3;
            clipslide.value = value;
            channel3.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        else if(chanNum == 4)
        {
            gameObject.transform.SetParent(channel4.transform);
            gameObject.transform.localPosition = new Vector3(0, channel4.transform.localPosition.y + 175, 0);
            channel4.GetComponent<ChannelManager>().clips.Add(gameObject);
            channelNum = 4;
            clipslide.value = value;
            channel4.GetComponent<ChannelManager>().sorter();
            sliderChange();
        }

        isReleased = false;
        mayDrag = false;
        DragCount = 0;
    }

    /// <summary>
    /// Resolves a drop. It picks a track from the drop height, turns the drop x into a slider
    /// value, clamps it and runs sorter, then checks the clip against the entries before and after
    /// it in that track's list. An overlap that can be cleared is removed by sliding the clip
    /// against its neighbour. One that cannot sends the clip back through putBackAtPos and returns
    /// before any undo is logged.
    /// </summary>
    public void putBack()
    {
        

        // Maps the drop x, in the track manager's space, from the range -500 to 500 onto 0 to 1,
        // then onto the slider range. Example: x -250 gives 0.25, which is 25000 with maxValue
        // 100000. An x outside that range gives a ratio outside 0 to 1.
        float xRatio = (gameObject.transform.localPosition.x + 500.0f)/1000.0f;
        int posIfInChan = (int)(xRatio * clipslide.maxValue);
        // Takes off the grab offset in samples. Example: a ratio of 0.25 and a clip of 40000
        // samples take off 10000, so 25000 becomes 15000.
        posIfInChan = posIfInChan - (int)(falseHandleRatio*GetComponent<AudioSource>().clip.samples);

        // Height bands choose the track: above 50 is track 1, -25 to 50 is track 2, -100 to -25 is
        // track 3, and below -100 is track 4; a height of exactly 50, -25 or -100 joins the band
        // below it.
        if(gameObject.transform.localPosition.y > 50)
        {
            // The clip joins track 1's list and is reparented before its height is reset, so the
            // band test above has already used the drop height. x goes to 0, and the timeline
            // position is carried by the slider value set below.
            channelNum = 1;
            channel1.GetComponent<ChannelManager>().clips.Add(gameObject);
            gameObject.transform.SetParent(channel1.transform);
            gameObject.transform.localPosition = new Vector3(0, channel1.transform.localPosition.y - 50, 0);
            if(posIfInChan < clipbackLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipbackLimit;
            }

            if(posIfInChan > clipfrontLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipfrontLimit;
                
            }
            // sorter runs after the value is set and before any IndexOf lookup. Every neighbour
            // test below reads the entries at index minus one and plus one in the list as it
            // stands after sorter.
            channel1.GetComponent<ChannelManager>().sorter();

            // The clip is held at the back limit and overlaps the clip before it, so it cannot
            // move higher and reverts. Overlap with the previous clip means frontSamples is below
            // that clip's endSamples.
            if(clipslide.value == clipbackLimit && channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
              if(frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            // Mirror case: the clip is first in the list, held at the front limit and overlapping
            // the clip after it, so it cannot move lower. Overlap with the next clip means
            // endSamples is above that clip's frontSamples.
            if(clipslide.value == clipfrontLimit && channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0 && channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
            {
              if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            // A clip with neighbours on both sides that overlaps both has no room to slide either
            // way, and reverts.
            if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
            {
                if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }
                
        
                // Overlaps the next clip. If the previous side is clear, or there is no previous
                // clip, the value drops by the overlap so the ends meet. Example: endSamples 60000
                // against a next frontSamples of 55000 is an overlap of 5000, so 50000 becomes
                // 45000. A front exactly equal to the previous end passes neither test, and
                // nothing shifts.
                if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                {
                    if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                    {
                        if(frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                        {
                            clipslide.value = clipslide.value - (endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                    
        
                            // A shift that leaves the value exactly at the front limit while the
                            // clip is lifted sends it back.
                            if(clipslide.value == clipfrontLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }
                            // The previous clip is tested again after the shift, and an overlap
                            // with it now reverts the clip.
                            if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                            {
                                if(frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                    {
                        // First in the list, so no previous clip can collide and the shift by the
                        // overlap is applied outright.
                        clipslide.value = clipslide.value - (endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                
    
                        if(clipslide.value == clipfrontLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }

            }

            // The same analysis from the other side, for a clip overlapping the one before it.
            if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
                if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }


                // Overlaps the previous clip while the next side is clear or absent, so the value
                // rises by the overlap. Example: a previous endSamples of 30000 against a
                // frontSamples of 26000 is 4000, so 36000 becomes 40000.
                if(frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0 )
                {
                    if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                        {
                            clipslide.value = clipslide.value + (channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                            // Landing exactly on the back limit while lifted reverts the clip.
                            if(clipslide.value == clipbackLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }

                            // After the shift the next clip is tested again, and an overlap with
                            // it reverts the clip.
                            if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
                            {
                                if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel1.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        // Last in the list, with nothing after it, so the upward shift is applied
                        // outright.
                        clipslide.value = clipslide.value + (channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                        if(clipslide.value == clipbackLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }
            }
        }


        else if(gameObject.transform.localPosition.y <= 50 && gameObject.transform.localPosition.y > -25)
        {
            // Track 2 takes drop heights above -25 and up to 50. The clip sits 25 above the
            // track's own height, and the steps below repeat track 1's against channel2's list.
            channelNum = 2;
            channel2.GetComponent<ChannelManager>().clips.Add(gameObject);
            gameObject.transform.SetParent(channel2.transform);
            gameObject.transform.localPosition = new Vector3(0, channel2.transform.localPosition.y + 25, 0);

            if(posIfInChan < clipbackLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipbackLimit;
            }

            if(posIfInChan > clipfrontLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipfrontLimit;
                
            }
            // As on track 1, sorter runs before the neighbour lookups.
            channel2.GetComponent<ChannelManager>().sorter();

            
            
            // Back-limit revert: the clip is stuck at the back limit while overlapping the
            // previous clip on track 2.
            if(clipslide.value == clipbackLimit && channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
              if(frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            // Front-limit revert: the clip is first on track 2, stuck at the front limit and
            // overlapping the next clip.
            if(clipslide.value == clipfrontLimit && channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0 && channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
            {
              if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
            {
                if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }
                
        
                // Downward slide on track 2. Example: endSamples 42000 against a next frontSamples
                // of 41000 lowers the value by 1000.
                if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                {
                    if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                    {
                        if(frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                        {
                            clipslide.value = clipslide.value - (endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                    
        
                            if(clipslide.value == clipfrontLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }
                            if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                            {
                                if(frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                    {
                        clipslide.value = clipslide.value - (endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                
    
                        if(clipslide.value == clipfrontLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }

            }

            // Upward slide on track 2, with a revert when the result sits on the back limit or
            // runs into the next clip.
            if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
                if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }


                if(frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0 )
                {
                    if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                        {
                            clipslide.value = clipslide.value + (channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                            if(clipslide.value == clipbackLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }

                            if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
                            {
                                if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel2.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        clipslide.value = clipslide.value + (channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                        if(clipslide.value == clipbackLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }
            }
        }
            
        else if(gameObject.transform.localPosition.y <= -25 && gameObject.transform.localPosition.y > -100)
        {
            // Track 3 takes drop heights above -100 and up to -25, and the clip is placed 100
            // above the track's height.
            channelNum = 3;
            channel3.GetComponent<ChannelManager>().clips.Add(gameObject);
            gameObject.transform.SetParent(channel3.transform);
            gameObject.transform.localPosition = new Vector3(0, channel3.transform.localPosition.y + 100, 0);

            if(posIfInChan < clipbackLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipbackLimit;
            }

            if(posIfInChan > clipfrontLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipfrontLimit;
                
            }
            channel3.GetComponent<ChannelManager>().sorter();

            // Limit reverts for track 3, matching the other tracks.
            if(clipslide.value == clipbackLimit && channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
              if(frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            if(clipslide.value == clipfrontLimit && channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0 && channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
            {
              if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            // A two-sided overlap on track 3 reverts, and one-sided overlaps below are slid out as
            // on the other tracks.
            if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
            {
                if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }
                
        
                if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                {
                    if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                    {
                        if(frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                        {
                            // Example on track 3: endSamples 70000 against a next frontSamples of
                            // 68000 lowers the value by 2000.
                            clipslide.value = clipslide.value - (endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                    
        
                            if(clipslide.value == clipfrontLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }
                            if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                            {
                                if(frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                    {
                        clipslide.value = clipslide.value - (endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                
    
                        if(clipslide.value == clipfrontLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }

            }

            if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
                if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }


                if(frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0 )
                {
                    if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                        {
                            // Example on track 3: a previous endSamples of 15000 against a
                            // frontSamples of 12000 raises the value by 3000.
                            clipslide.value = clipslide.value + (channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                            if(clipslide.value == clipbackLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }

                            if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
                            {
                                if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel3.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        clipslide.value = clipslide.value + (channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                        if(clipslide.value == clipbackLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }
            }
        }
        
        else if(gameObject.transform.localPosition.y <= -100)
        {
           
            // Track 4 takes any drop at or below -100, so the four bands together cover every
            // height. The clip is placed 175 above the track's height.
            channelNum = 4;
            channel4.GetComponent<ChannelManager>().clips.Add(gameObject);
            gameObject.transform.SetParent(channel4.transform);
            gameObject.transform.localPosition = new Vector3(0, channel4.transform.localPosition.y + 175, 0);

            if(posIfInChan < clipbackLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipbackLimit;
            }

            if(posIfInChan > clipfrontLimit)
            {
                clipslide.value = posIfInChan;
            }

            else
            {
                Debug.Log("clipisOver");
                clipslide.value = clipfrontLimit;
                
            }
            // sorter runs before the lookups, as on the other tracks.
            channel4.GetComponent<ChannelManager>().sorter();
            if(clipslide.value == clipbackLimit && channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
              if(frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            if(clipslide.value == clipfrontLimit && channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0 && channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
            {
              if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
              {
                  Debug.Log("clipissamwhiched");
                  putBackAtPos(prevValue, prevChannel);
                  return;
              }
            }

            // Two-sided overlap and downward slide on track 4.
            if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
            {
                if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }
                
        
                if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                {
                    if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                    {
                        if(frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                        {
                            clipslide.value = clipslide.value - (endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                    
        
                            if(clipslide.value == clipfrontLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }
                            if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                            {
                                if(frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                    {
                        clipslide.value = clipslide.value - (endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                
    
                        if(clipslide.value == clipfrontLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }

            }

            // Upward slide on track 4, with the same back-limit and next-clip reverts.
            if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
            {
                if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0 && frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        Debug.Log("sanwhich111ed");
                        return;
                    }
                }


                if(frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0 )
                {
                    if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                        {
                            clipslide.value = clipslide.value + (channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                            if(clipslide.value == clipbackLimit && isReleased == true)
                            {
                                putBackAtPos(prevValue, prevChannel);
                                return;
                            }

                            if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
                            {
                                if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
                                {
                                    putBackAtPos(prevValue, prevChannel);
                                    Debug.Log("Litty");
                                    return;
                                }
                            }
                        }
                    }

                    else if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel4.GetComponent<ChannelManager>().clips.Count - 1)
                    {
                        clipslide.value = clipslide.value + (channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                        if(clipslide.value == clipbackLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }
            }
        }

        // Reached only when no check above returned, so the drop stands. It is logged unless the
        // undo manager's undoSwitch is set, and the switch is cleared either way.
        dragging = true;
        if(undoManager.GetComponent<UndoManager>().undoSwitch == false)
        {
            // A clip that came from a track logs its previous spot as one PrevTrans with a 1 in
            // globalUndo.
            if(prevMoveChannel != 0)
            {
               Debug.Log("outdragged");
               undoManager.GetComponent<UndoManager>().prevTrans.Add(new UndoManager.PrevTrans(prevMoveValue, prevMoveChannel, gameObject));
                undoManager.GetComponent<UndoManager>().globalUndo.Add(1); 
            }

            else
            {
                // For a first placement, with a previous track of 0, the clip is also added to the
                // undo manager's clips list with a 0 in globalUndo. Its new spot is then logged as
                // a PrevTrans with a 1.
                Debug.Log((int)clipslide.value);
                undoManager.GetComponent<UndoManager>().clips.Add(gameObject);
                undoManager.GetComponent<UndoManager>().globalUndo.Add(0);
                undoManager.GetComponent<UndoManager>().prevTrans.Add(new UndoManager.PrevTrans((int)clipslide.value, channelNum, gameObject));
                undoManager.GetComponent<UndoManager>().globalUndo.Add(1); 
            }

            
            // The accepted spot becomes the undo target of the next move.
            prevMoveValue = (int)clipslide.value;
            prevMoveChannel = channelNum;
        }

        undoManager.GetComponent<UndoManager>().undoSwitch = false;

        
        // Ends the lift. The early returns above leave this to putBackAtPos, which clears the same
        // three fields.
        isReleased = false;
        mayDrag = false;
        DragCount = 0; 

    }

    /// <summary>
    /// Lowers the value by the overlap with the next clip on track 1. Unity runs a coroutine's body
    /// up to its first yield inside StartCoroutine, so the change lands during the sliderChange
    /// call, and the yield only ends the coroutine a frame later.
    /// </summary>
    public IEnumerator endCalc()
    {
        clipslide.value = clipslide.value - (endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
        yield return null;
    }

    /// <summary>
    /// Raises the value by the overlap with the previous clip on track 1, with the same timing as
    /// endCalc.
    /// </summary>
    public IEnumerator frontCalc()
    {
        clipslide.value = clipslide.value + (channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
        yield return null;
    }

    /// <summary>
    /// Track 2 form of endCalc, reading channel2's list.
    /// </summary>
    public IEnumerator endCalc2()
    {
        clipslide.value = clipslide.value - (endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
        yield return null;
    }

    /// <summary>
    /// Track 2 form of frontCalc, reading channel2's list.
    /// </summary>
    public IEnumerator frontCalc2()
    {
        clipslide.value = clipslide.value + (channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
        yield return null;
    }

    /// <summary>
    /// Track 3 form of endCalc. It also reverts a lifted clip whose value lands exactly on the
    /// front limit.
    /// </summary>
    public IEnumerator endCalc3()
    {
        clipslide.value = clipslide.value - (endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
        if(clipslide.value == clipfrontLimit && isReleased == true)
        {
           putBackAtPos(prevValue, prevChannel);
        }
        yield return null;
    }

    /// <summary>
    /// Track 3 form of frontCalc. It also reverts a lifted clip whose value lands exactly on the
    /// back limit.
    /// </summary>
    public IEnumerator frontCalc3()
    {
        clipslide.value = clipslide.value + (channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
        if(clipslide.value == clipbackLimit && isReleased == true)
        {
            putBackAtPos(prevValue, prevChannel);
            
        }
        yield return null;
    }

    /// <summary>
    /// Track 4 form of endCalc, reading channel4's list.
    /// </summary>
    public IEnumerator endCalc4()
    {
        clipslide.value = clipslide.value - (endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
        yield return null;
    }

    /// <summary>
    /// Track 4 form of frontCalc, reading channel4's list.
    /// </summary>
    public IEnumerator frontCalc4()
    {
        clipslide.value = clipslide.value + (channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
        yield return null;
    }

    /// <summary>
    /// Recomputes the span and keeps the value within the limits. Only a value already within them
    /// goes on to open the lift window, select the clip, call playpause and slide the clip off
    /// overlapping neighbours. Example: with limits 10000 and 90000, a value of 95000 is set to
    /// 90000 and nothing else runs in this call.
    /// </summary>
    public void sliderChange()
    {
        // Both ends are taken from the value before any clamp below, so a clamped call leaves them
        // matching the unclamped value.
        frontSamples = clipslide.value - startOffset;
        endSamples = clipslide.value + startOffset;
        
        if(clipslide.value < clipfrontLimit)
        {
            clipslide.value = clipfrontLimit;
        }

        else if(clipslide.value > clipbackLimit)
        {
            clipslide.value = clipbackLimit;
        }

        else
        {
           // With the left button held, DragCount restarts and the window opens. startmouseYPos is
           // taken only on the call that opens the window, so later slider moves keep the original
           // height.
           if(Input.GetMouseButton(0))
            {
                DragCount = 0;
                if(mayDrag == false)
                {
                    startmouseYPos = Input.mousePosition.y;
                }
                mayDrag = true;
            } 


  
        startPos = (int)clipslide.value - startOffset;

        if(editer != null)
        {
            // playpause runs on each in-range change made while editer.playpauser is set.
            if(editer.playpauser)
            {
                    editer.playpause();
            }
            
        }
        

        // Moves the highlight. The previous selection's RawImage under child 1, child 0 goes back
        // to white and this clip's turns gray; when nothing was selected, this clip is simply
        // marked.
        if(editer != null)
        {
            if(editer.lastSelClip != null)
            {
                editer.lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.white;
                editer.lastSelClip = gameObject;
                editer.lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray; 
            }

            else if(editer.lastSelClip == null)
            {
                editer.lastSelClip = gameObject;
                
                editer.lastSelClip.transform.GetChild(1).transform.GetChild(0).GetComponent<RawImage>().color = Color.gray;
            }
        }



       
        
        // Track 1 adjustments run only for a clip that is not lifted and has didWall clear. An
        // overlap with the next clip is taken off through endCalc when the previous side is clear
        // or absent. An overlap with the previous clip is taken off through frontCalc when the
        // next side is clear or absent.
        if(channelNum == 1)
        {
         if(!isReleased && !didWall)
         {
             if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
        {
            if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
            {
                if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                    {
                        StartCoroutine(endCalc());
                    }
                }

                else if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                {
                    StartCoroutine(endCalc());
                }
            }

        }

        if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
        {
            if(frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
            {
                if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel1.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                    {
                        // Logs the combined two-sided test, as true or false, before the upward
                        // shift.
                        Debug.Log((frontSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0 && endSamples - channel1.GetComponent<ChannelManager>().clips[channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0));
                        StartCoroutine(frontCalc());
                    }
                }

                else if(channel1.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel1.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    StartCoroutine(frontCalc());
                }
            }
        }
         }
         
        }

        // Track 2 follows the same pattern, using endCalc2 and frontCalc2.
        if(channelNum == 2)
        {
            if(!isReleased && !didWall)
            {
                if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
        {
            if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
            {
                if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                    {
                        StartCoroutine(endCalc2());
                    }
                }

                else if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                {
                    StartCoroutine(endCalc2());
                }
            }

        }

        if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
        {
            if(frontSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
            {
                if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel2.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel2.GetComponent<ChannelManager>().clips[channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                    {
                        StartCoroutine(frontCalc2());
                    }
                }

                else if(channel2.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel2.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    StartCoroutine(frontCalc2());
                }
            }
        }
            }
            
        }

        // Track 3 applies the same shifts inline, changing clipslide.value directly instead of
        // starting coroutines.
        if(channelNum == 3)
        {
            if(!isReleased && !didWall)
            {
                if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
        {
            if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
            {
                if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                    {
                        // Example: endSamples 52000 against a next frontSamples of 50000 lowers
                        // the value by 2000.
                        clipslide.value = clipslide.value - (endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                        if(clipslide.value == clipfrontLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                        
                    }
                }

                else if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                {
                    clipslide.value = clipslide.value - (endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples);
                    if(clipslide.value == clipfrontLimit && isReleased == true)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        return;
                    }
                }
            }

        }

        if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
        {
            if(frontSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
            {
                if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel3.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                    {
                        // Example: a previous endSamples of 20000 against a frontSamples of 18500
                        // raises the value by 1500.
                        clipslide.value = clipslide.value + (channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                        if(clipslide.value == clipbackLimit && isReleased == true)
                        {
                            putBackAtPos(prevValue, prevChannel);
                            return;
                        }
                    }
                }

                else if(channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel3.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    clipslide.value = clipslide.value + (channel3.GetComponent<ChannelManager>().clips[channel3.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples - frontSamples);
                    if(clipslide.value == clipbackLimit && isReleased == true)
                    {
                        putBackAtPos(prevValue, prevChannel);
                        return;
                    }
                }
            }
        }
            }
            
        }

        // Track 4 uses endCalc4 and frontCalc4, in the same pattern as tracks 1 and 2.
        if(channelNum == 4)
        {
            if(!isReleased && !didWall)
            {
                if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
        {
            if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples > 0)
            {
                if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
                {
                    if(frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples > 0)
                    {
                        StartCoroutine(endCalc4());
                    }
                }

                else if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == 0)
                {
                    StartCoroutine(endCalc4());
                }
            }

        }

        if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != 0)
        {
            if(frontSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)-1].GetComponent<ClipData>().endSamples < 0)
            {
                if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) != channel4.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    if(endSamples - channel4.GetComponent<ChannelManager>().clips[channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject)+1].GetComponent<ClipData>().frontSamples < 0)
                    {
                        StartCoroutine(frontCalc4());
                    }
                }

                else if(channel4.GetComponent<ChannelManager>().clips.IndexOf(gameObject) == channel4.GetComponent<ChannelManager>().clips.Count - 1)
                {
                    StartCoroutine(frontCalc4());
                }
            }
        }
         didWall = false;   
            }
        }
    }

    
}
}

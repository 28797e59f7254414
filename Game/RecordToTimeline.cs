using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds the clip selected on the recording screen to the project timeline.
/// </summary>
public class RecordToTimeline : MonoBehaviour
{

    public MediaDropDownManager medTimeline;
    public AudioSource recordAudio;
    // Start is called before the first frame update
    void Start()
    {
        
    }




    public void TimelineImport()
    {//take the clip from the recording scene and put it on the timeline
        if(recordAudio.clip != null)
        {
            // Names are compared, so a clip whose name already exists in the project is not added
            // again.
            foreach(AudioClip a in medTimeline.projectClips)
            {
                if(a.name == recordAudio.clip.name)
                {
                    return;

                }
            }
            medTimeline.createNewDropper(recordAudio.clip);

        }
    }



    // Update is called once per frame
    void Update()
    {
        
    }
}

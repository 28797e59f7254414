/*
 * Drives whichever dancer index d selects by switching its animation, showing or hiding it, and
 * turning it about the world up axis.
 */
using UnityEngine;

public class Dance : MonoBehaviour
{
    public Dancer[] dancer;
    public int d;
    public Vector3 initPos;
    public GlobalControls gc;
    public void StartDance()
    {
       dancer[d].anim.Play("Dance1", 0);
    }
    public void Idle()
    {
       dancer[d].anim.Play("Idle", 0);
    }
    public void OnOff(bool x)
    {
        dancer[d].gameObject.SetActive(x);
        // Turning a dancer back on resets it to initPos and picks Dance1 or Idle from the shared
        // playing flag.
        if(x){
            dancer[d].transform.position = initPos;
            if(gc.isPlaying)
            {
               dancer[d].anim.Play("Dance1", 0);

            }
            else
            {
                dancer[d].anim.Play("Idle", 0);

            }
        }
    }
    public void Rotate(float val)
    {
        dancer[d].transform.rotation = Quaternion.AngleAxis(val,Vector3.up);
    }
}

/*
 * A component with three private float fields and an empty Start.
 */
using UnityEngine;


public class EditorMovement : MonoBehaviour
{

    float mouseX;
    float mouseY;

    float mouseZ;
    void Start()
    {
       
        
    }

 
}

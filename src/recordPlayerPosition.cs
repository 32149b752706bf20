/*
 * Holds a recording flag and two sampling settings, nothing more.
 */
using UnityEngine;

public class recordPlayerPosition : MonoBehaviour
{
    public bool isRecording = false;
   
    public float sampleDuration = 0.1f;
    public float sampleDistance = 1;
}

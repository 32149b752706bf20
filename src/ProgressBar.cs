/*
 * Shows progress by scaling the child "foreground" along x, using the percentage in Progress. Each
 * set rescales at once. The children are found on the first set, and their original scale is kept
 * so every update scales from it. For example, Progress 25 gives 0.25 of the original width.
 */
using UnityEngine; 

public class ProgressBar : MonoBehaviour {
    Transform background;
    Transform foreground;

    Vector3 orginalForegroundPosition;
    Vector3 orginalForegroundScale;
    Vector3 foregroundDirection;

    int progress = 50; // set as a value between 1 and 100 to show less progress as less bar
    public int Progress
    {
        get { return progress; }
        set { progress = value; setProgress(); }
    }

    void setProgress()
    {
        if(background == null)
        {
            background = transform.FindChild("background");            
            foreground = transform.FindChild("foreground");
            orginalForegroundScale = foreground.localScale;
            orginalForegroundPosition = foreground.localPosition;

            foregroundDirection = foreground.right;
        }
        
        Vector3 s = foreground.localScale;
        s.x =  orginalForegroundScale.x * progress * 0.01f;
        foreground.localScale = s;
    }
  
}

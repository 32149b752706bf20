/*
 * Fades a row of labels in one after another as progress runs from 0 to 100, with each child
 * owning an equal slice. It copies the colour of the furthest visible label, at full opacity, into
 * a preview label. When animate is set, progress follows a sine of real time, including in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class NewsLoading : MonoBehaviour {
    
    private float lastprogress;
    public Transform[] children;
    public UILabel colorPreview;
    public bool animate;
    public float progress=100;
    // Use this for initialization
    void Start () {
        // Progress is clamped to 0..100, so -1 forces the first refresh.
        lastprogress=-1;
        Update();
	}
    private void refreshChildern()
    {
        if (children!=null && children.Length>0)
        {
            float pr=100f/children.Length;
            for(int i=0;i<children.Length;i++)
            {
                Transform c=children[i];
                UILabel cs=c.GetComponent<UILabel>();
                if (cs)
                {
                    Color cc=cs.color;
                    // With 4 children the slice is 25. At progress 60, children 0 and 1 get alpha
                    // 1, child 2 gets (60-50)/25 = 0.4, and child 3 gets 0.
                    cc.a=Mathf.Clamp((progress-i*pr)/pr, 0,1);
                    cs.color=cc;
                    // At progress 0 every alpha is 0, so child 0 still supplies the preview
                    // colour.
                    if (colorPreview &&(cc.a>0 || (i==0 && progress==0)))
                        {
                        cc.a=1;   
                        colorPreview.color=cc;
                        
                        }
                        
                }
                
               
            }
        }
    }
	// Update is called once per frame
	void Update () {
        if (animate && enabled)
        progress=mathUtiles.ToInt((Mathf.Sin( Time.realtimeSinceStartup)+1)*100);
        
        
        // The sine gives 0..200, so this clamp holds the bar full for half of each cycle.
        progress=Mathf.Clamp(progress, 0, 100);
        if (lastprogress!=progress)
        {
           lastprogress=progress; 
           refreshChildern();
        }
	}
}

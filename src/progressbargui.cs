/*
 * Colours this object's child sprites as a segmented bar. The first progress percent of children
 * take colours from colors and the rest from dcolors, with each palette spread across all
 * children. Update redraws only when progress or smoothColoring has changed.
 */
using UnityEngine;


/*
 * Progress bar UI element of the Speed Meter for displaying the RPM value
*/
[ExecuteInEditMode()]
public class progressBarGUI : MonoBehaviour {
	
	public int progress=100;
    private int lastprogress = -1;
    public Color[] colors = new Color[] {Color.white};
    public Color[] dcolors = new Color[] { Color.black };
    public bool smoothColoring = true;
    bool lastsc = true;

    Color getObjectColor(int id,Color[] ocolors)
    {
        if (ocolors.Length == 0) return Color.white;
        // Maps a child index onto a palette position. With 10 children and 3 colours, id 5 gives
        // 1.5.
        float intId = (((float)id * ocolors.Length) / transform.childCount);
        intId = Mathf.Clamp(intId, 0, ocolors.Length - 1);
        
        // Without smoothing, 1.5 selects the palette entry at index 1.
        if (smoothColoring == false)
            return ocolors[(int)intId];
        // With smoothing, 1.5 becomes 1.3, which blends entries 1 and 2 at a factor of 0.3.
        intId-=0.2f;
        int ci = Mathf.Clamp((int)intId, 0, ocolors.Length - 1);
        int ci2 = Mathf.Clamp(ci + 1, 0, ocolors.Length - 1);
        float lrf = intId - ci;
        return Color.Lerp(ocolors[ci], ocolors[ci2], lrf);
    }
    void refreshChildern()
    {
        // Integer division rounds down, so progress 55 over 10 children lights 5.
        int realProg = ((progress * transform.childCount) / 100);
        for (int i = 0; i < transform.childCount; i++)
        {
            bool shown = i < realProg;
            Transform g = transform.GetChild(i);
            UISprite o = g.GetComponent<UISprite>();
            if (o)
            {
                if (shown)
                    o.color = getObjectColor(i, colors);
                else
                    o.color = getObjectColor(i, dcolors);
            }
        }

    }

	void Update () {
        progress = Mathf.Clamp(progress, 0, 100);
        if (lastprogress != progress || smoothColoring != lastsc) {
            lastsc = smoothColoring;
            lastprogress = progress;
            refreshChildern();
        }
	}
}

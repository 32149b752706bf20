/*
 * Applies a per-aspect-ratio preset to the BetterList on the same object. The row count, cell size
 * and UI scale are copied from the preset.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BetterList))]
[RequireComponent(typeof(UILayout))]
public class BetterListLayout : MonoBehaviour
{
    [System.Serializable]
    public class BetterLayout
    {
        public float aspect;
        public int rowsCount;
        public Vector2 cellSize;
        public Vector2 uiScale;
    }

    public List<BetterLayout> betterLayout;

	// Use this for initialization
	void Start () {
	
	}
	
    public void OnLayoutChanged(float aspect)
    {
        Debug.Log("OnLayoutChanged : aspect = " + aspect);
        // Mathf.Approximately needs a near-exact match, such as 1.7777778 for 16:9. With no match
        // the list is unchanged; with duplicates Find takes the first.
        BetterLayout layout = betterLayout.Find(x => Mathf.Approximately(x.aspect, aspect));
        if (layout != null)
        {
            var bl = GetComponent<BetterList>();

            bl.rowsCount = layout.rowsCount;
            bl.cellSize = layout.cellSize;
            bl.uiScale = layout.uiScale;

        }
    }

}

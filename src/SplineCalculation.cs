/*
 * Samples a Catmull-Rom spline through the positions of a list of transforms. NewCatmullRom starts
 * the list with the first node, picks four control points around each segment, and evaluates
 * CatmullRom slices+1 times per segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineCalculation {

    // Catmul-Rom using this code:
    // http://forum.unity3d.com/threads/free-script-catmull-rom-spline.52108/
    public static List<Vector3> NewCatmullRom(List<Transform> nodes, int slices, bool loop) {
        List<Vector3> result = new List<Vector3>();

        // Fewer than two nodes give an empty list.
        if(nodes.Count >= 2) {
            result.Add(GetPosition(nodes[0]));

            for (int i1 = nodes.Count-1, i0=0; loop == false && i0 < i1 || loop == true && i0 <= i1; i0++) {
                // At open ends the missing neighbour is clamped to the segment's own node; with
                // loop set, indices wrap, adding a closing segment from the last node back to node
                // 0.
                int p0 = i0 != 0 ? i0-1 : loop == false ? i0 : i1;
                int p1 = i0;
                int p2 = i0 != i1 ? i0+1 : loop == false ? i0 : 0;
                int p3 = p2 != i1 ? p2+1 : loop == false ? p2 : 0;

                int j1 = slices+1;
                // t runs from 1/(slices+1) to 1; for example, slices 3 gives 0.25, 0.5, 0.75 and
                // 1, ending exactly on the segment's end node.
                for (int j0 = 1; j0 <= j1; j0++) {
                    result.Add(CatmullRom(GetPosition(nodes[p0]),GetPosition(nodes[p1]),GetPosition(nodes[p2]),GetPosition(nodes[p3]), j0, j1));
                }
            }
        }
        return result;
    }

    static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime, float duration) {
        float d1 = elapsedTime / duration;
        float d2 = d1 * d1;
        float d3 = d2 * d1;

        // At t 0 the weights pick start alone, and at t 1 they pick end alone, so the curve passes
        // through every node.
        return previous * (-0.5f * d3 + 1.0f * d2 - 0.5f * d1 + 0.0f) +
               start    * ( 1.5f * d3 + -2.5f * d2 + 0.0f * d1 + 1.0f) +
               end      * (-1.5f * d3 + 2.0f * d2 + 0.5f * d1 + 0.0f) +
               next     * ( 0.5f * d3 - 0.5f * d2 + 0.0f * d1 + 0.0f);
    }

    static Vector3 GetPosition(Transform t) {
        return t.position;
    }

}

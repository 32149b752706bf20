/*
 * Holds an ordered list of control points and finds a point for a parameter t by moving a running
 * point, step by step, toward each next control point. The length of that curve is measured by
 * sampling it. Adding or moving a point marks the cached length dirty, and the PathLength getter
 * measures it again on the next read.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve {
    private List<Vector3> points = new List<Vector3>();

    private float pathLength;
    private bool pathLengthIsDirty = true;
    public float PathLength {
        get {
            if (pathLengthIsDirty) {
                calculatePathLength();
            }
            return pathLength;
        }
    }
	public BezierCurve() {
	
	}

	public void AddPoint(Vector3 v)
	{
		points.Add(v);

		if (points.Count > 1) {
			int last_i = points.Count;
			float d = (points[last_i - 1] - points[last_i - 2]).magnitude;
			pathLength += d;
		}

		// The running sum above is replaced on the next PathLength read, which samples the whole
		// curve again.
		pathLengthIsDirty = true;
	}
	
	public void UpdatePoint(int index, Vector3 v)
	{
		if (index < 0 || index >= points.Count)
			return;
		points[index] = v;
		pathLengthIsDirty = true;
	}
	
	public void GetInterpolatedPoint(float t, out Vector3 v)
	{
        if (points.Count == 0) {
            v = Vector3.zero;
            return;
        }

        if (points.Count == 1) {
            v = points[0];
            return;
        }
        
        // Each step moves vv the fraction t toward the next point; with points 0, 10 and 20 on one
        // axis and t = 0.5, this gives 5 and then 12.5.
        int i = 0;
        Vector3 vv = points[0];
        while (i < points.Count - 1) {
            i++;

            Vector3 v2 = points[i];

            vv += (v2 - vv) * t;
        }
        v = vv;
	}
	
	private void calculatePathLength()
	{
        if (points == null || points.Count == 0)
        {
            pathLength = 0;
            pathLengthIsDirty = false;
            return;
        }

        int segments = 500;
        Vector3 p = points[0];
        float l = 0;

        // Sums 499 chord lengths, starting at points[0] and running through t = 499/500; t = 0
        // would give points[0] again.
        for (int i = 1; i < segments; i++)
        {
            float t = (float)i / segments;
            Vector3 v;
            GetInterpolatedPoint(t, out v);
            l += (v - p).magnitude;
            p = v;
        }

        pathLength = l;
        pathLengthIsDirty = false;
	}
	
	public int GetNumPoints()
	{
		return points.Count;	
	}
	
	public Vector3 GetPoint(int n)
	{
		return points[n];	
	}
}

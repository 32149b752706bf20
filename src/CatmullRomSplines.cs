/*
 * Builds a Catmull-Rom curve through the added points and can resample it into a dense list for
 * linear lookup. AddPoint records each point's cumulative distance and its share of the total
 * length in dt. GetInterpolatedPoint spaces the segments evenly in t, while GetInterpolatedPoint2
 * picks the segment by dt. Smooth samples GetInterpolatedPoint2 into smoothedVp, and
 * GetSmoothedPoint interpolates that list linearly, so Smooth must run before GetSmoothedPoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatmullRomSplines {
    public class CatmullRomPoint {
        public Vector3 point;
        /// <summary>
        /// Cumulative straight-line distance from the first point.
        /// </summary>
        public float distance;
        /// <summary>
        /// distance divided by the total length, so it runs from 0 at the first point to 1 at the
        /// last.
        /// </summary>
        public float dt;
    }
    
    private List<CatmullRomPoint> vp;

    private float pathLength;
    private float delta_t;

    public List<CatmullRomPoint> smoothedVp;

    public CatmullRomSplines() {
        vp = new List<CatmullRomPoint>();
        pathLength = 0;

    }

    public float PathLength {
        get {
            return pathLength;
        }
    }

    public void AddPoint(Vector3 v) {
        CatmullRomPoint pnt = new CatmullRomPoint();

        pnt.point = v;
        float d = 0.0f;
        if (vp.Count > 0) {
            d = vp[vp.Count - 1].distance + (v - vp[vp.Count - 1].point).magnitude;
        }
        pnt.distance = d;
        pathLength = d;
        vp.Add(pnt);
        // delta_t treats segments as evenly spaced in t. With 4 points it is 1/3.
        delta_t = 1.0f / (vp.Count > 1 ? vp.Count - 1 : 1);
        // Every dt is worked out again because adding a point changes the total length.
        for (int i=0;i<vp.Count;++i) {
            vp[i].dt = vp[i].distance / pathLength;
        }
        
    }

    public void Smooth(int segments) {
        smoothedVp = new List<CatmullRomPoint>();
        for (int i=0;i<segments;++i) {
            smoothedVp.Add(new CatmullRomPoint());
            GetInterpolatedPoint2((float)i/(float)segments, out smoothedVp[i].point);
            // The first sample keeps distance 0; each later sample adds its chord to the previous
            // distance.
            if (i > 0) {
                smoothedVp[i].distance = (smoothedVp[i].point-smoothedVp[i-1].point).magnitude + smoothedVp[i-1].distance;
            }
        }
        float d = smoothedVp[smoothedVp.Count-1].distance;
        // Dividing by the last cumulative distance scales dt so that the final sample has dt 1.
        for (int i=0;i<segments;++i) {
            smoothedVp[i].dt = smoothedVp[i].distance / d;
        }
        
    }

    /// <summary>
    /// Clamps an index into 0..Count-1, so neighbours before the first point or after the last
    /// point repeat that end point.
    /// </summary>
    private int bound(int pp) {
        if (pp < 0) return 0;
        if (pp >= vp.Count-1) return vp.Count-1;
        return pp;
    }

    public void GetInterpolatedPoint(float t, out Vector3 v) {
        int nearestKnown = (int)(t / delta_t);

        int p0 = nearestKnown-1; p0 = bound(p0);
        int p1 = nearestKnown; p1 = bound(p1);
        int p2 = nearestKnown + 1; p2 = bound(p2);
        int p3 = nearestKnown + 2; p3 = bound(p3);

        // With 4 points, t=0.6 gives nearestKnown 1 and at = (0.6-1/3)/(1/3) = 0.8.
        float at = (t - delta_t * (float)nearestKnown) / delta_t;

        eq(at, vp[p0], vp[p1], vp[p2], vp[p3], out v);
    }

    public void GetInterpolatedPoint2(float t, out Vector3 v) {
        int nearestKnown = 0;

        int initial = 0;
        // Finds the last point whose dt is at most t; with dt values 0, 0.25 and 1 and t = 0.5,
        // this stops at index 1.
        while (vp[initial].dt <= t && initial < vp.Count) {
            nearestKnown = initial;
            initial++;
            if (initial >= vp.Count) break;
        }

        int p0 = nearestKnown - 1; p0 = bound(p0);
        int p1 = nearestKnown; p1 = bound(p1);
        int p2 = nearestKnown + 1; p2 = bound(p2);
        int p3 = nearestKnown + 2; p3 = bound(p3);

        // Happens only at the last point, where no following segment exists to interpolate.
        if (p1 == p2) {
            v = vp[p1].point;
            return;
        }

        // In the example above, at = (0.5 - 0.25) / (1 - 0.25) = 1/3 within the segment from point
        // 1 to point 2.
        float at = (t - vp[nearestKnown].dt) / (vp[p2].dt - vp[p1].dt);
        eq(at, vp[p0], vp[p1], vp[p2], vp[p3], out v);
    }

    public void GetSmoothedPoint(float t, out Vector3 v) {
        int nearestKnown = 0;

        int initial = 0;
        while (smoothedVp[initial].dt <= t && initial < smoothedVp.Count) {
            nearestKnown = initial;
            initial++;
            if (initial >= smoothedVp.Count) break;
        }

        int p1 = nearestKnown;
        int p2 = p1 + 1;
        // Past the last sample there is no next sample, so that sample's point is returned
        // unchanged.
        if (p2 >= smoothedVp.Count) {
            v = smoothedVp[p1].point;
            return;
        }

        float at = (t - smoothedVp[nearestKnown].dt) / (smoothedVp[p2].dt - smoothedVp[p1].dt);
        v = smoothedVp[p1].point + (smoothedVp[p2].point - smoothedVp[p1].point) * at;

    }

    public int GetNumPoints() {
        return vp.Count;
    }

    public Vector3 GetPoint(int n) {
        return vp[n].point;
    }

    /// <summary>
    /// The four weights always sum to 1. At t = 0 only f2 is 1, giving p2, and at t = 1 only f3 is
    /// 1, giving p3, so the curve passes through the middle two points.
    /// </summary>
    private void eq(float t, CatmullRomPoint p1, CatmullRomPoint p2, CatmullRomPoint p3, CatmullRomPoint p4, 
    out Vector3 v) {
        float a = t * t;
        float b = a * t;
        float f1 = 0.5f * (-b + 2*a - t);
        float f2 = 0.5f * (3*b - 5*a + 2);
        float f3 = 0.5f * (-3*b + 4*a + t);
        float f4 = 0.5f * (b - a);

        v = p1.point * f1 + p2.point * f2 + p3.point * f3 + p4.point * f4;
    }
}

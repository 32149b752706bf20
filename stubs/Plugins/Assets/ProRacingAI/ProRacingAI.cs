// Stand-in for the Pro Racing AI asset: the racing line is a loop of waypoints (the scene's racing line when none is set); ProRacingAI finds the car's place along it (lap number and fraction of the lap) and steers toward the next waypoint.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface AIControlledVehicle
{
    ProRacingAI GetAI();
}

// The racing line: its waypoints, in driving order (the children of this object unless set).
public class BaseRacingLine : MonoBehaviour
{
    public Transform[] waypoints;

    public Transform[] Waypoints
    {
        get
        {
            if (waypoints == null || waypoints.Length == 0)
            {
                var list = new List<Transform>();
                foreach (Transform child in transform) list.Add(child);
                waypoints = list.ToArray();
            }
            return waypoints;
        }
    }
}

public class BaseCheckpoint : MonoBehaviour { }
public class BaseCheckpointManager : MonoBehaviour { }
public class BaseMachineLearning : MonoBehaviour { }
public class BaseStartTimeCollider : MonoBehaviour { }

[Serializable]
public class ProRacingAI
{
    [Serializable]
    public class InputParameters
    {
        public float throttle, brake, steering, handBreak;
    }

    public BaseRacingLine racingLine;
    public float maxSteerAngle = 30f;
    public float throttle = 1f;

    Rigidbody m_Body;
    int m_LapNumber;
    float m_LastFraction = -1f;
    int m_Segment;

    public void Init(Rigidbody body) { m_Body = body; }

    public int lapNumber { get { Track(); return m_LapNumber; } }

    // Fraction (0..1) of the current lap covered.
    public float trackPercentage { get { return Track(); } }

    public void GetInput(InputParameters p)
    {
        Track();
        Transform[] points = racingLine != null ? racingLine.Waypoints : null;
        p.throttle = throttle;
        p.brake = 0f;
        p.handBreak = 0f;
        p.steering = 0f;
        if (points == null || points.Length < 2 || m_Body == null) return;
        Transform car = m_Body.transform;
        Vector3 toNext = points[(m_Segment + 1) % points.Length].position - car.position;
        Vector3 local = car.InverseTransformDirection(toNext);
        float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        p.steering = Mathf.Clamp(angle / maxSteerAngle, -1f, 1f);
    }

    public void Draw() { }

    // Projects the car on the nearest segment of the line; a wrap past the first waypoint counts a lap (backward wraps undo it).
    float Track()
    {
        if (racingLine == null) racingLine = UnityEngine.Object.FindObjectOfType<BaseRacingLine>(); // unset: the scene's racing line
        Transform[] points = racingLine != null ? racingLine.Waypoints : null;
        if (points == null || points.Length < 2 || m_Body == null) return Mathf.Max(m_LastFraction, 0f);
        Vector3 pos = m_Body.transform.position;
        int n = points.Length;
        float total = 0f, best = float.MaxValue, bestAlong = 0f;
        int bestSegment = 0;
        for (int i = 0; i < n; i++)
        {
            Vector3 a = points[i].position, b = points[(i + 1) % n].position;
            Vector3 ab = b - a;
            float len = ab.magnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector3.Dot(pos - a, ab) / (len * len)) : 0f;
            float d = (a + ab * t - pos).sqrMagnitude;
            if (d < best) { best = d; bestSegment = i; bestAlong = total + len * t; }
            total += len;
        }
        m_Segment = bestSegment;
        float fraction = total > 0f ? bestAlong / total : 0f;
        if (fraction >= 1f) fraction = 0f;
        if (m_LastFraction >= 0f)
        {
            if (m_LastFraction - fraction > 0.5f) m_LapNumber++;
            else if (fraction - m_LastFraction > 0.5f) m_LapNumber--;
        }
        m_LastFraction = fraction;
        return fraction;
    }
}

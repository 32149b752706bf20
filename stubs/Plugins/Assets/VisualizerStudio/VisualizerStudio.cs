// Stand-in for Visualizer Studio: the spawned-prefab target interface and VisHelper's range conversion.
using UnityEngine;

public interface IVisPrefabSpawnedTarget
{
    void OnSpawned(float current, float previous, float difference, float adjustedDifference);
}

public static class VisHelper
{
    // Clamps value to [fromMin, fromMax] and maps it linearly onto [toMin, toMax].
    public static float ConvertBetweenRanges(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        float t = fromMax == fromMin ? 0f : Mathf.Clamp01((value - fromMin) / (fromMax - fromMin));
        return toMin + (toMax - toMin) * t;
    }
}

using System;
using UnityEngine;

/// <summary>
/// Extension helpers on Unity's Rect and Texture; all return new values and never modify their
/// input.
/// </summary>
public static class mathUtiles
{

    /// <summary>
    /// Scales position and size alike, so a rect at (10,20) of size 30x40 scaled by 2 becomes
    /// (20,40) of size 60x80.
    /// </summary>
    public static Rect Scale(this Rect bounds, float sval)
    {
        Rect ret = bounds;
        ret.x *= sval;
        ret.y *= sval;
        ret.width *= sval;
        ret.height *= sval;
        return ret;

    }

    public static Rect bounds(this Texture tex)
    {
        return new Rect(0, 0, tex.width, tex.height);
    }


    /// <summary>
    /// Compares r2's far edges against r1's xMax and yMax, so the result holds wherever r1 sits.
    /// </summary>
    public static bool Contains(this Rect r1, Rect r2)
    {
        if (r2.x < r1.x || r2.y < r1.y)
            return false;

        if (r2.width + r2.x > r1.xMax)
            return false;

        if (r2.height + r2.y > r1.yMax)
            return false;


        return true;
    }


    public static Vector2 TopLeft(this Rect rect)
    {
        return new Vector2(rect.xMin, rect.yMin);
    }

    public static Vector2 TopRight(this Rect rect)
    {
        return new Vector2(rect.xMax, rect.yMin);
    }

    public static Vector2 buttomRight(this Rect rect)
    {
        return new Vector2(rect.xMax, rect.yMax);
    }

    public static Vector2 buttomLeft(this Rect rect)
    {
        return new Vector2(rect.xMin, rect.yMax);
    }



    /// <summary>
    /// True when either rect holds a corner of the other, or the two cross; each corner is tested
    /// with Unity's point Contains, not the Rect overload above.
    /// </summary>
    public static bool Collide(this Rect r1, Rect r2)
    {
        if (r1.Contains(r2.TopLeft()))
            return true;
        if (r1.Contains(r2.buttomRight()))
            return true;
        if (r1.Contains(r2.TopRight()))
            return true;
        if (r1.Contains(r2.buttomLeft()))
            return true;

        if (r2.Contains(r1.TopLeft()))
            return true;
        if (r2.Contains(r1.buttomRight()))
            return true;
        if (r2.Contains(r1.TopRight()))
            return true;
        if (r2.Contains(r1.buttomLeft()))
            return true;
        // Crossing rects hold no corner of each other, yet overlap on both axes.
        if (r1.xMin < r2.xMax && r2.xMin < r1.xMax && r1.yMin < r2.yMax && r2.yMin < r1.yMax)
            return true;

        return false;

    }

     
    /// <summary>
    /// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
    /// </summary>
    public static int ToInt(this float value)
    {
        return (int)value;
    }





}

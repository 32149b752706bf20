/*
 * Extends WheelieV0 without new fields, so it keeps the same period layout.
 */
using UnityEngine;
public class WheelieV1 : WheelieV0
{
    public WheelieV1() {}

}

/*
 * Extends TyreBurstV01 without new fields, so it shares that stream format.
 */
using UnityEngine;
public class TyreBurstV2 : TyreBurstV01
{
    public TyreBurstV2() { }
}

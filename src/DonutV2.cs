/*
 * Extends DonutV01 without new fields, so it shares that stream format.
 */
using UnityEngine;
public class DonutV2 : DonutV01
{
    public DonutV2() {}

}

/*
 * Declares RacingLine as a concrete BaseRacingLine subclass that adds no members.
 */
using UnityEngine;


public class RacingLine : BaseRacingLine
{

}

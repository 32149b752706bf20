/*
 * Declares StartTimeCollider as a concrete BaseStartTimeCollider subclass that adds no members.
 */
using UnityEngine;


public class StartTimeCollider : BaseStartTimeCollider
{
}

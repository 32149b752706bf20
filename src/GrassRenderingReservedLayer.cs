/*
 * Exposes one static, writable layer number, defaulting to 31, Unity's highest layer index.
 */
using UnityEngine;


public class GrassRenderingReservedLayer
{
	public static int layer_num = 31;
}

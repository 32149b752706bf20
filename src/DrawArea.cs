using UnityEngine;

/// <summary>
/// A rectangle to draw into: points given in canvas coordinates (canvasMin..canvasMax) are placed
/// in min..max. DrawArea3D also moves them into the world.
/// </summary>
public class DrawArea
{
	public Vector3 min;

	public Vector3 max;

	public Vector3 canvasMin = Vector3.zero;

	public Vector3 canvasMax = Vector3.one;

	public DrawArea(Vector3 min, Vector3 max)
	{
		this.min = min;
		this.max = max;
	}

	/// <summary>x and y are normalised by the canvas, z only scaled by (max-min).z.</summary>
	public virtual Vector3 Point(Vector3 p)
	{
		return Vector3.Scale(new Vector3((p.x - canvasMin.x) / (canvasMax.x - canvasMin.x), (p.y - canvasMin.y) / (canvasMax.y - canvasMin.y), p.z), max - min) + min;
	}
}

using UnityEngine;

public class DrawArea3D : DrawArea {

	public Matrix4x4 matrix; // transforms from draw area local space to global space

	public DrawArea3D(Vector3 min, Vector3 max, Matrix4x4 matrix) : base(min, max) {
		this.matrix = matrix;
	}
	
	// Transforms from local canvas space to global space
	public override Vector3 Point(Vector3 p) {
		// Canvas coordinates are normalised to 0..1 per axis, then mapped into min..max. z is not
		// normalised, only scaled by (max-min).z. Example: canvas x 0..100, p.x 25, min.x 2, max.x
		// 6 gives 3. canvasMin and canvasMax must differ in x and y.
		return matrix.MultiplyPoint3x4(Vector3.Scale(new Vector3((p.x-canvasMin.x)/(canvasMax.x-canvasMin.x),(p.y-canvasMin.y)/(canvasMax.y-canvasMin.y),p.z),max-min)+min);
	}
}

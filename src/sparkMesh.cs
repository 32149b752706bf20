using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sparks drawn as small quads in one mesh: Emit throws sparks from a point, they fly up and out,
/// fall and fade out after their life time.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class sparkMesh : MonoBehaviour
{
	public int maxSparks = 100;

	public float life = 0.4f;

	public float speed = 3f;

	public float size = 0.05f;

	private class Spark
	{
		public Vector3 position;
		public Vector3 velocity;
		public float age;
	}

	private List<Spark> sparks = new List<Spark>();

	private Mesh mesh;

	public void Emit(Vector3 point, int count)
	{
		for (int i = 0; i < count && sparks.Count < maxSparks; i++)
		{
			Spark s = new Spark();
			s.position = point;
			s.velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(0.5f, 1.5f), Random.Range(-1f, 1f)) * speed;
			sparks.Add(s);
		}
	}

	void Update()
	{
		float dt = Time.deltaTime;
		for (int i = sparks.Count - 1; i >= 0; i--)
		{
			Spark s = sparks[i];
			s.age += dt;
			if (s.age >= life)
			{
				sparks.RemoveAt(i);
				continue;
			}
			s.velocity += Vector3.down * 9.8f * dt;
			s.position += s.velocity * dt;
		}
		BuildMesh();
	}

	/// <summary>Each spark is a quad along its direction of flight, in this object's space.</summary>
	private void BuildMesh()
	{
		if (mesh == null)
		{
			mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;
		}
		mesh.Clear();
		Vector3[] vertices = new Vector3[sparks.Count * 4];
		int[] triangles = new int[sparks.Count * 6];
		for (int i = 0; i < sparks.Count; i++)
		{
			Spark s = sparks[i];
			Vector3 p = transform.InverseTransformPoint(s.position);
			Vector3 tail = transform.InverseTransformPoint(s.position - s.velocity * 0.02f);
			Vector3 side = Vector3.Cross((p - tail).normalized, Vector3.up) * size * (1f - s.age / life);
			vertices[i * 4] = p - side;
			vertices[i * 4 + 1] = p + side;
			vertices[i * 4 + 2] = tail + side;
			vertices[i * 4 + 3] = tail - side;
			triangles[i * 6] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 1;
			triangles[i * 6 + 2] = i * 4 + 2;
			triangles[i * 6 + 3] = i * 4;
			triangles[i * 6 + 4] = i * 4 + 2;
			triangles[i * 6 + 5] = i * 4 + 3;
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}

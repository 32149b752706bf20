using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a mesh of the track where cones, portals and pickups may be placed. With locators in the
/// scene a spawn point is taken on one of their meshes instead of the spawn square.
/// </summary>
public class ConeLocator : MonoBehaviour
{
	public static List<ConeLocator> all = new List<ConeLocator>();

	private void Awake()
	{
		all.Add(this);
	}

	private void OnDestroy()
	{
		all.Remove(this);
	}

	/// <summary>
	/// Moves point to a random place on a locator's mesh and sets normal to the surface there; false,
	/// with both unchanged, when the locator has no mesh. With the scene parameter "UseOneLocator"
	/// the room's "ConeLocatorIndex" picks the locator (ShowGameOverAction moves it on each round),
	/// otherwise a random one is used.
	/// </summary>
	public static bool GetPointOnMesh(ref Vector3 point, ref Vector3 normal)
	{
		if (all.Count == 0)
		{
			return false;
		}
		int index = Random.Range(0, all.Count);
		if (SceneParameters.ParamExist("UseOneLocator"))
		{
			index = 0;
			if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey("ConeLocatorIndex"))
			{
				index = (int)PhotonNetwork.room.customProperties["ConeLocatorIndex"] % all.Count;
			}
		}
		return all[index].GetPoint(ref point, ref normal);
	}

	/// <summary>A random point of a random triangle, in world space.</summary>
	private bool GetPoint(ref Vector3 point, ref Vector3 normal)
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter != null ? filter.sharedMesh : null;
		if (mesh == null)
		{
			return false;
		}
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		if (vertices == null || triangles == null || triangles.Length < 3)
		{
			return false;
		}
		int t = Random.Range(0, triangles.Length / 3) * 3;
		Vector3 a = vertices[triangles[t]];
		Vector3 b = vertices[triangles[t + 1]];
		Vector3 c = vertices[triangles[t + 2]];
		// Folding the square into the triangle keeps the points evenly spread over it.
		float u = Random.Range(0f, 1f);
		float v = Random.Range(0f, 1f);
		if (u + v > 1f)
		{
			u = 1f - u;
			v = 1f - v;
		}
		Vector3 local = a + (b - a) * u + (c - a) * v;
		point = transform.TransformPoint(local);
		Vector3 n = Vector3.Cross(transform.TransformDirection(b - a), transform.TransformDirection(c - a)).normalized;
		// Surfaces are walked on from above, so the normal is made to point up.
		if (Vector3.Dot(n, Vector3.up) < 0f)
		{
			n = -n;
		}
		normal = n;
		return true;
	}
}

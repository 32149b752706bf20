using UnityEngine;

public partial class PortalSpawner
{
	/// <summary>
	/// Where a portal can stand when looking from start along direction, up to maxDistance away. With
	/// allowWall a wall (layerWall) hit on the way is used: normal and wallVector are its normal.
	/// Otherwise the search stops before any obstacle (layerMask) and drops onto the ground
	/// (layerGround): normal is the ground's normal and wallVector zero. When no ground is found a
	/// random point of the map is used with the cone spawn point's up.
	/// </summary>
	Vector3 GetValidPointFrom(Vector3 start, Vector3 direction, float maxDistance, bool allowWall, out Vector3 normalVector, out Vector3 wallVector)
	{
		RaycastHit hit;
		wallVector = Vector3.zero;
		direction = direction.normalized;

		if (allowWall && Physics.Raycast(start, direction, out hit, maxDistance, layerWall))
		{
			normalVector = hit.normal;
			wallVector = hit.normal;
			return hit.point;
		}

		float distance = maxDistance;
		// Stops one unit short of an obstacle so the portal does not stand inside it.
		if (Physics.Raycast(start, direction, out hit, maxDistance, layerMask))
		{
			distance = Mathf.Max(0f, (hit.point - start).magnitude - 1f);
		}
		Vector3 above = start + direction * distance + Vector3.up * 50f;
		if (Physics.Raycast(above, Vector3.down, out hit, 200f, layerGround))
		{
			normalVector = hit.normal;
			return hit.point;
		}

		normalVector = session.coneSpawnPoint != null ? session.coneSpawnPoint.up : Vector3.up;
		return getRandomPointOnMap();
	}
}

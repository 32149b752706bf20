using UnityEngine;

internal class TestBallSpawnScalar : MonoBehaviour, IVisPrefabSpawnedTarget
{
	public void OnSpawned(float current, float previous, float difference, float adjustedDifference)
	{
		// Maps 0.05–0.2 onto a scale of 4–16, so for example 0.125 gives 10.
		float newScale = VisHelper.ConvertBetweenRanges(	adjustedDifference,0.05f, 0.2f,				// Clamp input to expected range of the data being coming in
															4.0f, 16.0f);							// convert to the new desired range
		gameObject.transform.localScale = new Vector3(newScale, newScale, newScale);
	}
}

using System;
using UnityEngine;

/// <summary>
/// Simple script that will create prefabs on Awake.
/// </summary>
public class CreateOnAwake : MonoBehaviour
{
	[Serializable]
	public class prefabRef
	{
		public GameObject prefab;
		public bool toMainRoot;
		// Read-write.

		public GameObject instance;
		// Read-only.

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localRotation = Vector3.zero;
		public Vector3 localScale = Vector3.one;
	}

	public prefabRef[] prefabs = new prefabRef[0];

	public void Awake ()
	{
		if (!enabled)
			return;

		// An entry with an instance already set is skipped, so calling Awake again creates no
		// duplicates.
		foreach (prefabRef prefab in prefabs) {
			if (prefab.instance != null)
				continue;
			// Already created

			if (prefab.prefab == null)
				continue;

			// This placeholder is overwritten on the next line right away.
			prefab.instance = this.gameObject;

			// Create the prefab
			GameObject obj = prefab.instance = Instantiate (prefab.prefab) as GameObject;
			obj.name = prefab.prefab.name;

			// Setup its parent and local position, rotation and scale
			if(!prefab.toMainRoot)
			{
				obj.transform.parent = this.transform;
				obj.transform.localPosition = prefab.localPosition;
				obj.transform.localRotation = Quaternion.Euler (prefab.localRotation);
				obj.transform.localScale = prefab.localScale;
			}
			else
			{
				// A toMainRoot instance stays at the scene root with its prefab transform. The
				// local offsets in the entry are not applied.
				obj.name = "_inst_" + obj.name;
			}
		}
	}
}

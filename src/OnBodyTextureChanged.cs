/*
 * Swaps materials on child meshes when the body texture changes. ChangeBodyTo applies, in list
 * order, every Change whose onChangeTo equals the given name. For each Change, apply finds the
 * child renderers whose names contain meshName and puts a new copy of newMaterial into slot
 * matIndex. It then asks any CubemapSetter on that mesh to assign its cubemap again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One configured swap: which body texture triggers it, a substring of the renderer names, a
/// material slot and the replacement material.
/// </summary>
[System.Serializable]
public class Change
{
    public string onChangeTo;
    public string meshName;
    public int matIndex;
	public Material newMaterial;
    public Color color;

}

public class OnBodyTextureChanged : MonoBehaviour
{
    public List<Change> changes;

    MeshRenderer[] renderers;
	// Use this for initialization
	void Start()
	{
		// getMeshs also fills the cache, so ChangeBodyTo works even if it runs before Start.
		if (renderers == null)
			renderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
	
	}

	

    public void ChangeBodyTo(string bodyTexture)
    {
        for(int i=0;i<changes.Count;i++)
        {
            if (changes[i].onChangeTo == bodyTexture)
            {
                apply(changes[i]);
            }
        }
    }

    void apply(Change c)
    {
        try
        {
            List<MeshRenderer> meshs = getMeshs(c.meshName);

            for (int i = 0; i < meshs.Count; i++)
            {
                // A Change with no newMaterial matches meshes but changes nothing.
                if (c.newMaterial != null)

                {
                    Material[] mats = meshs[i].materials;

                    // Each mesh gets its own copy of the material. A matIndex past the array
                    // throws, which the catch logs, leaving earlier meshes already changed.
                    mats[c.matIndex] = new Material(c.newMaterial);

                    meshs[i].materials = mats;
                    CubemapSetter cubemapSetter = meshs[i].GetComponent<CubemapSetter>();
                    if (cubemapSetter != null)
                        cubemapSetter.AssignCubemap();
                }

            }
        }
        catch(System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    List<MeshRenderer> getMeshs(string name)
    {
        List<MeshRenderer> ret = new List<MeshRenderer>();

        if (renderers == null)
            renderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < renderers.Length; i++)
            if (renderers[i].name.Contains(name))
                ret.Add(renderers[i]);

        return ret;
    }
}

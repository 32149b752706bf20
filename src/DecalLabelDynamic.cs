using UnityEngine;

using Edelweiss.DecalSystem;

public class DecalLabelDynamic : MonoBehaviour
{
	public Color32 Color;
	public string Text;

   public Transform Position;

    /// <summary>
    /// This 'decalsPrefab' variable is linked in the 'scene inspector'.
    /// </summary>
    public GameObject decalsPrefab;

    private DS_Decals m_Decals;                      // The decals script if the 'decalsPrefab' can be instantiated.
    private Matrix4x4 m_WorldToDecalsMatrix;         // For speed improvements.

    private DecalsMesh m_DecalsMesh;                 // This is a mixed mesh.
    private DecalsMeshCutter m_DecalsMeshCutter;     // This class is needed to cut the decals at plane borders.

    // This list stores the decal projectors (center of a decal).
    private System.Collections.Generic.List<DecalProjector> m_DecalProjectors = new System.Collections.Generic.List<DecalProjector>();
    public float Scale=0.2f;
    public float Depth=1.2f;
    private float decalProjectorOffset = 0.5f;
    private Vector3 decalScale = new Vector3(20.2f, 20f, 20.2f);
    private float cullingAngle = 180.0f;            // 0.0 = Min | 180 = Max
    private float meshOffset = 0.001f;              // The lesser the sharper will be the shadow.

    private int m_UVRectangleIndex = 0;             // The textures are stored as subtextures inside a material atlas. This is the index of the subtexture.

    #region METHODS

    private string lastText;
    private float lastScale = 0;
    Material material;
    // The Start method is called by the .NET / Mono framework when this script is active.
    void Start()
    {
			GameObject go = Instantiate(decalsPrefab) as GameObject;
            m_Decals = go.GetComponentInChildren<DS_Decals>();
            if (m_Decals == null)
            {
                Debug.LogError("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
                return;
            }
			// Decals sit at this object's origin with unit scale before the world-to-decals matrix
			// is cached.
			m_Decals.transform.parent=transform;
			m_Decals.transform.localPosition=Vector3.zero;
			m_Decals.transform.localScale=Vector3.one;

            m_DecalsMesh = new DecalsMesh(m_Decals);
            m_DecalsMeshCutter = new DecalsMeshCutter();
            m_WorldToDecalsMatrix = m_Decals.CachedTransform.worldToLocalMatrix;





    }

    // The Update is called by the .NET / Mono framework per frame.
	void Update()
	{
		if (DecalLabelRenderer.Instance () != null) 
		{
			// Redraws only when Text or Scale has changed since the last request. It needs a
			// renderer instance and a Position. Text must not be null, or Equals throws.
			if(!Text.Equals(lastText)|| lastScale!=Scale)
				if(Position!=null)
			{
				lastText=Text;
					lastScale=Scale;
					DecalLabelRenderer render = DecalLabelRenderer.Instance();
					if(render!=null)
							render.RenderText(Text,
							                         new DecalLabelRenderer.LabelTextureReady(AddDecalProjector));
					
				}

			

		}

	}






    private void AddDecalProjector(RenderTexture texture)
    {
				Texture2D t = new Texture2D (texture.width, texture.height, TextureFormat.ARGB32, false);
		RenderTexture.active = texture;
		t.ReadPixels (new Rect (0.0f, 0.0f, texture.width, texture.height), 0, 0);
				t.Apply();

		RenderTexture.active=null;
				Color32[] pixels = t.GetPixels32();
		for(int i=0;i<pixels.Length;i++)
		{
		        // The rendered label's red channel becomes the alpha mask and the colour becomes
		        // Color. A pixel with red 255 shows fully in Color, and red 0 is transparent.
		        pixels[i].a=pixels[i].r;
		        pixels[i].r=Color.r;
		        pixels[i].g=Color.g;
		        pixels[i].b=Color.b;
		}
				t.SetPixels32(pixels);

        t.Apply(false);
						Material newMaterial = new Material (m_Decals.CurrentMaterial); 
						newMaterial.mainTexture= t;
						// The old material and its texture are destroyed only after the new
						// material is built, because newMaterial is copied from
						// m_Decals.CurrentMaterial, which is that old material.
						if (material != null)
						{
							Destroy(material.mainTexture);
							Destroy(material);
						}
						material = newMaterial;
						m_Decals.CurrentMaterial = material;



				// Size follows the texture in pixels, with Depth as the projection depth. A 100 x
				// 40 label at Scale 0.2 gives a 20 x 8 decal.
				decalScale = new Vector3(t.width * Scale, Depth, t.height * Scale);


        Transform dt = Position;
		
		// Only one projector is kept, so the previous label is removed before the new one is
		// added.
		if (m_DecalProjectors.Count >= 1) // If there are already inserted decals.
        {
			DecalProjector pj=m_DecalProjectors [0];
			m_DecalProjectors.RemoveAt (0);
			m_DecalsMesh.RemoveProjector (pj);
        }
        

        Vector3 decalProjectorPos = dt.transform.position;

        // Now we can build the decal projector.
        Vector3 upVector = dt.transform.up;
        Vector3 forwardVector = -dt.transform.forward;
        Quaternion decalProjectorRot = Quaternion.LookRotation(upVector, forwardVector);

        // The decal is cut onto this object's own mesh, and the MeshCollider's mesh wins over the
        // MeshFilter's. Without either, the material is still swapped but no projector is added.
        MeshCollider mCol = GetComponent<MeshCollider>();
        MeshFilter mFilter = GetComponent<MeshFilter>();
        if (mCol != null || mFilter != null)
        {
            Mesh mesh = null;
            if (mCol != null)
                mesh = mCol.sharedMesh;
            else if (mFilter != null)
                mesh = mFilter.sharedMesh;

            if (mesh != null)
            {
                // Every decal projector stores all the data about a decal, namely position, scale, rotation, which texture is used and so on.
                DecalProjector decalProjector = new DecalProjector(decalProjectorPos, decalProjectorRot, decalScale, cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
                m_DecalProjectors.Add(decalProjector);
                m_DecalsMesh.AddProjector(decalProjector);

                Matrix4x4 worldToLocal = this.renderer.transform.worldToLocalMatrix;
                Matrix4x4 localToWorld = this.renderer.transform.localToWorldMatrix;
                m_DecalsMesh.Add(mesh, worldToLocal, localToWorld);

                // Order matters: projector and target mesh go in first, then cutting at plane
                // borders, vertex offset and the upload to the decals renderer.
                m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);
                m_DecalsMesh.OffsetActiveProjectorVertices();
                m_Decals.UpdateDecalsMeshes(m_DecalsMesh);
            }
        }
    }





    #endregion
}

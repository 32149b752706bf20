// Stand-in for Unity's renderers, Mesh, MeshFilter and BoneWeight: plain data (materials, meshes); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials => m_Materials;
        public Material[] materials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        // Like Unity, a renderer without a material answers with a default one.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null) sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Default-Material" };
                return m_Materials[0];
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        public readonly List<Vector3> positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index) positions.Add(Vector3.zero);
            positions[index] = position;
        }
        public void SetWidth(float start, float end) { }
    }

    public class TrailRenderer : Renderer { }

    public class Projector : Behaviour
    {
        public Material material { get; }
    }

    public class LensFlare : Behaviour { }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }
        public float weight0 { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        /// <summary>
        /// Always 1 in this stub; Unity reports the mesh's actual submesh count.
        /// </summary>
        public int subMeshCount { get; } = 1;

        public void Clear()
        {
            vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; boneWeights = new BoneWeight[0];
        }

        /// <summary>
        /// Does nothing here; Unity recomputes the mesh's normals from its triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void Optimize() { }

        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        // Unity gives the filter its own copy on first access; here the filter's mesh is its shared mesh.
        public Mesh mesh
        {
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set => sharedMesh = value;
        }
    }
}

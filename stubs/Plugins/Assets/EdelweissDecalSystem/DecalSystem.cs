// Stand-in for the Edelweiss Decal System: DS_Decals holds its material; DecalsMesh, DecalsMeshCutter and DecalProjector take the calls and build no mesh here.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class DS_Decals : MonoBehaviour
    {
        public Material CurrentMaterial { get; set; }
        public Transform CachedTransform => transform;

        public void UpdateDecalsMeshes(DecalsMesh decalsMesh) { }
    }

    public class DecalProjector
    {
        public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex) { }
    }

    public class DecalsMesh
    {
        public DecalsMesh(DS_Decals decals) { }

        public void AddProjector(DecalProjector projector) { }
        public void RemoveProjector(DecalProjector projector) { }
        public void Add(Mesh mesh, Matrix4x4 worldToMeshMatrix, Matrix4x4 meshToWorldMatrix) { }
        public void OffsetActiveProjectorVertices() { }
    }

    public class DecalsMeshCutter
    {
        public void CutDecalsPlanes(DecalsMesh decalsMesh) { }
    }
}

// Stand-in for the Edelweiss Decal System: DS_Decals, DecalsMesh, DecalsMeshCutter and DecalProjector hold the projectors, meshes and material they are given.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class DS_Decals : MonoBehaviour
    {
        public Material CurrentMaterial { get; set; }
        public Transform CachedTransform => transform;
        public DecalsMesh lastDecalsMesh;

        public void UpdateDecalsMeshes(DecalsMesh decalsMesh) { lastDecalsMesh = decalsMesh; }
    }

    public class DecalProjector
    {
        public Vector3 Position, Scale;
        public Quaternion Rotation;
        public float CullingAngle, MeshOffset;
        public int UV1RectangleIndex, UV2RectangleIndex;

        public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex)
        {
            Position = position; Rotation = rotation; Scale = scale;
            CullingAngle = cullingAngle; MeshOffset = meshOffset;
            UV1RectangleIndex = uv1RectangleIndex; UV2RectangleIndex = uv2RectangleIndex;
        }
    }

    public class DecalsMesh
    {
        public readonly DS_Decals decals;
        public readonly List<DecalProjector> Projectors = new List<DecalProjector>();
        public readonly List<Mesh> Meshes = new List<Mesh>();
        public int cuts, offsets;

        public DecalsMesh(DS_Decals decals) { this.decals = decals; }

        public void AddProjector(DecalProjector projector) { Projectors.Add(projector); }
        public void RemoveProjector(DecalProjector projector) { Projectors.Remove(projector); }
        public void Add(Mesh mesh, Matrix4x4 worldToMeshMatrix, Matrix4x4 meshToWorldMatrix) { Meshes.Add(mesh); }
        public void OffsetActiveProjectorVertices() { offsets++; }
    }

    public class DecalsMeshCutter
    {
        public void CutDecalsPlanes(DecalsMesh decalsMesh) { decalsMesh.cuts++; }
    }
}

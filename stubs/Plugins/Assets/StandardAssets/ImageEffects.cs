// Stand-in for Unity Standard Assets and wiki scripts (image effects, MirrorReflection, DontGoThroughThings, MeshCombineUtility): components that hold the values the game sets.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public float focalLength = 10f;
}

public class ColorCorrectionEffect : MonoBehaviour { }
public class Generate2DReflection : MonoBehaviour { }
public class GlowEffectThreshold_26 : MonoBehaviour { }
public class MotionBlurEdge : MonoBehaviour { }
public class NoiseEffect : MonoBehaviour { }

public class MotionBlur : MonoBehaviour
{
    public float blurAmount = 0.8f;
}

public class MirrorReflection : MonoBehaviour
{
    public float m_ClipPlaneOffset = 0.07f;
}

public class DontGoThroughThings : MonoBehaviour
{
    public Vector3 previousPosition;
}

public static class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    // The combined mesh is a placeholder named after the meshes it stands for.
    public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
    {
        var mesh = new Mesh();
        mesh.name = "Combined Mesh (" + combines.Length + ")";
        return mesh;
    }
}

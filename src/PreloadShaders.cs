/*
 * Builds one small double-sided quad mesh and, for each listed shader name, a child object that
 * draws that mesh with a new material using that shader. Every child shares the single mesh and
 * sits at this object's origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreloadShaders : MonoBehaviour {

    public List<string> shaders;

    void Awake() {
        Mesh rectangleMesh = new Mesh();
        rectangleMesh.name = "generated rectangle";

        // The triangles use vertices 0 to 3 in both windings, so the 2x2 square shows from either
        // side.
        rectangleMesh.vertices = new Vector3[] { new Vector3(-1, -1, 0.01f), new Vector3(-1, 1, 0.01f), new Vector3(1, 1, 0.01f), new Vector3(1, -1, 0.01f),
            new Vector3(-1, -1, -0.01f), new Vector3(-1, 1, -0.01f), new Vector3(1, 1, -0.01f), new Vector3(1, -1, -0.01f) };
        rectangleMesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0),
            new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        rectangleMesh.triangles = new int[] { 0, 1, 2, 2, 3, 0, 0, 2, 1, 2, 0, 3 };
        rectangleMesh.RecalculateNormals();
        rectangleMesh.RecalculateBounds();

        for (int i = 0; i < shaders.Count; i++) {
            // Each name must resolve to a shader in the build, because the child is named after
            // the shader that was found.
            Shader shader = Shader.Find(shaders[i]);

            GameObject go = new GameObject(shader.name);
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.mesh = rectangleMesh;

            Material mat = new Material(shader);
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material = mat;

            // With local position zero and unit scale, all quads overlap at this object's
            // position.
            go.transform.parent = this.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
    }
}

/*
 * Merges the meshes of the MeshFilters under this object into one skinned mesh. Each part gets its
 * own bone, so the parts keep their placement while a single SkinnedMeshRenderer draws them.
 * Setting combineChildren, in the editor or at play time, makes the next Update run AddGameObject
 * and then CombineMeshes, and then clear the flag. AddGameObject appends to meshes, transforms and
 * gameObjects together, so one index picks the same part's mesh, original transform and bone in
 * all three.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CombineSkinnedMeshes : MonoBehaviour {

    public bool combineChildren;

    List<UnityEngine.Transform> transforms;
    List<UnityEngine.GameObject> gameObjects;
    public UnityEngine.Material partMat;

    private Mesh mesh;
    private Mesh newMesh;

    private SkinnedMeshRenderer _renderer;

    private List<int> triangles;
    private List<Vector3> vertices;

    private List<Vector2> uv;
    private List<BoneWeight> weights;
    private List<Mesh> meshes;
    private GameObject trash;
	// Use this for initialization
	void Start () {
        // Runs in edit mode too because of ExecuteInEditMode, so the lists exist before the flag
        // is first set.
        gameObjects = new List<GameObject>();
        mesh = new Mesh();
        newMesh = new Mesh();
        meshes = new List<Mesh>();
        transforms = new List<Transform>();
	}
    private void AddGameObject() {
        // Includes any MeshFilter on this object itself. Each original is deactivated so only the
        // combined mesh shows.
        MeshFilter[] originalMeshFilter = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter f in originalMeshFilter) {
            meshes.Add(f.sharedMesh);
            transforms.Add(f.transform);
            // This empty object becomes the part's bone in CombineMeshes.
            GameObject newGO = new GameObject(f.gameObject.name);
            gameObjects.Add(newGO);
            f.gameObject.SetActive(false);
        }
    }
    private void CombineMeshes() {
        triangles = new List<int>();
        vertices = new List<Vector3>();

        uv = new List<Vector2>();
        weights = new List<BoneWeight>();
        int n_bones = 0;
        int index = 0;
        BoneWeight[] boneWeight = new BoneWeight[n_bones];
        newMesh = new Mesh();
        int baseTris = 0;

        int goIndex = 0;
        Transform[] myBones = new Transform[gameObjects.Count];
        Matrix4x4[] myBp = new Matrix4x4[gameObjects.Count];
        Mesh[] meshesToCombine = meshes.ToArray();

        foreach (Mesh m in meshesToCombine) {

            foreach (Vector3 v in m.vertices)
                vertices.Add(v);

            foreach (Vector2 uvIndex in m.uv)
                uv.Add(uvIndex);

            foreach (int tri in m.triangles) {
                // Offsets indices by the vertices already added: if the first part has 24
                // vertices, the second part's index 0 becomes 24.
                triangles.Add(tri + baseTris);
            }

            // n_bones holds this part's vertex count, so every vertex gets a weight of 1 on bone
            // goIndex.
            n_bones = m.vertices.Length;

            index = 0;
            boneWeight = new BoneWeight[n_bones];
            index = 0;
            for (; index < n_bones; index++) {
                boneWeight[index].boneIndex0 = goIndex;
                boneWeight[index].weight0 = 1;
                weights.Add(boneWeight[index]);
            }

            newMesh.vertices = vertices.ToArray();
            newMesh.uv = uv.ToArray();

            baseTris = vertices.Count;


            //add game object => with combiner
            myBones[goIndex] = gameObjects[goIndex].transform;
            myBones[goIndex].parent = transform;
            myBones[goIndex].localRotation = Quaternion.identity;
            myBones[goIndex].localPosition = Vector3.zero;
            // The bind pose is taken while the bone sits at the combiner's origin, before the
            // copied pose is applied below, so each part's vertices start where its original
            // child stood.
            myBp[goIndex] = myBones[goIndex].worldToLocalMatrix * transform.localToWorldMatrix;

            // Copies the child's world pose, so the part lands correctly at any nesting depth.
            gameObjects[goIndex].transform.position = transforms[goIndex].position;
            gameObjects[goIndex].transform.rotation = transforms[goIndex].rotation;
            // Divides out the combiner's own scale so the bone's world scale matches the original.
            // A child with lossy scale 2 under a combiner of 0.5 gets a local scale of 4.
            gameObjects[goIndex].transform.localScale = Vector3.Scale(transforms[goIndex].lossyScale,
                new Vector3(1f / transform.lossyScale.x, 1f / transform.lossyScale.y, 1f / transform.lossyScale.z));

            goIndex++;
        }

        // Set after the loop, once the vertex array holds every part, since Unity rejects triangle
        // indices past the vertex count.
        newMesh.triangles = triangles.ToArray();
        newMesh.RecalculateNormals();

        // boneWeights must match the vertex count and bindposes the bone count, and the loop keeps
        // both in step.
        newMesh.boneWeights = weights.ToArray();
        newMesh.bindposes = myBp;
        newMesh.RecalculateBounds();
        newMesh.Optimize();


        mesh.Clear();
        mesh = newMesh;


        _renderer = GetComponent<SkinnedMeshRenderer>();

        if (_renderer == null) {
            gameObject.AddComponent<SkinnedMeshRenderer>();
            _renderer = GetComponent<SkinnedMeshRenderer>();
        }

        // Bone order follows boneIndex0, so bone i drives the vertices of part i.
        _renderer.bones = myBones;
        _renderer.material = partMat;
        _renderer.sharedMesh = mesh;
    }

    // Update is called once per frame
    void Update () {
        if (combineChildren) {
            AddGameObject();
            CombineMeshes();
            combineChildren = false;
        }

	}
}

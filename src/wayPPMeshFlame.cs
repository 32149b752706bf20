/*
 * Builds a ribbon mesh along this object's waypoint children and rebuilds it in Update and in the
 * editor gizmo pass. With checkScore on, only the leading segments that wayPointsPath has scored
 * are drawn, and segments with lower scores stand taller. Each segment becomes two quads standing
 * out on either side of the path line. Joints use averaged directions so that neighbouring
 * segments meet.
 */
using UnityEngine;

[RequireComponent(typeof(wayPointsPath))]
public class wayPPMeshFlame : MonoBehaviour
{

    public Material material;

    public float width = 1;

    public float height = 1;

    public float maxUValue = 1;

    public float vFactor = 1;

    public Vector3 flameOffset = Vector3.zero;

    private float lastPathLength = 0;

    private wayPointsPath wpp;

    public bool checkScore = true;

    public int lastPathCount = 0;

    void Start()
    {

        // MeshFilter and MeshRenderer are added only when no MeshFilter exists; generateMesh needs
        // the filter.
        if (GetComponent<MeshFilter>() == null)
        {
            Mesh mesh = new Mesh();
            mesh.name = "testMesh";
            mesh.Clear();
            MeshFilter mf = (MeshFilter)this.gameObject.AddComponent(typeof(MeshFilter));
            mf.mesh = mesh;
            MeshRenderer mRend = (MeshRenderer)this.gameObject.AddComponent(typeof(MeshRenderer));
            mRend.renderer.material = material;
        }
        wpp = base.GetComponent<wayPointsPath>();
    }

    private float getPathLength()
    {
        if (transform.childCount < 2)
        {
            return 0;
        }
        float pLength = 0;
        Transform currentTransform = transform.GetChild(0);
        for (int i = 1; i < transform.childCount; i++)
        {
            Transform tr = transform.GetChild(i);
            pLength += Vector3.Distance(currentTransform.position, tr.position);
            currentTransform = tr;
        }
        return pLength;
    }

    private int getPathCount()
    {
        if (transform.childCount < 2)
        {
            return 0;
        }
        int pathCount = 0;
        
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            if (wpp != null) {
                if (wpp.getLineScore(i) < 0) {
                    break;
                }
            }
            pathCount++;
        }


        return pathCount;
    }

    private void generateMesh() {

        if (transform.childCount < 2)
        {
            return;
        }
        int pathCount = 0;

        if (checkScore)
        {
            pathCount = getPathCount();
            // A new score on an already counted segment causes no redraw. Both counts start at 0,
            // so nothing is built until the first segment is scored.
            if (pathCount == lastPathCount) {
                return;
            }
            lastPathCount = pathCount;
        }
        else
        {
            // With scoring off, the mesh is rebuilt on every call and covers all childCount - 1
            // segments.
            lastPathCount = transform.childCount;
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();

        // Each segment uses 4 triangles, or 12 vertices. With scoring on the loop fills
        // lastPathCount * 12 entries; otherwise it fills (lastPathCount - 1) * 12 and the unused tail stays at zero.
        int planeCount = lastPathCount * 12;

        Vector3[] newVertices = new Vector3[planeCount];
        int[] newTrangles = new int[planeCount];
        Vector2[] newUV = new Vector2[planeCount];

        Transform currentTransform = transform.GetChild(0);


        int currentOffset = 0;
        float u1 = 0;
        float u2 = 0;
        float lScore = 0;
        for (int i = 1; i < (checkScore ? lastPathCount + 1 : lastPathCount); i++)
        {

            

            if (checkScore) {
                // lScore is the complement of the line score, halved below 0.9. A line score of
                // 0.3 gives 0.7 and then 0.35, while 0.05 gives 0.95 unchanged.
                lScore = 1 - wpp.getLineScore(i - 1);
            }
            else {
                lScore = 1;
            }
            
            if (lScore < 0.9)
            {
                lScore = lScore / 2;
            }
            // u2 eases halfway toward lScore each segment, so starting at 0 with lScore 1 it
            // becomes 0.5, then 0.75. It scales both height and width.
            u2 = Mathf.Lerp(u2, lScore, 0.5f);

            Transform tr1 = transform.GetChild(i);

            // diffUn points from the next waypoint back to this one. Turning it 90 degrees about
            // up gives the side frame at the segment's start (q2) and end (q3).
            Vector3 diffUn = currentTransform.position - tr1.position;
            Quaternion q = Quaternion.LookRotation(diffUn);
            Quaternion q2 = q * Quaternion.AngleAxis(90, Vector3.up);
            Quaternion q3 = q2;
            if (i < transform.childCount - 1)
            {
                Vector3 diff2 = tr1.position - transform.GetChild(i + 1).position;
                Quaternion q1 = Quaternion.LookRotation(diff2);
                q3 = Quaternion.Lerp(q, q1, 0.5f) * Quaternion.AngleAxis(90, Vector3.up);
            }

            // From the second segment on, the start frame averages the same two directions the
            // previous segment used for its end frame, so joints share one orientation.
            if (i > 1)
            {
                Vector3 diff = (transform.GetChild(i - 2).position - currentTransform.position);
                Quaternion q3_ = Quaternion.LookRotation(diff);
                q2 = Quaternion.Lerp(q, q3_, 0.5f) * Quaternion.AngleAxis(90, Vector3.up);
            }

            // The u texture coordinate grows by the squared segment length times vFactor, so a
            // 2-unit segment adds 4 × vFactor.
            float deltaMagnitude = diffUn.sqrMagnitude;
            float u2_temp = u1 + deltaMagnitude * vFactor;

            Vector3 yHVectorP = q2 * (Vector3.up * height * u2);
            Vector3 yHVectorp1 = q3 * (Vector3.up * height * u2);
            Vector3 xWVectorP = q2 * (Vector3.forward * -width * u2);
            Vector3 xWVectorp1 = q3 * (Vector3.forward * -width * u2);

            Vector3 PX = yHVectorP + xWVectorP;
            Vector3 p1X = yHVectorp1 + xWVectorp1;

            // Base vertices lie on the path line plus flameOffset. Top vertices are lifted by
            // height and pushed sideways by width, both scaled by u2; v runs from 0 at the base to
            // maxUValue at the top.
            newVertices[currentOffset] = currentTransform.position + PX + flameOffset;
            newVertices[currentOffset + 1] = tr1.position + p1X + flameOffset;
            newVertices[currentOffset + 2] = currentTransform.position + flameOffset;

            // These indices are written in reverse order while the mirrored pair uses forward
            // order, so the two sides get opposite winding.
            newTrangles[currentOffset + 2] = currentOffset;
            newTrangles[currentOffset + 1] = currentOffset + 1;
            newTrangles[currentOffset + 0] = currentOffset + 2;

            newUV[currentOffset] = new Vector2(u1, maxUValue);
            newUV[currentOffset + 1] = new Vector2(u2_temp, maxUValue);
            newUV[currentOffset + 2] = new Vector2(u1, 0);

            currentOffset += 3;

            newVertices[currentOffset] = tr1.position + p1X + flameOffset;
            newVertices[currentOffset + 1] = tr1.position + flameOffset;
            newVertices[currentOffset + 2] = currentTransform.position + flameOffset;

            newTrangles[currentOffset + 2] = currentOffset;
            newTrangles[currentOffset + 1] = currentOffset + 1;
            newTrangles[currentOffset + 0] = currentOffset + 2;

            newUV[currentOffset] = new Vector2(u2_temp, maxUValue);
            newUV[currentOffset + 1] = new Vector2(u2_temp, 0);
            newUV[currentOffset + 2] = new Vector2(u1, 0);

            currentOffset += 3;

            PX = yHVectorP - xWVectorP;
            p1X = yHVectorp1 - xWVectorp1;

            newVertices[currentOffset] = currentTransform.position + PX + flameOffset;
            newVertices[currentOffset + 1] = tr1.position + p1X + flameOffset;
            newVertices[currentOffset + 2] = currentTransform.position + flameOffset;

            newTrangles[currentOffset] = currentOffset;
            newTrangles[currentOffset + 1] = currentOffset + 1;
            newTrangles[currentOffset + 2] = currentOffset + 2;

            newUV[currentOffset] = new Vector2(u1, maxUValue);
            newUV[currentOffset + 1] = new Vector2(u2_temp, maxUValue);
            newUV[currentOffset + 2] = new Vector2(u1, 0);

            currentOffset += 3;

            newVertices[currentOffset] = tr1.position + p1X + flameOffset;
            newVertices[currentOffset + 1] = tr1.position + flameOffset;
            newVertices[currentOffset + 2] = currentTransform.position + flameOffset;

            newTrangles[currentOffset] = currentOffset;
            newTrangles[currentOffset + 1] = currentOffset + 1;
            newTrangles[currentOffset + 2] = currentOffset + 2;

            newUV[currentOffset] = new Vector2(u2_temp, maxUValue);
            newUV[currentOffset + 1] = new Vector2(u2_temp, 0);
            newUV[currentOffset + 2] = new Vector2(u1, 0);

            currentOffset += 3;

            currentTransform = tr1;
            u1 = u2_temp;

        }

        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = newTrangles;
        mesh.RecalculateNormals();
    }

    private float lastUTime = 0;
    void OnDrawGizmos()
    {

        lastUTime = Time.time;
        // Start does not run in edit mode, so wpp is fetched here before building.
        if (wpp == null) wpp = GetComponent<wayPointsPath>();
        generateMesh();

    }
    void Update()
    {
        generateMesh();
    }
}

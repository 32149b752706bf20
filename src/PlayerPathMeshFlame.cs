/*
 * Draws fading flame trails as one mesh that is rebuilt every frame. FireItUp appends a full-life
 * point to the trail at a given index. Each Update ages the points, drops expired ones and removes
 * the last trail once it is empty, then generateMesh rebuilds the mesh. Each pair of neighbouring
 * points becomes two quads that share the path as their bottom edge, with top edges raised and
 * pushed to opposite sides, and both shrink as the newer point's life runs down.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerPathMeshFlame : MonoBehaviour
{
	/// <summary>
	/// life counts down in seconds; update returns false once it reaches zero.
	/// </summary>
	class FlamePart
	{
		internal Vector3 position;
		internal float life;
		internal bool update()
		{
			life -= Time.deltaTime;
			return !isDead();
		}
		
		internal bool isDead()
		{
			return life <= 0;
		}
	}
	class Flame
	{
		
		internal List<FlamePart>  flameparts = new List<FlamePart>();
		/// <summary>
		/// Ages every part but removes at most one dead part per call. Other dead parts stay until
		/// later frames, with zero or negative life. Returns false once the trail is empty.
		/// </summary>
		internal bool update()
		{
			bool first = false;
			for(int i = 0;i < flameparts.Count;i++)
			{
				
				if(!flameparts[i].update() && !first)
				{
					first = true;
					flameparts.RemoveAt(i);
					--i;
				}
				
			}			
			return flameparts.Count != 0;
		}
	}
	static PlayerPathMeshFlame instance;
	/// <summary>
	/// Found lazily on first use and cached.
	/// </summary>
	public static PlayerPathMeshFlame Instance {
		get {
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(PlayerPathMeshFlame)) as PlayerPathMeshFlame;
			}
			return instance;
		}
	}
	
	public Material material;
	public float width  = 1;	
	public float height = 1;
	public float maxUValue = 1;
	public float vFactor = 1;
	public float life = 1;
	public Vector3 flameOffset = Vector3.zero;
	
	private List<Flame> flames = new List<Flame>();
	public void FireItUp(int index, Vector3 position)
	{		
		// An index at or past the end adds new trails until that index exists.
		while(index >= flames.Count)
		{
			flames.Add(new Flame());
		}
		// New points go at the end, so each trail runs from oldest to newest.
		List<FlamePart> flameparts = flames[index].flameparts;
		FlamePart part = new FlamePart();
		part.position = position;
		part.life = life;
		
		flameparts.Add(part);	
	}
	
	private float lastPathLength = 0;
	
	
	public int lastPathCount=0;
	
	// Use this for initialization
	void Start ()
	{
		// Creates the MeshFilter and MeshRenderer that generateMesh needs, but only when no
		// MeshFilter exists.
		if(GetComponent<MeshFilter>() == null)
		{
			Mesh mesh = new Mesh();
			mesh.name = "testMesh";
			mesh.Clear();
			var meshFilter = (MeshFilter)gameObject.AddComponent (typeof(MeshFilter));
            meshFilter.mesh = mesh; 
			var meshRenderer = (MeshRenderer)gameObject.AddComponent (typeof(MeshRenderer));
            meshRenderer.renderer.material = material;
		}
	}
	
	/// <summary>
	/// Reserves 12 vertices, that is 4 triangles, per point in trails with at least 2 points. A
	/// trail of 3 points reserves 36 but fills 24. The unfilled tail stays as zero vertices whose
	/// triangle indexes are all 0.
	/// </summary>
	void generateMesh()
	{
		var mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		
		int size=0;
		for(int i = 0;i < flames.Count;i++)
		{
			if(flames[i].flameparts.Count<2)
			{
				continue;
			}
			size+=flames[i].flameparts.Count * 12;
		}
		
		
		Vector3[] newVertices = new Vector3[size];
		int[] newTriangles = new int[size];
		Vector2[] newUV = new Vector2[size];
		
		int vertexIndex=0;
		for(int j=0;j < flames.Count;j++)
		{
			if(flames[j].flameparts.Count<2)
			{
				continue;
			}
			
			FlamePart lastPart = flames[j].flameparts[0];
			float lastU = 0;
			float u =0;
			for(int i = 1;i < flames[j].flameparts.Count;i++)
			{
				FlamePart part = flames[j].flameparts[i];
				
				// Size scales with the newer point's remaining share of life: with life 1 and
				// part.life 0.25, the quads are a quarter of height and width.
				u = part.life / life;
				Vector3 edgeDir = lastPart.position - part.position;
				
				// LookRotation along the edge, turned 90° about up, points forward sideways. Where
				// a neighbouring edge exists, both ends average with it, so adjacent segments meet
				// at a shared angle.
				var lrt = Quaternion.LookRotation(edgeDir);
				var rotBefore = lrt * Quaternion.AngleAxis(90,Vector3.up);			
				var rotation = rotBefore;
				if(i < flames[j].flameparts.Count - 1)
				{
					var edgeDir2 = part.position - flames[j].flameparts[i+1].position;
					var lrt2 = Quaternion.LookRotation(edgeDir2);
					rotation = Quaternion.Lerp(lrt,lrt2,0.5f) * Quaternion.AngleAxis(90,Vector3.up);
					
				}			
				
				if(i > 1)
				{
					var edgeDir2 = flames[j].flameparts[i-2].position - lastPart.position;
					var lrt2 = Quaternion.LookRotation(edgeDir2);					
					rotBefore = Quaternion.Lerp(lrt,lrt2,0.5f) * Quaternion.AngleAxis(90,Vector3.up);
				}
				
				float sqrMag = edgeDir.sqrMagnitude;
				
				// U grows by the squared segment length times vFactor: a 2-unit segment with
				// vFactor 1 adds 4. V is 0 on the path and maxUValue at the top.
				float currentLastU = lastU + (sqrMag * vFactor);
				
				Vector3 A = rotBefore * (Vector3.up * height * u);
				Vector3 B = rotation * (Vector3.up * height * u);
				Vector3 C = rotBefore * (Vector3.forward * -width * u);
				Vector3 D = rotation * (Vector3.forward * -width * u);
				
				Vector3 topA = A + C;
				Vector3 topB = B + D;
				
				newVertices[vertexIndex]   = lastPart.position + topA + flameOffset;
				newVertices[vertexIndex+1] = part.position + topB + flameOffset;
				newVertices[vertexIndex+2] = lastPart.position + flameOffset;
				
				// Indexes are written in reverse order on this side and in forward order on the
				// other, because that side's sideways offset is mirrored, which flips the winding.
				newTriangles[vertexIndex+2] = vertexIndex;
				newTriangles[vertexIndex+1] = vertexIndex+1;
				newTriangles[vertexIndex] = vertexIndex+2;
				
				newUV[vertexIndex]   = new Vector2(lastU,maxUValue);
				newUV[vertexIndex+1] = new Vector2(currentLastU,maxUValue);
				newUV[vertexIndex+2] = new Vector2(lastU,0);
				vertexIndex+=3;
				
				newVertices[vertexIndex]   = part.position + topB + flameOffset;
				newVertices[vertexIndex+1] = part.position + flameOffset;
				newVertices[vertexIndex+2] = lastPart.position + flameOffset;
				
				newTriangles[vertexIndex+2] = vertexIndex;
				newTriangles[vertexIndex+1] = vertexIndex+1;
				newTriangles[vertexIndex] = vertexIndex+2;
				
				newUV[vertexIndex]   = new Vector2(currentLastU,maxUValue);
				newUV[vertexIndex+1] = new Vector2(currentLastU,0);
				newUV[vertexIndex+2] = new Vector2(lastU,0);
				vertexIndex+=3;
				
				// Subtracting the sideways part builds the matching pair of triangles on the other
				// side of the path.
				topA = A - C;
				topB = B - D;
				
				
				newVertices[vertexIndex]   = lastPart.position + topA + flameOffset;
				newVertices[vertexIndex+1] = part.position + topB + flameOffset;
				newVertices[vertexIndex+2] = lastPart.position + flameOffset;
				
				newTriangles[vertexIndex] = vertexIndex;
				newTriangles[vertexIndex+1] = vertexIndex+1;
				newTriangles[vertexIndex+2] = vertexIndex+2;
				
				newUV[(vertexIndex)]   = new Vector2(lastU,maxUValue);
				newUV[(vertexIndex)+1] = new Vector2(currentLastU,maxUValue);
				newUV[(vertexIndex)+2] = new Vector2(lastU,0);
				vertexIndex+=3;
				
				newVertices[vertexIndex]   = part.position + topB + flameOffset;
				newVertices[vertexIndex+1] = part.position + flameOffset;
				newVertices[vertexIndex+2] = lastPart.position + flameOffset;
				
				newTriangles[vertexIndex] =   vertexIndex;
				newTriangles[vertexIndex+1] = vertexIndex+1;
				newTriangles[vertexIndex+2] = vertexIndex+2;
				
				newUV[vertexIndex+0] = new Vector2(currentLastU,maxUValue);
				newUV[vertexIndex+1] = new Vector2(currentLastU,0);
				newUV[vertexIndex+2] = new Vector2(lastU,0);
				vertexIndex+=3;
				// The next segment starts at this point and continues its U value.
				lastPart = part;
				lastU = currentLastU;
			}			
		}
		// Vertices are assigned before triangles so every triangle index is within the vertex
		// count when Unity checks it.
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		mesh.RecalculateNormals();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		bool first = false;
		for(int i = 0;i < flames.Count;i++)
		{
			
			// At most one finished trail is removed per frame, and only the last one, so the
			// indexes of other trails used by FireItUp stay the same.
			if(!flames[i].update() && !first && i == flames.Count - 1)
			{
				first = true;
				flames.RemoveAt(i);
				
				--i;
			}
			
		}	
		// Runs even with no trails, which leaves an empty mesh.
		generateMesh();
	}
	
}

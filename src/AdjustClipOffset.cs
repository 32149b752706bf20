/*
 * Each frame, sets the mirror reflection's clip plane offset from the main camera's height by
 * linear interpolation over a table of height/offset pairs. The segment search expects the table
 * sorted by ascending height. Without a camera, the height is taken as 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdjustClipOffset : MonoBehaviour
{
    private MirrorReflection m_mirrorReflection;
	private Transform mainCameraTransform;

	[System.Serializable]
	public class HeightClipOffset
    {
	    public float height;
	    public float clipOffset;
	}

	public HeightClipOffset[] heightClipRange;

	private float minReflectHeight = -20;
	private float maxReflectHeight = 20;
	private float minClipOffset = -3.56f;
	private float maxClipOffset = 54.9f;

	void Awake()
	{
		m_mirrorReflection = GetComponent<MirrorReflection> ();
		mainCameraTransform = GameObject.FindGameObjectWithTag ("MainCamera").transform;
	}

	void Update()
	{
		float updateHeight = mainCameraTransform?mainCameraTransform.position.y:0;
		// Bound the clip offset
		if(heightClipRange!=null && heightClipRange.Length>0)
		{
			minReflectHeight = heightClipRange[0].height;
			maxReflectHeight = heightClipRange[heightClipRange.Length-1].height;
			minClipOffset = heightClipRange[0].clipOffset;
			maxClipOffset = heightClipRange[heightClipRange.Length-1].clipOffset;
		}


		// The first segment containing the height wins; if none does, the first and last entries
		// chosen above stay in use.
		if(heightClipRange.Length>1)
		{
			for(int i=0;i<heightClipRange.Length;i++)
			{
				if(i+1<heightClipRange.Length && updateHeight>=heightClipRange[i].height && updateHeight<=heightClipRange[i+1].height)
				{
					minReflectHeight = heightClipRange[i].height;
					maxReflectHeight = heightClipRange[i+1].height;
					minClipOffset = heightClipRange[i].clipOffset;
					maxClipOffset = heightClipRange[i+1].clipOffset;
					break;
				}
			}
		}

		float t = 0;
		// These give (y - minH)/(maxH - minH) inside the range, 0 below it and 1 above it; for
		// example, pairs (0,-3) and (10,7) at y = 4 give t = 0.4 and an offset of 1.
		float a = updateHeight-Mathf.Min(updateHeight,minReflectHeight);
		float b = Mathf.Max(updateHeight,maxReflectHeight) - Mathf.Min(updateHeight,minReflectHeight);

		if(b!=0)
		{
			t = a/b;
		}


		float clipOffset = Mathf.Lerp (minClipOffset , maxClipOffset, t);
		// Assign the clip offset
		if(m_mirrorReflection) m_mirrorReflection.m_ClipPlaneOffset = clipOffset;
	}

}

/*
 * Keeps a trail of flame child transforms that shift along with each FireItUp call and shrink back
 * to zero over time. CreateInstance clones the most recently awakened instance, or loads the
 * resource prefab if none has awoken. Start hides every child. FireItUp pushes a full-size head at
 * a given position and moves older children down the array. Update shrinks them in order until it
 * reaches a zero-scale child.
 */
using UnityEngine;

public class BackedSkinnedFlame : MonoBehaviour {
	private static string resFile = "CarFlames";
	public Transform[] children;
	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened instance, including clones made by
	/// CreateInstance.
	/// </summary>
	static BackedSkinnedFlame flameInstance;
	public float life=1;
	public float scale=0.35f;

	public static BackedSkinnedFlame CreateInstance()
	{
		GameObject obj = null;
		if (flameInstance)
		{
			obj = Instantiate(flameInstance.gameObject ) as GameObject;
		}
		else
		{
			obj = Instantiate(  Resources.Load(resFile)) as GameObject;
		}
		return obj.GetComponent<BackedSkinnedFlame>();
	}


	void Awake()
	{
		flameInstance = this;
	}

	// Use this for initialization
	void Start () 
	{
		foreach (Transform current in children)
			current.localScale = Vector3.zero;
	}

	void Reset()
	{
		children = GetComponentsInChildren<Transform>();	
	}
		// Update is called once per frame
	void Update () 
	{
		foreach (Transform current in children)
		{
			// With life 1, a child at Vector3.one*0.35 (magnitude about 0.61) reaches zero in
			// about 0.61 s. The loop stops at the first hidden child, since FireItUp keeps newer,
			// larger children toward the front.
			if (current.localScale.magnitude > 0f)
				current.localScale = Vector3.MoveTowards(current.localScale, Vector3.zero, Time.deltaTime / life);
			else
				break;
		}
	}

	public void FireItUp(Vector3 position)
	{
		// Walks from the tail so each child copies its predecessor before that predecessor is
		// overwritten; the last child's old state is dropped.
		for (int i = children.Length-1; i > 0; --i)
		{
			children[i].position = children[i-1].position;
			children[i].localScale = children[i-1].localScale;
		}
		children[0].position = position;
		children[0].localScale = Vector3.one * scale;
		
		Vector3 prevPosition = position;
		// Hidden children are moved to the position of the last visible child before them.
		foreach (Transform current in children)
		{
			if (current.localScale.magnitude > 0f)
				prevPosition = current.position;
			else
				current.position = prevPosition;
		}
	}
}

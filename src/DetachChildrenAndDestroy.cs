/*
 * On start, moves this object's children up to its own parent, or detaches them to the scene root
 * when it has none, then destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetachChildrenAndDestroy : MonoBehaviour 
{
	void Start () 
	{
		if(transform.parent == null)
        {
            transform.DetachChildren();
        }
		else
		{
			// Children are first copied to a list because reparenting them while enumerating the
			// transform would change the collection being walked.
			List<Transform> children = new List<Transform>();
			foreach (Transform child in transform)
			{
				children.Add(child);
			}
			
			foreach (Transform child in children)
			{
				child.parent = transform.parent;
			}
		}
		Destroy(gameObject);
	}
}

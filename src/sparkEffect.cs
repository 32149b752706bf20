/*
 * Keeps this object at its parent's position plus offset, with zero rotation. Each frame it casts
 * a 0.5-unit ray down from the parent and emits sparkMesh sparks at the hit point, unless the hit
 * belongs to the car.
 */
using UnityEngine;

public class sparkEffect : MonoBehaviour {

	
	Vector3 lastPos;
	public Vector3 offset = Vector3.zero;
	public Vector2 size = Vector2.one;
	
	// Use this for initialization
	void Start () 
	{
		lastPos = transform.position ;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = transform.parent.position + offset;
		transform.eulerAngles = Vector3.zero;
		// The spark count is the distance moved since last frame times 100, truncated; for
		// example, 0.034 units gives 3.
		int s =(int) (( Vector3.Distance(transform.position ,lastPos ) * 100));
		
		RaycastHit hit;
		
		if (Physics.Raycast (
			(new Ray(transform.parent.position,Vector3.down))
			, out hit  
			,0.5f 
			) ) {
			
			if (notTheCar(hit.collider.gameObject)) {
				
				GetComponent<sparkMesh>().Emit(hit.point,s);
			}
		}
		lastPos = transform.position;
	}

	/// <summary>
	/// Walks from the hit object up through its parents, and any ancestor with AI4EdyVehiclePhysics
	/// counts as the car.
	/// </summary>
	bool notTheCar(GameObject obj){
		for (Transform current = obj.transform; current != null; current = current.parent) {  

			if(current.GetComponent<AI4EdyVehiclePhysics>()!=null){
				return false;
			}

		}
		return true;
	}
}

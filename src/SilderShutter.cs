/*
 * Lets the player slide a handle sideways to open a shutter. Drag events are subscribed in
 * OnEnable and removed in OnDisable. A drag that starts on dragObject claims that finger, and
 * moves set the handle's x to the finger's point on the z=0 plane. Each frame, the handle's screen
 * x scrubs the ShutterClass, which Start pauses. With no finger held past half the screen width,
 * the shutter plays and the handle is destroyed. Below that, the handle slides back toward the
 * left edge.
 */
using UnityEngine;
public class SilderShutter : MonoBehaviour
{
	public GameObject dragObject,particles;
	public Camera cam;
	
	public float openningDuration = 3.0f;
	
	/// <summary>
	/// -1 means no finger is dragging. That is also the state before any drag begins.
	/// </summary>
	private int dragFingerIndex = -1;
	
	private ShutterClass sc;

	
	void OnEnable()
	{
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}
	
	void OnDisable()
	{
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}
	
	void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		GameObject obj = PickObject(startPos);
		
		if(obj == dragObject)
		{
			dragFingerIndex = fingerIndex;
		}
	}
	
	void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if(fingerIndex == dragFingerIndex)
		{
			Vector3 p = dragObject.transform.position;
			
			p.x = GetWorldPos(fingerPos).x;
			
			dragObject.transform.position = p;
		}
	}
	
	void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if(fingerIndex == dragFingerIndex)
		{
			dragFingerIndex = -1;
		}
	}
	
	
	/// <summary>
	/// t solves origin.z + t*direction.z = 0. A ray parallel to the plane has direction.z of 0.
	/// </summary>
	Vector3 GetWorldPos(Vector2 screenPos)
	{
		var ray = cam.ScreenPointToRay(screenPos);
		
		// assuming where the object is the XY plane (facing the camera)
		float t = -ray.origin.z / ray.direction.z; // XY plane is at z = 0
		
		return ray.GetPoint(t);
	}
	
	
	GameObject PickObject(Vector2 screenPos)
	{
		var ray = cam.ScreenPointToRay(screenPos);
		RaycastHit hit;
		
		// Returns the first collider hit, so anything in front of the handle blocks the drag.
		if(Physics.Raycast(ray, out hit))
		{
			return hit.collider.gameObject;
		}
		
		return null;
	}
	
	/// <summary>
	/// Defaults: dragObject is this object and particles is the first ParticleSystem under the
	/// parent. cam comes from utiles.GetParent.
	/// </summary>
	void Start()
	{
		if(dragObject == null)
			dragObject = gameObject;
		
		if(particles == null)
			particles = transform.parent.GetComponentInChildren<ParticleSystem>().gameObject;
		
		if(cam == null)
			cam = utiles.GetParent<Camera>(gameObject);
		
		sc = transform.parent.GetComponentInChildren<ShutterClass>();
		
		// Pausing hands control of the clip to scrubbing in Update.
		sc.isPaused = true;
	}
	
	public void open_now()
	{
		sc.Play();
		InstantiateCars.Instance.SelectNewCarAvailable();
		Destroy(gameObject);
	}
	// Update is called once per frame
	void Update()
	{
		

		if (particles != null) {
			Vector2 pos = cam.WorldToScreenPoint (dragObject.transform.position);			
			// Screen x over width times 3 becomes clip time. For example, x 540 of width 1080
			// gives 1.5 s.
			sc.position = pos.x / Screen.width * 3.0f;
		}
		
		// Also true before the first drag, so a handle that starts on the right half opens at
		// once.
		if(dragFingerIndex == -1)
		{
			// dragged finger was released
			
			Vector2 pos = cam.WorldToScreenPoint(dragObject.transform.position);
			
			if(pos.x > Screen.width * 0.5f)
			{
				sc.Play();
				
				Destroy(gameObject);
			}
			else if(pos.x > 0)
			{
				// Moves back toward the left edge at 1000 pixels per second of frame time.
				pos.x = Mathf.MoveTowards(pos.x, 0, Time.deltaTime * 1000);
				
				Vector3 p = dragObject.transform.position;
				
				p.x = cam.ScreenToWorldPoint(pos).x;
				
				dragObject.transform.position = p;
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// Entry end of a portal pair placed by PortalSpawner: it shows what the exit's camera sees, turns
/// to face its target when standing on the ground, and sends a car driving into it to the exit.
/// </summary>
public class PortalEnter : MonoBehaviour
{
	public static PortalEnter instance;

	public Renderer meshRenderer;

	/// <summary>Up of the ground the portal stands on.</summary>
	public Vector3 groundVector = Vector3.up;

	/// <summary>Normal of the wall the portal hangs on, zero when it stands on the ground.</summary>
	public Vector3 wallVector = Vector3.zero;

	/// <summary>The car the portal turns to.</summary>
	public Transform target;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>Shows the exit camera's texture; PortalExit.Setup must have created it first.</summary>
	public void Setup()
	{
		if (meshRenderer == null)
		{
			meshRenderer = GetComponentInChildren<Renderer>();
		}
		if (meshRenderer == null || PortalExit.instance == null || PortalExit.instance.cam == null)
		{
			return;
		}
		Material[] mats = new Material[1];
		mats[0] = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
		mats[0].mainTexture = PortalExit.instance.cam.targetTexture;
		meshRenderer.materials = mats;
	}

	void Update()
	{
		if (target == null || wallVector != Vector3.zero)
		{
			return;
		}
		// Turns about the ground's up only, so the portal keeps standing upright.
		Vector3 dir = target.position - transform.position;
		dir -= Vector3.Dot(dir, groundVector) * groundVector;
		if (dir != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(dir, groundVector);
		}
	}

	/// <summary>Only a collider named "carcolider" (any case) goes through.</summary>
	public void OnTriggerEnter(Collider collision)
	{
		if (!collision.name.ToLower().Equals("carcolider"))
		{
			return;
		}
		if (PortalExit.instance != null)
		{
			PortalExit.instance.Teleport(utiles.GetComponetInParent<CarControl>(collision.transform));
		}
		Destroy(gameObject);
	}
}

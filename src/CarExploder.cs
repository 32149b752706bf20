/*
 * When this body hits another object whose root is on the "carbody" layer, it chooses a tier from
 * ranges using its own speed. It then gives that other car's root rigidbody an impulse and spawns
 * a timed explosion effect at the first contact point. While that effect object still exists,
 * further hits are ignored.
 */
using UnityEngine;

/// <summary>
/// Explode car when collision.
/// -Speed: range of speed
/// -ExplosinoEffect:explsion effect prefab
/// -Force:the force applied on the car
/// </summary>
public class CarExploder : MonoBehaviour {
	public CarExploderRange[] ranges;
	
	private int carBodyLayer;
	private GameObject effect_instance ;
	void Awake()
	{
		carBodyLayer = LayerMask.NameToLayer("carbody");
	}

	public void spawnEffect(CarExploderRange range, Vector3 pos)
	{
		effect_instance = (GameObject)GameObject.Instantiate(range.explosionEffect,
		                                                     pos	,
		                                                     Quaternion.identity);		
		GameObject.Destroy(effect_instance, range.destroyAfter);
	}

	/// <summary>
	/// Ranges are expected in rising speed order. The first tier whose threshold exceeds the
	/// current speed wins, and faster speeds fall back to the last tier. With thresholds 5 and 15,
	/// a speed of 10 picks the second tier and 20 picks the last.
	/// </summary>
	CarExploderRange getRange()
	{
		if (ranges == null || ranges.Length == 0)
			return null;
		
		var speed = this.rigidbody.velocity.magnitude;
		
		for(int i =0; i < ranges.Length; ++ i)
		{
			var v = ranges[i];
			if (speed < v.speed)
				return v;
		}
		
		return ranges[ranges.Length-1];
	}

	void OnCollisionEnter(Collision col)
	{
		// A destroyed effect compares equal to null in Unity, so hits count again once
		// destroyAfter seconds have passed.
		if (effect_instance != null)
			return ;

		CarExploderRange range = getRange();
		if (range == null)
			return ;
		


		var main_go = col.gameObject.transform.root.gameObject;
		if (main_go.layer != carBodyLayer)
			return;
		
		{
			if (col.contacts.Length > 0)
			{
				// The push goes against the contact normal with the tier's force, on the root
				// rigidbody and not the collider's own.
				main_go.rigidbody.AddForce(- col.contacts[0].normal*range.force, ForceMode.Impulse);
				
				spawnEffect(	range, col.contacts[0].point);
			}
			
		}
		
	}
	
	
	
	[System.Serializable]
	public class CarExploderRange
	{
		public float speed;
		public GameObject explosionEffect;
		public float force;
		public float destroyAfter;
	}
}

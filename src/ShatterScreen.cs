/*
 * A breakable object that swaps its intact model for a broken one when hit, fades, and then
 * destroys itself. Start prepares the pieces: trail pieces each get their own material copy, and
 * other pieces share one copy. OnCarHit sets destroyed, after which Update waits fadeAfter seconds
 * and fades over fadeTime seconds. With tntEfeect set, a hit also starts pushCars, which pushes
 * NetworkRigidbody cars after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class ShatterScreen : MonoBehaviour 
{
	public GameObject shatter;
	public GameObject breakableShatter;

	public MeshRenderer[] pieces;

	public bool destroyed = false;

	Material m;

	bool hasTrailRenderer = false;
	TrailRenderer[] trails;

	public bool tntEfeect = false;
	public float tntForceOnOwner = 1;
	public float tntForce = 1;
	public float tntMinRadius = 10;
	public float tntMaxRadius = 20;

	float elapsed1 = 0;
	float elapsed2 = 0;
	float from = 0.05f;
	float to = 5;
	public float fadeAfter = 2.5f;
	float fadeTime = 0.5f;

	void Start () 
	{
		if( pieces.Length > 0)
		{
			// The first piece alone decides the mode: if it has a TrailRenderer, every piece is
			// handled as a trail.
			if( pieces[0].GetComponent<TrailRenderer>() != null )
			{
				hasTrailRenderer = true;
				trails = new TrailRenderer[pieces.Length];
			}

			if( !hasTrailRenderer )
			{
				m = new Material( pieces[0].material );
				if( SceneParameters.Instance.cubmap != null && m.HasProperty("_Cube") )
					m.SetTexture( "_Cube" , SceneParameters.Instance.cubmap );
			}
		}

		for( int i = 0; i < pieces.Length ; i++ )
		{
			if( hasTrailRenderer )
			{
				TrailRenderer trail = pieces[i].GetComponent<TrailRenderer>();
				if( trail != null )
				{
					trail.material = new Material( trail.material );
					trails[i] = trail;
				}
			}
			else
			{
				pieces[i].material = m;
			}
		}
	}

	public void OnCarHit( GameObject car , NetworkRigidbody owner)
	{
		if( destroyed )
			return;
		
		shatter.SetActive( false );
		breakableShatter.SetActive( true );
		collider.enabled = false;

		LookAtTheTarget lookAt = gameObject.GetComponent<LookAtTheTarget>();
		if(lookAt)
			lookAt.enabled = false;

		destroyed = true;
		audio.Play();
		if(tntEfeect){
			StartCoroutine(pushCars(transform.position,owner,0.1f));
		}

	}

	void Update()
	{
		if(destroyed)
		{
			elapsed1 += Time.deltaTime;

			if(elapsed1 < fadeAfter)
				return;

			// ratio is this frame's share of the fade, so elapsed2 reaches 1 after fadeTime. At 60
			// fps, 0.5 s takes about 30 frames.
			float ratio = Time.deltaTime/fadeTime;
			elapsed2 += ratio;
			
			if( m )
			{
				// The Fresnel power rises linearly from 0.05 to 5. Halfway through, it is 0.05 +
				// 4.95 × 0.5 = 2.525.
				float val = from + ( to - from ) * elapsed2;
				m.SetFloat( "_FresnelPower" , val );
			}

			if( hasTrailRenderer )
			{
				for( int i = 0 ; i < trails.Length ; i++ )
				{
					if( trails[i] == null )
						continue;
					Color color = trails[i].material.color;
					
					// Each channel drops by ratio per frame and is clamped at zero, darkening the
					// trail toward black.
					if( color.r >= ratio )
						color.r -= ratio;
					else
						color.r = 0;

					if( color.g >= ratio )
						color.g -= ratio;
					else
						color.g = 0;

					if( color.b >= ratio )
						color.b -= ratio;
					else
						color.b = 0;

					trails[i].material.color = color;
				}
			}

			if( elapsed2 >= 1 )
			{
				Destroy( gameObject );
			}
		}
	}


	IEnumerator pushCars(Vector3 effectPos,NetworkRigidbody owner,float delay){
		if (delay > 0)
						yield return new WaitForSeconds (delay);
		if (NetworkRigidbody.all != null) {
			for (int i = 0; i < NetworkRigidbody.all.Count; i++) {

				if(NetworkRigidbody.all[i] == null){
					Debug.LogError("car is null ");
				}else{
					Vector3 carPos = NetworkRigidbody.all[i].transform.position;
					Vector3 dir = effectPos - carPos;
					float distance = dir.magnitude;
					
					// Within 0.5 units the direction is set straight down instead of normalising a
					// near-zero vector.
					if (distance < 0.5) {
						dir = Vector3.down;
					} else {
						dir.Normalize ();
					}		
					
					Vector3 force = carPos + dir;
					
					float tmp = 0;
					
					if (NetworkRigidbody.all[i] == owner) {
						// Force scales from zero at tntMaxRadius up to full at tntMinRadius or
						// closer. With 10 and 20, a car 15 units away gets half.
						tmp = Mathf.Clamp (tntMaxRadius - distance, 0, tntMaxRadius - tntMinRadius) / (tntMaxRadius - tntMinRadius) * tntForceOnOwner;
					} else {
						tmp = Mathf.Clamp (tntMaxRadius - distance, 0, tntMaxRadius - tntMinRadius) / (tntMaxRadius - tntMinRadius) * tntForce;
					}
					
					// dir points toward the blast, so up minus dir lifts the car away from it. The
					// force is applied one unit from the car toward the blast.
					NetworkRigidbody.all[i].rigidbody.AddForceAtPosition ((Vector3.up - dir) * tmp, force, ForceMode.Acceleration);
				}
			}
		}
	}
}

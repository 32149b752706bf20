/*
 * When an explosion starts, a copy of the light prefab is parented here and its intensity fades
 * linearly to zero over the exploder's duration. Then the copy is destroyed.
 */
using UnityEngine;
using System.Collections;

public class LightComponent : ExploderComponent {

	public Light lightning;
	public float radius = 0.0f;

	IEnumerator lightUp(Exploder exploder)
	{
		var light_instance = (Light) GameObject.Instantiate(lightning, transform.position, transform.rotation);
		
		light_instance.transform.parent = transform;
		light_instance.range = this.radius;
		var initial_intensity = light_instance.intensity;
		var start = Time.time;
		while(true)
		{
			// With a duration of 2, one second in the intensity is half its starting value.
			if ((exploder.explodeDuration) <= (Time.time - start))
			{
				GameObject.Destroy(light_instance);
				yield return null;
				yield break;
			}
			light_instance.intensity = Mathf.Lerp(initial_intensity, 0.0f, (Time.time - start)/exploder.explodeDuration);
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	public override void onExplosionStarted(Exploder exploder)
	{
		// A radius of zero means the light takes the exploder's own radius.
		if (radius < 0.0001f)
			radius = exploder.radius;
		StartCoroutine("lightUp", exploder);
	}
}

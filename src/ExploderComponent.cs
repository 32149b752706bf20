using UnityEngine;

public abstract class ExploderComponent : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Called when an Exploder starts. Each subclass adds its own effect.
	/// </summary>
	public abstract void onExplosionStarted(Exploder exploder);
}

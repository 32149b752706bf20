/*
 * Destroys its own GameObject immediately, sec seconds after Start.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour {

		public float sec;
	// Use this for initialization
		void Start () {
				Invoke ("Destroy", sec);
		}

		void Destroy()
		{
				DestroyImmediate(gameObject);
		}

}

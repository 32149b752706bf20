/*
 * Requires a DecalLabelDynamic on the same object and only logs an error line when it starts.
 */
using UnityEngine;

[RequireComponent(typeof(DecalLabelDynamic))]
public class DecalPlayerName : MonoBehaviour {

	// Use this for initialization
		void Start () {
			Debug.LogError("===================================================== ?????");
		
		}

	
}

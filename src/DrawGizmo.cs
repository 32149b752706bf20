/*
 * Draws a red unit cube here while selected in the editor.
 */
using UnityEngine;

public class DrawGizmo : MonoBehaviour {

	private void OnDrawGizmosSelected(){
		Gizmos.color = new Color(1, 0, 0, 1);
		Gizmos.DrawCube(transform.position, new Vector3(1.0f, 1.0f, 1.0f));  
	}

}

using UnityEngine;

/// <summary>
/// Connects an object to its initial drag position with a LineRenderer
/// </summary>
public class DragTrail : MonoBehaviour 
{
	/// <summary>
	/// We use a prefab for the LineRenderer component. Unity appears to have a bug where
	/// if you add a LineRenderer component to a game object, then parent that object to
	/// another, the LineRenderer appears to be in the right place but is actually offset.
	/// Instantiating the LineRenderer component from code doesn't suffer from this problem.
	/// </summary>
	public LineRenderer lineRendererPrefab;

	private LineRenderer lineRenderer;

	void Start() {
		// Created from the prefab, as the field note explains, then parented so it moves with this
		// object.
		lineRenderer = Instantiate(lineRendererPrefab, transform.position, transform.rotation) as LineRenderer;
		lineRenderer.transform.parent = transform;
		lineRenderer.enabled = false;
	}

	void OnDragBegin() {
		lineRenderer.enabled = true;
		// Both ends start at the drag start. Update moves only point 1, so point 0 stays where the
		// drag began.
		lineRenderer.SetPosition(0, transform.position);
		lineRenderer.SetPosition(1, transform.position);
		// Width tapers from 0.01 at the start to this object's x scale at the moving end.
		lineRenderer.SetWidth(0.01f, transform.localScale.x);
	}

	void OnDragEnd() {
		lineRenderer.enabled = false;
	}

	void Update() {
		if (lineRenderer.enabled) {
			lineRenderer.SetPosition(1, transform.position);
		}
	}
}

using UnityEngine;

/// <summary>
/// Base class for the samples that presents a common way to work with the UI
/// </summary>
[RequireComponent(typeof(SampleUI))]
public class SampleBase : MonoBehaviour 
{
	private SampleUI ui;		// our UI object

	/// <summary>
	/// Returns help to show to the user in the application
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	protected virtual string GetHelpText() {
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the UI attached to this object
	/// </summary>
	/// <value>
	/// An <see cref="SampleUI"/>
	/// </value>
	public SampleUI UI {
		get {
			return ui;	
		}
	}
	
	/// <summary>
	/// Converts screen space to clip space to world space
	/// </summary>
	/// <param name="screenPos">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <returns>
	/// A <see cref="Vector3"/>
	/// </returns>
	public static Vector3 GetWorldPos(Vector2 screenPos) {
		// Needs a camera tagged MainCamera; Camera.main is null without one.
		var ray = Camera.main.ScreenPointToRay(screenPos);
		// Origin z -10 and direction z 0.5 give t = 20, where the ray meets z = 0. A ray parallel
		// to that plane divides by zero.
		var t = -ray.origin.z / ray.direction.z;		// point on the ray where z is 0
		return ray.GetPoint(t);
	}
	
	/// <summary>
	/// Returns the object selected at the given screen position
	/// </summary>
	/// <param name="screenPos">
	/// May be a touch location or a mouse click location for testing.
	/// A <see cref="Vector2"/>
	/// </param>
	/// <returns>
	/// Null if no object was picked.
	/// A <see cref="GameObject"/>
	/// </returns>
	public static GameObject PickObject(Vector2 screenPos) {
		var ray = Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hit;
		
		// Returns the nearest collider hit; objects without a collider cannot be picked.
		if (Physics.Raycast(ray, out hit)) {
			return hit.collider.gameObject;
		}
		
		return null;
	}
		
	// Called by Unity
	protected virtual void Awake() {
		// Set in Awake so UI is ready before any Start. RequireComponent ensures the SampleUI
		// exists.
		ui = GetComponent<SampleUI>();
	}
	
	// Called by Unity
	protected virtual void Start() {
		// Subclasses supply text through GetHelpText; an override of Start must call base.Start or
		// the help text is never set.
		ui.helpText = GetHelpText();
	}
}

using UnityEngine;

/// <summary>
/// Simple demo
/// </summary>
public class BasicSample : SampleBase
{
	public string helpText = "Help text here";		// text shown to the user in the application
	public string statusText = string.Empty;		// text used to store current state for testing
	
	protected override string GetHelpText() {
		return helpText;	
	}
	
	// Subclasses should override this method and perform initialization in it instead of
	// Unity's Start()
	protected override void Start() {
		base.Start();

		// Runs after base.Start has set the help text; the status text is copied to the UI once
		// here.
		UI.StatusText = statusText;
	}
}

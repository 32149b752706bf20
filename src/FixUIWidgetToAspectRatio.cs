using UnityEngine;

/// <summary>
/// Reapplies the widget's aspect-ratio fit every frame, so size changes are followed; None leaves
/// the widget alone.
/// </summary>
public class FixUIWidgetToAspectRatio : MonoBehaviour 
{
	public enum FixType
	{
		None,
		Width,
		Height
	}
	
	public FixType type;
	
	private UIWidget ui;
	
	// Use this for initialization
	void Start () 
	{
		ui = GetComponent<UIWidget>();
		// Without a UIWidget there is nothing to fit, so Update stops running.
		if(ui == null)
		{
			enabled = false;
			return;
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(ui == null)
			return;
	
		if(type == FixType.Width)
			ui.ChangeWidthToAspectRatio();
		else if(type == FixType.Height)
			ui.ChangeHeightToAspectRatio();
	}
}

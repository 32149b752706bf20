/*
 * Shows one of four button states with four UITextureDynamic icons. Each state method turns on its
 * own icon, turns off the other three and writes a property only when its value differs.
 * MakeEnabled turns the collider on and the other three states turn it off, unless
 * keepColliderEnable is set.
 */
using UnityEngine;
public class ProgressButton : MonoBehaviour {
	public UITextureDynamic icon;
	public UITextureDynamic icon_d;
	public UITextureDynamic icon_inuse;
	public UITextureDynamic icon_notinuse;
	public UILabelDynamic label;
	public bool keepColliderEnable = false;

    public void SetLabel(string t)
    {
        // Without a label assigned, the text key is ignored.
        if (label)
            label.TextKey = t;
    }

	public void MakeDisabled()
	{
		if(icon.enabled)
			icon.enabled = false;
		if(!icon_d.enabled)
			icon_d.enabled = true;
		if(icon_inuse.enabled)
			icon_inuse.enabled = false;
		if(icon_notinuse.enabled)
			icon_notinuse.enabled = false;

		// A disabled button stops taking clicks by losing its collider.
		if(!keepColliderEnable && collider.enabled)
			collider.enabled = false;
	}

	public void MakeEnabled()
	{
		if(!icon.enabled)
			icon.enabled = true;
		if(icon_d.enabled)
			icon_d.enabled = false;
		if(icon_inuse.enabled)
			icon_inuse.enabled = false;
		if(icon_notinuse.enabled)
			icon_notinuse.enabled = false;

		// This is the only state that turns the collider back on.
		if(!keepColliderEnable && !collider.enabled)
			collider.enabled = true;
	}

	public void InUse()
	{
		if(icon.enabled)
			icon.enabled = false;
		if(icon_d.enabled)
			icon_d.enabled = false;
		if(!icon_inuse.enabled)
			icon_inuse.enabled = true;
		if(icon_notinuse.enabled)
			icon_notinuse.enabled = false;

		// An in-use button can't be clicked, like a disabled one.
		if(!keepColliderEnable && collider.enabled)
			collider.enabled = false;
	}

	public void NotInUse()
	{
		if(icon.enabled)
			icon.enabled = false;
		if(icon_d.enabled)
			icon_d.enabled = false;
		if(icon_inuse.enabled)
			icon_inuse.enabled = false;
		if(!icon_notinuse.enabled)
			icon_notinuse.enabled = true;

		if(!keepColliderEnable && collider.enabled)
			collider.enabled = false;
	}
}

/*
 * Colors this object's renderer green, turns it red while a collider on the wall layer is inside
 * its trigger, and turns it back to green when that collider leaves. Each change is reported
 * through RegisterHit and UnRegisterHit to a WallTapper on this object or a parent, if one exists.
 */
using UnityEngine;

public class ChangeColorOnHit : MonoBehaviour {

    private WallTapper wallTapper;

    void Awake()
    {
        wallTapper = GetComponentInParent<WallTapper>();
    }

	// Use this for initialization
	void Start () 
	{
        this.renderer.material.color = Color.green;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    void OnTriggerEnter(Collider collider)
    {
        // Colliders on other layers are ignored, so they neither change the color nor register a
        // hit.
        if (collider.gameObject.layer != LayerMask.NameToLayer("wall"))
            return;

        this.renderer.material.color = Color.red;
        if (wallTapper)
        {
            wallTapper.RegisterHit(this);
        }
    }

    void OnTriggerExit(Collider collider)
   {
       if (collider.gameObject.layer != LayerMask.NameToLayer("wall"))
            return;

        this.renderer.material.color = Color.green;
        if (wallTapper)
        {
            wallTapper.UnRegisterHit(this);
        }
    }
}

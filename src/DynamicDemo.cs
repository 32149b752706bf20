/*
 * On each release of the left mouse button, casts a ray from the main camera through the cursor
 * for up to 200 units. On a hit it draws a red debug line and projects the assigned decal prefab
 * onto the struck object at the hit point, oriented by the surface normal.
 */
using ch.sycoforge.Decal;
using UnityEngine;

public class DynamicDemo : MonoBehaviour
{
    public EasyDecal DecalPrefab;

    public void Start()
    {
        if (DecalPrefab == null)
        {
            Debug.LogError("The DynamicDemo script has no decal prefab attached.");
        }
    }

    public void Update()
    {
        if (Input.GetMouseButtonUp(0) == true)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 200) == true)
            {
                Debug.DrawLine(ray.origin, hit.point, Color.red);

                // Paint
                EasyDecal.ProjectAt(DecalPrefab.gameObject, hit.collider.gameObject, hit.point, hit.normal);
            }
        }
    }
}

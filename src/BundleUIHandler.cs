/*
 * Builds one icon per bundle held by BundleManager under the table, wiring each icon to the
 * draggable camera and filling it through BundleCarIcon.Setup. If selectBundleByItemId names an
 * item in a bundle, that bundle's icon is selected in the grid after layout, and the id is cleared
 * so the preselection is used once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BundleUIHandler : MonoBehaviour
{
    public GameObject prefab;
    public UITable offset;
    public UIDraggableCamera draggableCamera;

    /// <summary>
    /// Empty means no preselection.
    /// </summary>
    public static string selectBundleByItemId = string.Empty;

    void Start()
    {
        GameObject selectItem = null;
        List<BundleItem> allBundles = BundleManager.Instance.AllBundles;
        for (int i = 0; i < allBundles.Count; i++)
        {
            BundleItem bundle = allBundles[i];
            GameObject carIcon = Instantiate(prefab) as GameObject;
            carIcon.transform.SetParent(offset.transform);
            carIcon.transform.localPosition = Vector3.zero;
            carIcon.transform.localScale = prefab.transform.localScale;
            carIcon.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
            carIcon.GetComponent<BundleCarIcon>().Setup(bundle);
            // Clearing the id on the first match means only the first bundle that contains the
            // item is selected.
            if (!string.IsNullOrEmpty(selectBundleByItemId) && bundle.items.ToList().Contains(selectBundleByItemId))
            {
                selectItem = carIcon;
                selectBundleByItemId = string.Empty;
            }
        }

        offset.Reposition();

        UIGridSelected grid = draggableCamera.GetComponent<UIGridSelected>();
        // The sorted list is built only when it is still empty.
        if (grid.SortedChilds.Count == 0)
        {
            grid.CalculatedSorted();
        }

        if (selectItem != null)
        {
            grid.ForceSelected(selectItem);
        }
    }
}

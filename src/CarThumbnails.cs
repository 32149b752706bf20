/*
 * Holds a reference to a selection grid; its start and item-selection handlers are empty.
 */
using UnityEngine;

public class CarThumbnails : MonoBehaviour {

    public UIGridSelected grid;

    void Start()
    {
    }

    void OnSelectItem(GameObject car)
    {

    }
}

/*
 * A simpler car icon button. SetCar stores an id, looks it up among the grid's sorted children and
 * shows that car's atlas cell, grayed while its stored locked status is "true". The unknown ids
 * smoke_99 and nos_99 get fixed textures instead.
 */
using UnityEngine;

public class CarButton1 : MonoBehaviour
{
    public string CarId;
	public Color grayColor=new Color(1,1,1,0.4f);
    public UITextureDynamic icon;
    public UIGridSelected grid;

    void setUV(int index)
    {
        int u = index % 8;
        // Same 8 by 16 atlas layout as CarButton; for example, index 17 gives u = 1 and v = 15 - 2
        // = 13.
        int v = 15 - (index / 8);
        float dx = 0.125f;
        float dy = 0.0625f;
        icon.uv.Clear();
        icon.uv.Add(new Vector2((u * dx) + dx, (v * dy) + dy));
        icon.uv.Add(new Vector2((u * dx) + dx, (v * dy)));
        icon.uv.Add(new Vector2((u * dx), (v * dy)));
        icon.uv.Add(new Vector2((u * dx), (v * dy) + dy));
        icon.MarkAsChanged();
    }
    // Use this for initialization
    void Start()
    {

    }

    public void SetCar(string _CarId)
    {
        CarId = _CarId;
        CarInformations info = getCarInfo();
        if (info == null)
        {
            // Only the exact ids smoke_99 and nos_99, in any letter case, get special icons; any
            // other unknown id logs an error and leaves the icon unchanged.
            if (_CarId.ToLower() == "smoke_99")
            {
                icon.File = "Wheel_Win";
            }
            else if (_CarId.ToLower() == "nos_99")
            {
                icon.File = "NOS_Win";
            }
            else{
                Debug.LogError("car " + CarId + " not found ");
            }
            return;
        }

        setUV(info.IconIndex);

        string locked_status_key = info.carName + "_locked_status";
        bool Locked = PlayerPrefsWrapper.GetString(locked_status_key,"true") == "true";

        //Check if car is locked
        if (Locked)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
			icon.TextureColor = Color.white;
        }


    }

    public CarInformations getCarInfo()
    {
        if (grid == null)
        {
            Debug.LogError("grid is null");
            return null;
        }
        if (grid.nodesParent == null)
        {
            Debug.LogError("grid.nodesParent is null");
            return null;
        }
        // The sorted list is built on demand whenever it is empty.
        if (grid.SortedChilds.Count == 0)
        {
            grid.CalculatedSorted();
        }
        for (int i = 0; i < grid.SortedChilds.Count; i++)
        {

            // As in CarButton, null or destroyed children are skipped.
            if (grid.SortedChilds[i] == null) continue;
            GameObject item = grid.SortedChilds[i].gameObject;
            CarInformations carInformations = item.GetComponent<CarInformations>();
            // Unlike CarButton, no DWS_ prefix is removed before the case-insensitive comparison.
            if (carInformations.carID.ToLower() == CarId.ToLower())
            {
                return carInformations;
            }

        }
        return null;
    }

   
}

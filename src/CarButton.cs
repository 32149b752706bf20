/*
 * Drives one icon button in a car or item selection grid. setInfo runs at frame end after each
 * enable and picks the icon. Smoke, nos, effect and helmet ids get fixed textures. Cars are found
 * among the grid's sorted children and shown as an atlas cell, grayed while their stored locked
 * status is "true". Presses, clicks, selects and drags briefly block rotation on a CameraRotate
 * shared by all buttons. A click either forwards to a handler or selects the car in the grid, and
 * moves the selector highlight from the last clicked button to this one.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class CarButton : MonoBehaviour
{
    public string CarId;
    public Color grayColor = new Color(1,1,1,0.4f);
    public object Data;
    public UITextureDynamic icon;
    public UIGridSelected grid;
    public GameObject handler;

    /// <summary>
    /// Picks one cell of an atlas with 8 columns and 16 rows, counting rows from the top. For
    /// example, index 10 gives u = 2 and v = 15 - 1 = 14, so the cell spans x 0.25 to 0.375 and y
    /// 0.875 to 0.9375. The corners are added top-right, bottom-right, bottom-left, top-left.
    /// </summary>
    void setUV(int index)
    {
        int u = index % 8;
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

    /// <summary>
    /// These statics are shared by every CarButton; lastSelected is the button whose selector was
    /// turned on last.
    /// </summary>
    private static CameraRotate r;
    private static UITable table;
    private static GameObject lastSelected = null;
    private static DrawFocuseArea focusArea;

    void Start()
    {

        if (focusArea == null)
        {
            focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
        }

        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }

        return;
    }

    void OnEnable()
    {
        StartCoroutine(CoSetInfo());
        return;
    }

    void OnDisable()
    {
        // Disabling a button flags the grid so that reposition asks the parent table to lay out
        // again.
        grid.reposition = true;
        reposition();
    }

    IEnumerator CoSetInfo()
    {
        yield return new WaitForEndOfFrame();
        setInfo();
    }

    public void setInfo()
    {
        string CarID = CarId.ToLower();
        string nosName = "nos";
        // When the bundle identifier equals this value, item ids carry a dws_ prefix, so the names
        // searched for change with it.
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            nosName = "dws_nos";
        }
        string smokeName = "smoke";
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            smokeName = "dws_smoke";
        }

        string effectName = "effect";
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            effectName = "dws_effect";
        }

        var helmetIDs = new List<string>(InAppProducts._nonConsumablesHelmetsIdentifiers);
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            for (int index = 0; index < helmetIDs.Count; ++index)
            {
                helmetIDs[index] = "dws_" + helmetIDs[index];
            }
        }

        // The checks run in this order and the first match wins, so an id containing both the
        // smoke and nos names gets the wheel icon. Smoke, nos and effect match by substring of the
        // lowercased id, while helmets need an exact match.
        if (CarID.Contains(smokeName) == true)
        {
            icon.File = "Wheel_Win";
            return;
        }

        if (CarID.Contains(nosName) == true)
        {
            icon.File = "NOS_Win";
            return;
        }

        if (CarID.Contains(effectName) == true)
        {
            icon.File = "Effect_Reward";
            return;
        }

        if (helmetIDs.Contains(CarID) == true)
        {
            icon.File = CarID.Replace("dws_", string.Empty);
            return;
        }

        // An id that matches no grid child hides this button and asks the table to lay out again.
        CarInformations info = getCarInfo();
        if (info == null)
        {
            Debug.LogError("can not find info " + CarId);
            gameObject.SetActive(false);
            grid.reposition = true;
            reposition();
            return;
        }
        reposition();

        string locked_status_key = info.carName + "_locked_status";
        // A car with no stored status defaults to locked; any stored value other than "true"
        // counts as unlocked.
        bool Locked = PlayerPrefsWrapper.GetString(locked_status_key, "true") == "true";

        setUV(info.IconIndex);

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

    /// <summary>
    /// Acts only while the grid's reposition flag is set, and clears the flag once a parent UITable
    /// is found. The table is cached in a static, so every button uses the first one found.
    /// </summary>
    void reposition()
    {
        if (grid.reposition)
        {
            if (table == null)
            {
                table = gameObject.GetComponentInParent<UITable>();
            }
            if (table != null)
            {
                table.repositionNow = true;
                grid.reposition = false;
            }
        }
    }

    public void SetCar(string _CarId)
    {
        CarId = _CarId;
        CarInformations info = getCarInfo();
        if (info == null)
        {
            Debug.LogError("car " + CarId + " not found ");
            return;
        }
        string locked_status_key = info.carName + "_locked_status";
        bool Locked = PlayerPrefsWrapper.GetString(locked_status_key, "true") == "true";

        setUV(info.IconIndex);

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

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            if (r == null)
            {
                r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            }
            if (r == null)
            {
                return;
            }
            // Raises DisableRotating to at least 0.2 and leaves a larger value as it is.
            if (r.DisableRotating < 0.2f)
            {
                r.DisableRotating = 0.2f;
            }
        }
    }

    void OnClick()
    {
        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (r == null)
        {
            return;
        }

        if (r.DisableRotating < 0.2f)
        {
            r.DisableRotating = 0.2f;
        }

        // With a handler set, the click is forwarded as OnClick carrying this button and the grid
        // selection is skipped; the selector highlight moves either way.
        if (handler != null)
        {
            handler.SendMessage("OnClick", this);
        }
        else
        {
            OnClick(CarId);
        }

        // Turns off the previous button's selector child and turns on this one's, so one highlight
        // shows among buttons clicked this way.
        if (lastSelected != null)
        {
            UITextureDynamic s = utiles.findChildByName<UITextureDynamic>(lastSelected,"selector",false);
            if (s != null)
            {
                s.enabled = false;
            }
        }
        UITextureDynamic c = utiles.findChildByName<UITextureDynamic>(this.gameObject,"selector",false);
        if (c != null)
        {
            c.enabled = true;
        }

        lastSelected = this.gameObject;
    }


    void OnSelectItem()
    {

        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (r == null)
        {
            return;
        }

        if (r.DisableRotating < 0.2f)
        {
            r.DisableRotating = 0.2f;
        }


        if (handler != null)
        {
            handler.SendMessage("OnSelect", this);
        }

    }

    public void OnClick(string carId)
    {
        if (grid == null) return;

        CarInformations info = getCarInfo();

        if (info == null)
        {
            return;
        }

        string locked_status_key = info.carName + "_locked_status";
        bool Locked = PlayerPrefsWrapper.GetString(locked_status_key, "true") == "true";

        setUV(info.IconIndex);

        //Check if car is locked
        if (Locked)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;
        }

        if (info != null)
        {
            // Reads the same key again: a stored "true" disables the focus area, and any other
            // value enables it.
            string status = PlayerPrefsWrapper.GetString(locked_status_key, "true");
            if (focusArea == null)
            {
                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
            }
            if (status.Equals("true") && focusArea != null)
            {
                focusArea.DisableFocus();
            }
            else if (focusArea != null)
            {
                focusArea.EnableFocus();
            }

            if (info.gameObject != grid.Selected)
            {
                grid.Selected = info.gameObject as GameObject;
            }
        }
    }



    void OnDrag(Vector2 delta)
    {
        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (r == null)
        {
            return;
        }
        // Dragging uses a lower floor of 0.1 than presses and clicks.
        if (r.DisableRotating < 0.1f)
        {
            r.DisableRotating = 0.1f;
        }
    }




    public CarInformations getCarInfo()
    {
        if (grid == null)
        {
            Debug.LogError("grid is null", gameObject);
            return null;
        }
        if (grid.nodesParent == null)
        {
            Debug.LogError("grid.nodesParent is null");
            return null;
        }
        if (grid.SortedChilds.Count == 0)
        {
            grid.CalculatedSorted();
        }
        for (int i = 0; i < grid.SortedChilds.Count; i++)
        {
            if (grid.SortedChilds[i] == null)
            {
                continue;
            }
            GameObject item = grid.SortedChilds[i].gameObject;
            CarInformations carInformations = item.GetComponent<CarInformations>();
            // Strips an upper-case DWS_ prefix and compares ignoring case, so DWS_Car1 matches a
            // carID of car1; every non-null child needs a CarInformations component.
            string carId = CarId.Replace("DWS_", string.Empty);
            if (carInformations.carID.ToLower() == carId.ToLower())
            {
                return carInformations;
            }

        }
        return null;
    }

}

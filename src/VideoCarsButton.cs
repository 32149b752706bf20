/*
 * Runs the garage button that opens the "VideoCars" screen and stays clickable only while some
 * locked car can still be earned. Start walks the garage car grid, keeps cars whose saved locked
 * status is "true", finds each one's product configuration in NetworkChecker, and sorts it into
 * the static VideoCars (ads allowed) or ShareCars (shares allowed) list. UnlockCar removes a car
 * from VideoCars and greys the button out once both lists are empty. Instance returns the object
 * set in Start, or else searches under "_Inst_GarageScene" for the child "Button(videoCars)".
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class VideoCarsButton : MonoBehaviour {

    private static VideoCarsButton _instance;
    public static VideoCarsButton Instance
    {
        get
        {
            // Unity's null check also treats a destroyed button as null, so a stale reference
            // triggers a fresh search. A failed child search is cached as null, and only a missing
            // root logs an error.
            if (_instance != null)
            return _instance;
            

            GameObject root = GameObject.Find("_Inst_GarageScene");

            if( root != null)
            {
                _instance = utiles.findChildByName<VideoCarsButton>( root, "Button(videoCars)");
                return _instance;
            }

            Debug.LogError("VideoCarsButton instance is null!!!");
            return null;
        }

        set
        {
            _instance = value;
        }
    }

    private UIGridSelected grid;
    public static List<CarInformations> VideoCars;
    public static List<CarInformations> ShareCars;

	// Use this for initialization
	void Start ()
    {
        Instance = this;

        // On this early exit the two lists are not created, so they keep whatever value they had
        // before.
        if (NetworkChecker.Instance == null || NetworkChecker.Instance.productConfigurations == null || NetworkChecker.Instance.productConfigurations.Count == 0)
        {
            if (NetworkChecker.Instance == null)
                Debug.Log("NetworkChecker.Instance == null");
            else if (NetworkChecker.Instance.productConfigurations == null)
                Debug.Log("NetworkChecker.Instance.productConfigurations == null");
            else if( NetworkChecker.Instance.productConfigurations.Count == 0)
                Debug.Log("NetworkChecker.Instance.productConfigurations.Count == 0");

            SetState(false);
            
            return;
        }

        VideoCars = new List<CarInformations>();
        ShareCars = new List<CarInformations>();

        GameObject root = GameObject.Find("_Inst_GarageScene");

        if (root != null)
        {
            var carView = utiles.findChildByName(root, "carView");

            grid = utiles.findChildByName<UIGridSelected>(carView, "camera");
            
            if (grid != null)
            {
                for (int i = 0; i < grid.SortedChilds.Count; i++)
                {
                    GameObject obj = grid.SortedChilds[i].gameObject;
                    CarInformations car = obj.GetComponent<CarInformations>();

                    string CarLockedState = car.carName + "_locked_status";

                    // A car with no saved status counts as locked; cars already unlocked are
                    // skipped.
                    bool IsLocked = PlayerPrefsWrapper.GetString(CarLockedState, "true") == "true";
                    if(!IsLocked)
                        continue;

                    string car_id = car.carID;
                    // For one specific bundle identifier, product ids carry a "DWS_" prefix, so
                    // carID "12" is looked up as "DWS_12".
                    if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
                    {
                        car_id = "DWS_" + car_id;
                    }

                    if (NetworkChecker.Instance != null)
                    {
                        ProductConfiguration productConfiguration = NetworkChecker.Instance.productConfigurations.Find(delegate(ProductConfiguration x) { return x.id.Equals(car_id); });
                        if (productConfiguration != null)
                        {
                           // The ad count takes priority, so a car that allows both ads and shares
                           // goes only into VideoCars.
                           if (productConfiguration.maxAdCount > 0)
                              VideoCars.Add(car);
                           else if (productConfiguration.maxShareCount > 0)
                              ShareCars.Add(car);
                        }
                    }
                }
            }
        }

        // Also reached when the scene root or the grid is missing, because the lists are then left
        // empty.
        if (VideoCars.Count == 0 && ShareCars.Count == 0)
        {
            Debug.Log("VideoCars.Count == 0");
            SetState(false);
        }
	}

    void OnClick()
    {
        // Hides the camera's GUI before switching screens; both lookups are skipped or guarded in
        // different ways, and CameraRotate.instance is used without a null check.
        CameraRotate cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
       
        if (cameraRotate != null)
        {
            cameraRotate.DisableGUI();
        }
      

        GuiManager.SetGui("VideoCars", String.Empty);
       

        CameraRotate.instance.DisableRotating = 1000;
    }

    void OnDestroy()
    {
        // Only VideoCars is cleared; ShareCars keeps its contents.
        VideoCars = null;
    }

    private void SetState(bool state)
    {
        // Turning the collider off stops the button from receiving clicks, and the icon switches
        // between "freecar" and its "_d" variant.
        collider.enabled = state;
        if (state)
            utiles.findChildByName<UITextureDynamic>(this, "icon").File = "freecar";
        else
            utiles.findChildByName<UITextureDynamic>(this, "icon").File = "freecar_d";
    }

    /// <summary>
    /// Needs VideoCars to exist, which only a completed Start guarantees. Matching is by exact
    /// carID, and ShareCars is never changed here.
    /// </summary>
    public static void UnlockCar(string carId)
    {
        CarInformations car = VideoCars.Find(delegate(CarInformations x) { return x.carID.Equals(carId); });
        if(car != null)
        {
            VideoCars.Remove(car);
        }

        if(VideoCars.Count == 0 && ShareCars.Count == 0 && Instance != null)
        {
            Debug.Log("VideoCars.Count == 0 && Instance != null");
            Instance.SetState(false);
        }
    }
}

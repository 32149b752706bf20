/*
 * Links the garage's car buttons to the selection grid under the _Inst_GarageScene object and
 * gives each button the car ID of the matching grid entry. Start collects the CarInformations of
 * each grid child in sorted order. SetupCars then assigns the IDs by index and hides the buttons
 * that are left over.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetupCarsList : MonoBehaviour {

    public GameObject CarsView;

    private UIGridSelected grid;
    private List<CarInformations> MyCars; 

	// Use this for initialization
	void Start () {


        MyCars = new List<CarInformations>();

        GameObject garage = GameObject.Find("_Inst_GarageScene");
        // If the garage object or its grid is missing, MyCars stays empty, so SetupCars hides
        // every button.
        if(garage != null)
        { 
            GameObject child = utiles.findChildByName(garage, "carView");

            grid = utiles.findChildByName<UIGridSelected>(child, "camera");

            if (grid != null)
            {

                CarButton[] buttons = CarsView.GetComponentsInChildren<CarButton>();

                foreach(CarButton item in buttons)
                {
                    item.grid = grid;
                    item.handler = gameObject;
                }

                // The order of SortedChilds decides which button gets which car: grid entry i goes
                // to button i.
                for (int i = 0; i < grid.SortedChilds.Count; i++)
                {
                    GameObject go = grid.SortedChilds[i].gameObject;


                    // Each grid child must carry CarInformations, because cinfo is dereferenced
                    // right away.
                    CarInformations cinfo = go.GetComponent<CarInformations>();

                    string key =  cinfo.carName + "_locked_status";

                    bool lockedStatus = PlayerPrefsWrapper.GetString(key, "true") == "true";

                    MyCars.Add(cinfo);
                }
            }
        }

        SetupCars();
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}



    private void SetupCars()
    {
        CarButton[] buttons = CarsView.GetComponentsInChildren<CarButton>();

        int i = 0;
        // There must be at least as many buttons as cars. For example, 5 cars and 8 buttons fill
        // buttons 0 to 4 here and hide buttons 5 to 7 below.
        for (; i < MyCars.Count; i++)
        {
            buttons[i].grid = grid;
            buttons[i].CarId = MyCars[i].carID;
            buttons[i].handler = gameObject;
        }

        // i carries on from where the first loop stopped, so only the buttons without a car are
        // deactivated.
        for(; i<buttons.Length;i++)
        {
            buttons[i].gameObject.SetActive(false);
        }
		
    }

    private void OnClick(CarButton car)
    {
    }


    private void OnSelect(CarButton car)
    {
    }


}

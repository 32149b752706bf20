/*
 * Fills the garage car buttons in two views, CarsView and ShareCarsView, from the
 * VideoCarsButton.VideoCars and ShareCars lists, and closes itself once a car is clicked. Start
 * finds the grid under _Inst_GarageScene and points every CarButton at it, with this object as
 * handler. SetupCars then gives the first buttons car IDs in list order and hides the rest. A
 * click forwards the car's ID to the button, removes this object a tenth of a second later and
 * re-enables the CameraRotate GUI.
 */
using UnityEngine;
using System.Xml.Serialization;

public class VideoCars : MonoBehaviour
{
    public GameObject CarsView;
    public GameObject ShareCarsView;


    UIGridSelected grid;
    GuiManager gui;

    float elapsed;

    void OnDestroy()
    {
    }
   
    
    void Start()
    {
        
        if (gui == null)
        {
            gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }
    
        GameObject go = GameObject.Find("_Inst_GarageScene");

        GameObject o = utiles.findChildByName(go, "carView");

        grid = utiles.findChildByName<UIGridSelected>(o, "camera");


        CarButton[] buttons = CarsView.GetComponentsInChildren<CarButton>();

        foreach (CarButton button in buttons)
        {
            button.grid = grid;
            button.handler = gameObject;

        }

        buttons = ShareCarsView.GetComponentsInChildren<CarButton>();
        foreach (CarButton button in buttons)
        {
            button.grid = grid;
            button.handler = gameObject;

        }

        SetupCars();
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > 5)
        {
            elapsed = 0;
        }
        else
        {
            return;
        }
    }


    void SetupCars()
    {
        CarButton[] buttons = CarsView.GetComponentsInChildren<CarButton>();

        for (int i = 0; i < VideoCarsButton.VideoCars.Count; i++)
        {
            buttons[i].grid = grid;
            buttons[i].CarId = VideoCarsButton.VideoCars[i].carID;
            buttons[i].handler = gameObject;


            buttons[i].setInfo();

        }
        // Buttons beyond the list length are deactivated: with 4 cars and 6 buttons, buttons 4 and
        // 5 are hidden.
        for (int i = VideoCarsButton.VideoCars.Count; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(false);
        }

        buttons = ShareCarsView.GetComponentsInChildren<CarButton>();
        for (int i = 0; i < VideoCarsButton.ShareCars.Count; i++)
        {
            buttons[i].grid = grid;
            buttons[i].CarId = VideoCarsButton.ShareCars[i].carID;
            buttons[i].handler = gameObject;


            buttons[i].setInfo();

        }
        for (int i = VideoCarsButton.ShareCars.Count; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(false);
        }
    }

    void OnClick(CarButton car)
    {
        car.OnClick(car.CarId);  
        
        // Destruction happens 0.1 seconds later through Invoke, not within this click.
        Invoke("destroy", 0.1f);

    }

    void destroy()
    {
        GameObject.Destroy(gameObject);
       // Destroy takes effect at the end of the frame, so the camera lookup below still runs.
       CameraRotate cam = FindObjectOfType<CameraRotate>();
       if(cam) cam.EnableGUI();       
    }

    void OnSelect(CarButton car)
    {
        
        
        
    }
}

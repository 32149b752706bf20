/*
 * While sourceObject is set, clamps rpmValue to 0..9999 each frame and hands it to the rpmNumber
 * display. sourceObject's children serve as the digit sprites.
 */
using UnityEngine;


/*
 * RPM Counter for displaying the RPM value in the UI
*/
[ExecuteInEditMode()]
public class rpmCounterGUI : MonoBehaviour {
	
	public rpmNumber currentNumber;
	public GameObject sourceObject;
	private float lastSpeedValue;
    public Color color;
    public int rpmValue=100;
	
    void Start () {
    }

   
    void updateSpeed() {

        if (rpmValue < 0)
            rpmValue = 0;
        if (rpmValue > 9999)
            rpmValue = 9999;
        lastSpeedValue = rpmValue;
        currentNumber.setNumberSpeed((int)rpmValue, sourceObject);
    }
    void Update()
    {
        if (sourceObject != null)
            updateSpeed();
    }
}

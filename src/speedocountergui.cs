using UnityEngine;


/*
 * Speed counter for the Speedometer
 */
[ExecuteInEditMode()]
public class speedoCounterGUI : MonoBehaviour {
	
	public speedoNumber currentNumber;
	public GameObject sourceObject;
	private float lastSpeedValue;
    public Color color;
    public int speedValue=100;
	
    void Start () {
    }

    // set the speed number to the given speed
    void updateSpeed() {

        // Clamped to 0–999 because the display has three digits.
        if (speedValue < 0)
            speedValue = 0;
        if (speedValue > 999)
            speedValue = 999;
        lastSpeedValue = speedValue;
        currentNumber.setNumberSpeed((int)speedValue, sourceObject);
    }
    void Update()
    {
        // Nothing is shown until a source object holding the digit sprites is set.
        if(sourceObject!=null)
        updateSpeed();
    }
}

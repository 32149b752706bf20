using UnityEngine;

/** Class containing the objects with which the
    SpeedMeter class interacts.
*/
[System.Serializable] public class speedMeterObjects {
	public progressBarGUI leftRPMBar;
	public progressBarGUI rightRPMBar;
	public speedoCounterGUI speedCounter;
	public rpmCounterGUI rpmCounter;
	public Transform rpmNeedle;
	public Transform speedNeedle;
}
[ExecuteInEditMode()]
/*
 * The speed meter:
 * a script to use in the Speed Meter prefab
 * that supports two progress bar UI elements, a speed number, a rpm number
 * and 2 needles for showing the RPM and speed
 */
public class speedMeterGUI : MonoBehaviour {
	
	
	
	public int rpmValue=0;
	public int speedValue=0;
	public int maxRpmLimit=100;
	public float minRpmAngle=75;
	public float maxRpmAngle=275;
	public int maxSpeedLimit=999;
	public float minSpeedAngle=75;
	public float maxSpeedAngle=275;
	
	// the objects to which the class communicates
	public speedMeterObjects objects=new speedMeterObjects();

    void Update()
    {
        // Clamped in place, so the inspector values also stay within the limits.
        rpmValue = Mathf.Clamp(rpmValue, 0, maxRpmLimit);
        speedValue = Mathf.Clamp(speedValue, 0, maxSpeedLimit);
        // The bars read rpmValue as a percent and clamp it to 0–100 themselves.
        if (objects.leftRPMBar)
            objects.leftRPMBar.progress = rpmValue;
        if (objects.rightRPMBar)
            objects.rightRPMBar.progress = rpmValue;
        // set the speed number
        if (objects.speedCounter)
            objects.speedCounter.speedValue = speedValue;

        // set the rpm number
        if (objects.rpmCounter)
            objects.rpmCounter.rpmValue = rpmValue * 100;
        // rotate the RPM needle
        if (objects.rpmNeedle)
        {
            // The angle is linear between the minimum and maximum. With the defaults, 50 of 100
            // gives 75 + 0.5·200 = 175 degrees.
            float t = (float)rpmValue / (float)maxRpmLimit;
            float angle = Mathf.Lerp(minRpmAngle, maxRpmAngle, t);
            objects.rpmNeedle.localRotation = Quaternion.Euler(0f, 180f, angle);
        }

        // rotate the speed needle
        if (objects.speedNeedle)
        {
            float t = (float)speedValue / (float)maxSpeedLimit;
            float angle = Mathf.Lerp(minSpeedAngle, maxSpeedAngle, t);
            objects.speedNeedle.localRotation = Quaternion.Euler(0f, 180f, angle);
        }
    }
}

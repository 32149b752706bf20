// Stand-in for Edy's Vehicle Physics CarMain: keeps the Cars list and which one is selected; selecting enables a car and points the camera at it.
using UnityEngine;

public class CarMain : MonoBehaviour
{
    public static bool speedHackDetected;

    public CarControl[] Cars = new CarControl[1];
    public CameraControl cameraControl;
    public int selected = -1;

    public CarControl SelectedCar => selected >= 0 && selected < Cars.Length ? Cars[selected] : null;

    public void SelectCar(CarControl car)
    {
        selected = System.Array.IndexOf(Cars, car);
        if (car == null) return;
        car.enabled = true;
        if (cameraControl != null)
        {
            cameraControl.Target = car.transform;
            cameraControl.UpdateTarget();
        }
    }

    public void DisableCar(CarControl car)
    {
        if (car != null) car.enabled = false;
    }

    // Puts the selected car (else the first) at the given point, at rest.
    public void resetCar(Transform point)
    {
        CarControl car = SelectedCar != null ? SelectedCar : Cars[0];
        if (car == null) return;
        car.transform.position = point.position;
        car.transform.rotation = point.rotation;
        Rigidbody body = car.GetComponent<Rigidbody>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
    }

    // Releases every car's controls.
    public void Reset()
    {
        foreach (CarControl car in Cars)
        {
            if (car == null) continue;
            car.steerInput = car.motorInput = car.brakeInput = car.handbrakeInput = 0f;
        }
    }
}

/*
 * Turns a car's brake and reverse light children on and off each frame from its CarControl inputs
 * and rigidbody velocity.
 */
using UnityEngine;

public class Carlights : MonoBehaviour
{

    Transform Brakelight;
    Transform Reverselight;
    float checkInput;
    float checkBreakInput;
    float checkHandbrake;
    float velocity;
    CarControl control;
    bool goreverse;

    void Start()
    {
        control = gameObject.GetComponent<CarControl>();
        Brakelight = transform.FindChild("Carbrakelight");
        Reverselight = transform.FindChild("Carreverselight");
    }

    void Update()
    {
        checkInput = control.motorInput;
        checkHandbrake = control.handbrakeInput;
        checkBreakInput = control.brakeInput;
        velocity = rigidbody.velocity.magnitude;
        // Any positive handbrake or brake input lights the brake light, whatever the speed.
        if ((checkHandbrake > 0) || (checkBreakInput > 0))
        {
            Brakelight.gameObject.SetActive(true);
        }
        else
        {
            Brakelight.gameObject.SetActive(false);
        }

        if (Reverselight)
        {
            // Velocity projected on the car's forward axis; below -0.5 the car is moving
            // backwards, e.g. 3 units/s straight back gives -3.
            float fDot = Vector3.Dot(rigidbody.velocity, transform.forward);

            if (fDot < -0.5) goreverse = true;
            else goreverse = false;


            // Needs both backward motion and gear -1; the activeSelf checks avoid redundant
            // SetActive calls.
            if ((goreverse) && (control.gearInput == -1))
            {
                if (!Reverselight.gameObject.activeSelf)
                    Reverselight.gameObject.SetActive(true);
            }
            else
            {
                if (Reverselight.gameObject.activeSelf)
                    Reverselight.gameObject.SetActive(false);
            }
        }
    }
}

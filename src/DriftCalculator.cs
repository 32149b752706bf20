/*
 * Adds up skidTime while the car drifts, judged each frame from the rigidbody velocity and the
 * skid values of the first four wheels from CarVisuals. Drifting needs speed of at least 20,
 * motion not close to forward, and at least one wheel skidding. Otherwise pauseTime counts down
 * from 2 seconds, and skidTime resets only when pauseTime runs out, so short breaks keep the
 * total.
 */
using UnityEngine;

public class DriftCalculator : MonoBehaviour
{

    private CarControl control;
    private CarVisuals visual;

    private WheelVisualData[] wheelsData;

    private WheelVisualData wheel1;
    private WheelVisualData wheel2;
    private WheelVisualData wheel3;
    private WheelVisualData wheel4;

    internal float skidTime = 0;
    internal float pauseTime = 0;
    private float maxPauseTime = 2f;

    private Vector3 vel;
    private float vel_magnitude;
    private bool stright;
    private bool skiding;


    // Use this for initialization
    void Start()
    {

        control = GetComponent<CarControl>();

        visual = GetComponent<CarVisuals>();

        wheelsData = visual.getWheelData();

        wheel1= wheelsData[0];
        wheel2= wheelsData[1];
        wheel3= wheelsData[2];
        wheel4= wheelsData[3];

        pauseTime  = maxPauseTime;
    }

    // Update is called once per frame
    void Update()
    {

        vel = rigidbody.velocity;
        vel_magnitude = vel.magnitude;
        // Motion counts as straight when the forward component is above 90% of speed, i.e. within
        // about 25.8 degrees (acos 0.9) of forward.
        stright = Vector3.Dot(vel, transform.forward) > vel_magnitude * 0.9f;
       skiding = wheel1.skidValue > 0 ||
                 wheel2.skidValue > 0 ||
                 wheel3.skidValue > 0 ||
                 wheel4.skidValue > 0;

       // Example: at speed 25 moving sideways with a skidding wheel, the car is drifting; at speed
       // 25 going straight, or at any speed below 20, pauseTime only drains.
       if(vel_magnitude >= 0.5 && stright)
       {
           notDrifting();
       }else if(vel_magnitude < 20)
       {
           notDrifting();
       }else if(skiding)
       {
          isDrifting();    
       }else {
           notDrifting();
       }
     

    }


    internal bool Stright
    {
        get { return stright; }
    }

    internal bool IsSkiding
    {
        get { return skiding; }
    }

    void isDrifting()
    {
        skidTime += Time.deltaTime;
        pauseTime = maxPauseTime;
    }


    void notDrifting()
    {
        pauseTime -= Time.deltaTime;
        // pauseTime is not clamped; it keeps falling until isDrifting sets it back to 2.
        if(pauseTime <= 0)
        {
             skidTime = 0;
            
        }
    }


}

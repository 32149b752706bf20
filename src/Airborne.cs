/*
 * Measures how long the car flies. Update tracks horizontal speed in the car's own frame. While
 * CarControl reports the car off the ground at more than 1 unit per second, it accumulates flight
 * time. Each finished flight is passed to GameData.AirTime and added to totalAirtime, which
 * getFinalScore returns.
 */
using UnityEngine;

public class Airborne : MonoBehaviour
{
    public float timeOffset = 1f;
    private GameObject main;
    private CarControl carControl;

    private NetworkRigidbody nbody;

    private GameSession session;
    private float tempElapsed;

    public float rigidVelocity;
    public bool isAirborne;
    public float totalAirtime;
    public float currentAirTime;
    private Vector2 vel;
    public float speed;
    /// <summary>
    /// valid is cleared when the car collides while airborne and set again only once it is
    /// grounded, so no new flight counts before a landing.
    /// </summary>
    private bool valid;

    void Awake ()
    {
        carControl = GetComponent<CarControl> ();
        nbody = GetComponent<NetworkRigidbody> ();
        main = GameObject.Find ("MAIN");
    }

    void Start ()
    {
        session = GameSession.instance;
    }

    void Update ()
    {
        if (carControl == null) {
            return;
        }

        if (RelayGUIInput.instance != null && session.isGameOver) {
            return;
        }

        Vector3 v = rigidbody.velocity;
        v.y = 0;
        vel.x = Vector3.Dot (v, transform.forward);
        vel.y = Vector3.Dot (v, transform.right);
        speed = vel.magnitude;

        if (carControl.grounded) {
            valid = true;
        }

        if (!carControl.grounded && speed > 1f && valid) {
            if (!isAirborne) {
                currentAirTime = 0f;
                // Starting at -timeOffset drops the first timeOffset seconds of each flight; with
                // timeOffset 1, a 2.5 second jump records 1.5 seconds.
                tempElapsed = -timeOffset;
                isAirborne = true;
            }

            tempElapsed += Time.deltaTime;
            if (tempElapsed > 0f) {
                currentAirTime = tempElapsed;
            }
        }
        else if (isAirborne) {
            //wait until landing and the refresh
            saveTime ();
        }
    }

    void OnCollisionEnter (Collision col)
    {
        if (isAirborne) {
            valid = false;
            saveTime ();
        }
    }

    void saveTime ()
    {
        if (currentAirTime > 0f) {
            GameData.AirTime (currentAirTime);
        }

        totalAirtime += currentAirTime;
        currentAirTime = 0f;
        tempElapsed = -timeOffset;
        isAirborne = false;
    }

    public float getFinalScore ()
    {
        // Adds a flight still in progress so that it counts toward the returned total.
        if (currentAirTime > 0) {
            totalAirtime += currentAirTime;
        }
        return totalAirtime;
    }
}

/*
 * Gives a ball extra bounce and an impact sound on collisions, and shows a Wind effect after fast
 * car hits. Wind turns on above WindTurnOnVelocity and turns off in Update once speed falls below
 * WindTurnOffVelocity; the gap between the two keeps it from flickering.
 */
using UnityEngine;

public class SoccerBallBouncer : MonoBehaviour
{
    public float bounceMultiplier = 1.5f;
    public float WindTurnOnVelocity = 40.0f;
    public float WindTurnOffVelocity = 30.0f;
    void Start()
    {
        audio = GetComponent<AudioSource>();
        utiles.enableChildrenByName(transform, false, "Wind");
    }
    AudioSource audio;
    private bool enableWind;
    public float ballVelocity;
    void OnCollisionEnter(Collision collision)
    {
        if (collision == null || collision.contacts == null || collision.contacts.Length == 0)
            return;
        bool isCarColider = collision.transform.root.GetComponent<CarVisuals>() ? true : false;
        var velocity = collision.relativeVelocity.magnitude;
        var collisionNormal = collision.contacts[0].normal;
        // The boost applies only to car hits slower than 60 whose contact normal has a y below
        // 0.5. The second force adds an upward push scaled by impact speed.
        if (isCarColider && velocity < 60.0f && collisionNormal.y < 0.5f)
        {
            gameObject.rigidbody.AddForce(collision.relativeVelocity * bounceMultiplier);
            gameObject.rigidbody.AddForce(collision.relativeVelocity.magnitude * Vector3.up * bounceMultiplier);
        }
        if (isCarColider)
        {
            // Volume is speed divided by 20: a car hit at 10 gives 0.5 and reaches full volume at
            // 20, while other hits stay between 0.1 and 0.5.
            audio.volume = Mathf.Clamp(velocity / 20.0f, 0.0f, 1.0f);
        }
        else
        {
            audio.volume = Mathf.Clamp(velocity / 20.0f, 0.1f, 0.5f);
        }
        audio.Play();

        // turn on wind vfx
        if (isCarColider && velocity > WindTurnOnVelocity)
        {
            utiles.enableChildrenByName(transform, true, "Wind");
            enableWind = true;
        }
    }

    void Update()
    {
        if (rigidbody == null)
        {
            return;
        }
        // ballVelocity is refreshed every frame, even while wind is off.
        ballVelocity = rigidbody.velocity.magnitude;

        if (!enableWind)
        {
            return;
        }
        if (rigidbody.velocity.magnitude < WindTurnOffVelocity)
        {
            enableWind = false;
            utiles.enableChildrenByName(transform, false, "Wind");
        }
    }
}

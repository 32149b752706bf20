/*
 * Plays a short-lived effect where a ball hits this object. On each collision with a NetworkBall
 * it spawns Effect at the first contact point, with its up axis along the contact normal, and
 * destroys it after Period seconds.
 */
using UnityEngine;

public class HitWallEffect : MonoBehaviour
{
    public GameObject Effect;
    public float Period;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision c)
    {

        var ball = c.gameObject.GetComponent<NetworkBall>();
        if (ball != null)
        {
            GameObject effect = (GameObject)Instantiate(Effect);
            effect.transform.position = c.contacts[0].point;
            effect.transform.up = c.contacts[0].normal;
            Destroy(effect, Period);
        }

    }
}

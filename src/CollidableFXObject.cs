/*
 * Spawns a timed effect wherever this trigger object is touched. When the collider's grandparent
 * carries a NetworkRigidbody that IsMine and is not IsAI, it also calls Vibrate and sends HitBulb
 * to the object named MAIN, then destroys itself. The Android vibrator handle and the origin
 * effect spawn live in statics, so only the first instance to run Start does either.
 */
using UnityEngine;

public class CollidableFXObject : MonoBehaviour
{
    public GameObject CollisionEffect;
    public float EffectLifeTime = 1.0f;
    public bool VibrateOnCollision = true;
    GameObject MAIN;

    /// <summary>
    /// Vibrator class
    /// </summary>
    private static AndroidJavaObject Vibrator;
    private static bool VibratorInited = false;
    static bool dummyCreated = false;

    // Use this for initialization
    void Start()
    {
        MAIN = GameObject.Find("MAIN");
        // Fetches the vibrator system service through the current Unity activity once and shares
        // it with every instance.
        if (!VibratorInited)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            Vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
            VibratorInited = true;
        }
        // The first Start across all instances spawns one CollisionEffect at the origin, which is
        // destroyed after EffectLifeTime.
        if (!dummyCreated)
        {
            GameObject destroyer = Instantiate(CollisionEffect) as GameObject;
            destroyer.transform.position = Vector3.zero;
            destroyer.transform.rotation = Quaternion.identity;
            Destroy(destroyer, EffectLifeTime);
            dummyCreated = true;
        }
    }
    void Dummy()
    {
        Handheld.Vibrate();
    }
    static void Vibrate(long time)
    {
    }
    void OnTriggerEnter(Collider other)
    {
        // Instantiate the effect where this object hit, with the same rotation as this object.
        if (CollisionEffect)
        {
            GameObject destroyer = Instantiate(CollisionEffect) as GameObject;
            destroyer.transform.position = transform.position;
            destroyer.transform.rotation = transform.rotation;
            Destroy(destroyer, EffectLifeTime);
        }
        // Only colliders nested two levels deep are checked for an owner. When the parent or
        // grandparent is missing, the method returns before Destroy, so this object stays alive.
        if (other.transform.parent == null)
            return;
        Transform colMt = other.transform.parent.parent;
        if (colMt == null)
            return;
        NetworkRigidbody myNet = colMt.GetComponent<NetworkRigidbody>();
        if (myNet != null && myNet.IsMine && !myNet.IsAI)
        {
            if (VibrateOnCollision)
                Vibrate(100);
            if (MAIN == null)
                MAIN = GameObject.Find("MAIN");
            if (MAIN != null)
                MAIN.SendMessage("HitBulb", SendMessageOptions.DontRequireReceiver);
        }
        // Reached whenever a grandparent exists, whether or not it had a matching
        // NetworkRigidbody.
        Destroy(gameObject);
    }
}

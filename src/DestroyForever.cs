using UnityEngine;

public class DestroyForever : MonoBehaviour
{

    /// <summary>
    /// Static, so it survives scene loads: only the first instance to run Start lives, and later
    /// ones destroy themselves.
    /// </summary>
    static bool createdBefore = false;
    void Awake()
    {
        if (!Application.isPlaying)
        {
            createdBefore = false;
        }
    }
    // Use this for initialization
    void Start()
    {
        if (createdBefore == true)
        {
            DestroyObject(this.gameObject);
        }

        createdBefore = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

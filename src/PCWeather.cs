/*
 * Stores the most recently awakened instance in a static field and hides the assigned object
 * whenever this component is enabled.
 */
using UnityEngine;

public class PCWeather : MonoBehaviour
{
    public static PCWeather Instance;
    public GameObject go;
    public string type;
    public NoiseEffect noiseEffect;
    public bool skidMark;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        go.SetActive(false);
    }

}

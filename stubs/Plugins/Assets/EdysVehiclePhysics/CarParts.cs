// Stand-in for Edy's Vehicle Physics car parts (CarWheel, CarVisuals, WheelVisualData, Skidmarks, CarSettings, CarSound, CarExternalInput): they hold the values the game sets and reads.
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    public float health = 100f;

    public WheelCollider getWheelCollider() => GetComponent<WheelCollider>();
}

public class WheelVisualData
{
    public float skidValue;
}

public class Skidmarks : MonoBehaviour { }

public class CarVisuals : MonoBehaviour
{
    public static bool tyreBurstable = true;

    public Transform MeshFL, MeshFR, MeshRL, MeshRR;
    public GameObject puncheredTyre;
    public Skidmarks skidmarks;
    public Color smokeColor = Color.white;
    public float smokeStartTime = 2f;
    public bool disableWheelVisuals, onGrass;
    public float[] wheelSparks = new float[4];
    readonly WheelVisualData[] m_WheelData = { new WheelVisualData(), new WheelVisualData(), new WheelVisualData(), new WheelVisualData() };

    // As Edy's: with none set, the scene's skidmarks manager is used.
    void Start() { if (skidmarks == null) skidmarks = FindObjectOfType<Skidmarks>(); }

    public WheelVisualData[] getWheelData() => m_WheelData;
    public Skidmarks getSkidMark() => skidmarks;
}

public class CarSettings : MonoBehaviour
{
    public bool tc = true;
    public int tractionAxle;
}

public class CarSound : MonoBehaviour
{
    public float skidMaxVolume = 1f;
    public float maxPitchFactor = 1f;

    public void NosOn() { }
    public void NosOff() { }
}

public class CarExternalInput : MonoBehaviour
{
    protected CarControl m_CarControl;
}

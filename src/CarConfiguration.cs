/*
 * Holds per-car configuration data with ad counters, and a MonoBehaviour that exposes a list of
 * these records through a static Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CarConfiguration
{
    public string id;

    public int maxAdCount;

    public int currentAdCount;

    public string extraInfo;
}

public class CarConfigurationManager : MonoBehaviour
{
    public static CarConfigurationManager Instance;

    public List<CarConfiguration> CarConfigs;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

}

/*
 * Seeds player prefs profiles from the Config resource at startup. Awake loads it, applies the
 * common list to the "Common" profile, the config list to the current profile and the player-pref
 * list to the string.Empty profile, then refreshes dynamic labels so they show the written values.
 * If the resource is missing an error is logged and nothing is written.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigManager : MonoBehaviour
{
    public static Config config;
    public static string configFileName = "configFile";

    void Awake()
    {
        config = Resources.Load(configFileName, typeof(Config)) as Config;
        if (config == null)
        {
            Debug.LogError("unable to find config file " + configFileName);
            return;
        }

        DoConfig("Common");
        DoConfig(PlayerPrefsWrapper.GetCurrentProfile());
        DoConfig(string.Empty);

        UILabelDynamic.Refresh();

    }

    // Use this for initialization
    void Start()
    {
    }

    public static void DoConfig(string profile, List<Config.ConfigValue> list)
    {
        // Each entry is written when it is AlwayesOverride or when the profile lacks its key.
        // Values that fail to parse, a null string or a texture not found in Resources are skipped
        // without a message; e.g. FloatType "12.5" writes 12.5 but "abc" writes nothing.
        for (int index = 0; index < list.Count; index++)
        {
            Config.ConfigValue cv = list[index];
            switch (cv.type)
            {
                case DataChunk.DataType.FloatType:
                    if ((cv.change == Config.ChangeType.IfNotFound && !PlayerPrefsWrapper.HasKeyInProfile(profile, cv.key)) ||
                        (cv.change == Config.ChangeType.AlwayesOverride))
                    {
                        float fvalue;
                        if(float.TryParse(cv.value,out fvalue))
                            PlayerPrefsWrapper
						.SetFloatToProfile(profile, cv.key, fvalue);
                    }
                    break;
                case DataChunk.DataType.IntType:
                    if ((cv.change == Config.ChangeType.IfNotFound && !PlayerPrefsWrapper.HasKeyInProfile(profile, cv.key)) ||
                        (cv.change == Config.ChangeType.AlwayesOverride))
                    {
                        int ivalue;
                        if (int.TryParse(cv.value, out ivalue))                        
                            PlayerPrefsWrapper.SetIntToProfile(profile, cv.key, ivalue);
                    }
                    break;
                case DataChunk.DataType.StringType:
                    if ((cv.change == Config.ChangeType.IfNotFound && !PlayerPrefsWrapper.HasKeyInProfile(profile, cv.key)) ||
                        (cv.change == Config.ChangeType.AlwayesOverride))
                    {
                        string svalue = cv.value;
                        if(svalue != null)
                        PlayerPrefsWrapper.SetStringToProfile(profile, cv.key, svalue);
                    }
                    break;
                case DataChunk.DataType.TextureType:
                    if ((cv.change == Config.ChangeType.IfNotFound && !PlayerPrefsWrapper.HasKeyInProfile(profile, cv.key)) ||
                        (cv.change == Config.ChangeType.AlwayesOverride))
                    {
                        Texture2D tval = Resources.Load(cv.value, typeof(Texture2D)) as Texture2D;
                        if (tval != null)
                            PlayerPrefsWrapper.SetIconToProfile(profile, cv.key, tval);
                    }
                    break;
            }
        }
    }

    public static void DoConfig(string profile)
    {
        // config stays null before Awake loads it or when the load fails, so nothing is written
        // then.
        if (config == null)
            return;

        // The profile name picks the list: string.Empty gives playerPrefList, "Common" gives
        // commonList and any other name gives configList, so a current profile named "Common" also
        // receives commonList.
        if (profile == string.Empty)
            DoConfig(profile, config.playerPrefList);
        else if(profile == "Common")
            DoConfig(profile, config.commonList);
        else        
            DoConfig(profile, config.configList);        
    }
}

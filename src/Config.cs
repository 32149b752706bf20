/*
 * Holds three lists of key, type, value and write-rule entries that ConfigManager writes into
 * player prefs profiles.
 */
using UnityEngine;
using System.Collections.Generic;

// config file for general game settings
// this stores values into playerprefs

public class Config : MonoBehaviour
{
    DataChunk data;

    /// <summary>
    /// IfNotFound writes a value only when the profile lacks its key; AlwayesOverride writes it on
    /// every run.
    /// </summary>
    public enum ChangeType {
        IfNotFound,
        AlwayesOverride,
    }
    [System.Serializable]
    public class ConfigValue
    {
        public string key;
        public DataChunk.DataType type;
        public string value;
        public ChangeType change;     
    }

    public List<ConfigValue> configList;
    public List<ConfigValue> commonList;
    public List<ConfigValue> playerPrefList;

	public static int GetInt(string key){
		return 0;
    }
    
    public static float GetFloat(string key)
    {
        return 0;
    }

    public string GetString (string key) 
    {
        return string.Empty;
    }
}

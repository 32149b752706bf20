/*
 * Holds action-to-key bindings as a singleton asset loaded from Resources as "XInput", or as a
 * blank instance when none is found. The working list actionKeys is rebuilt from defaultMapping,
 * with PlayerPrefs overrides stored under "XINPUT_KEY_" plus the action name, and all lookups,
 * rebinding and presets act on that list. SaveKey and preset loads write to the same PlayerPrefs
 * keys, so bindings persist between runs. Presets come from the serialized presetA and presetB
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Custom Input Manager
/// </summary>
public class XInput : ScriptableObject
{

    static XInput _instance;
    private List<ActionKey> actionKeys;
    public List<ActionKey> defaultMapping = new List<ActionKey>();
    public List<ActionKey> presetA = new List<ActionKey>();
    public List<ActionKey> presetB = new List<ActionKey>();

    /// <summary>
    /// Singleton pattern
    /// </summary>
    public static XInput instance
    {
        get
        {
            // Get runs only on first access, and it also applies the saved prefs.
            if (_instance == null)
            {
                _instance = Get();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Private singleton support
    /// </summary>
    static XInput Get()
    {
        var instance = Resources.Load("XInput", typeof(XInput)) as XInput;
        if (instance == null)
        {
            instance = ScriptableObject.CreateInstance<XInput>();
        }
        instance.loadFromPrefs();

        return instance;
    }

    void Start()
    {
    }

    public void loadFromPrefs()
    {
        
        actionKeys = new List<ActionKey>();
        foreach(ActionKey key in defaultMapping) {
            // New entries are built so that rebinding never alters the serialized defaultMapping
            // objects.
            ActionKey akey = new ActionKey();
            akey.name = key.name;
            akey.keycode = key.keycode;
            KeyCode kcode = key.keycode;
            string pref = PlayerPrefs.GetString("XINPUT_KEY_" + key.name);
            if(!string.IsNullOrEmpty(pref)) {
                kcode = (KeyCode) System.Enum.Parse(typeof(KeyCode), pref);
            }
            // A saved value of None is ignored, which keeps the default key.
            if(kcode != KeyCode.None) {
                akey.keycode = kcode;
            }
            actionKeys.Add(akey);
        }
    }

    /// <summary>
    /// Returns the name of the action that uses a key, or an empty string
    /// </summary>
    public string IsKeyUsed(KeyCode kcode)
    {
        foreach (ActionKey key in actionKeys)
        {
            // The first match wins, so if several actions share a key, only the earliest one's
            // name is returned.
            if (key.keycode == kcode)
                return key.name;
        }
        return string.Empty;
    }

    public KeyCode GetKeyFor(string keycode)
    {
        if(actionKeys == null)
        {
            actionKeys = new List<ActionKey>(defaultMapping);
        }
        ActionKey ackey = null;
        for (int i = 0; i < actionKeys.Count;i++)
        {
            ActionKey key = actionKeys[i];
            if (key.name == keycode)
            {
                ackey = key;
                break;
            }
        }
        if (ackey != null)
            return ackey.keycode;
        // An unknown action name yields KeyCode.None.
        return KeyCode.None;
    }

    public void SaveKey(string actiontochange, KeyCode newkey)
    {
        // An unknown action is ignored and nothing is saved.
        ActionKey ackey = actionKeys.Find(x => x.name == actiontochange);
        if(ackey != null) {
            ackey.keycode = newkey;
            PlayerPrefs.SetString("XINPUT_KEY_" + ackey.name, ackey.keycode.ToString());
        }
    }

    public void LoadPreset(string preset)
    {
        if (string.IsNullOrEmpty(preset))
            return;
        if (preset == "Default")
        {
            _loadPreset(defaultMapping);
        }
        else if (preset == "PresetA")
        {
            _loadPreset(presetA);
        }
        else if (preset == "PresetB")
        {
            _loadPreset(presetB);
        }
        // The name is stored even if it matches none of the three presets; in that case the
        // bindings stay as they were.
        PlayerPrefs.SetString("XINPUT_PRESET", preset);
    }

    void _loadPreset(List<ActionKey> mapping)
    {
        actionKeys = new List<ActionKey>();       
        // Looping over defaultMapping keeps only the actions it defines: entries found only in the
        // preset are dropped, and actions the preset lacks keep their default keys.
        foreach (ActionKey aKey in defaultMapping)
        {
            ActionKey key = new ActionKey();
            key.name = aKey.name;
            key.keycode = aKey.keycode;
            ActionKey newKey = mapping.Find(x => x.name == aKey.name);
            if (newKey != null)
            {
                key.name = newKey.name;
                key.keycode = newKey.keycode;
            }
            // Every action is written to PlayerPrefs, so the preset also replaces earlier custom
            // bindings the next time prefs are loaded.
            PlayerPrefs.SetString("XINPUT_KEY_" + key.name, key.keycode.ToString());
            actionKeys.Add(key);
        }

    }

    

    /// <summary>
    /// Serializable so that Unity stores the mapping lists inside the asset.
    /// </summary>
    [System.Serializable]
    public class ActionKey
    {
        /// <summary>
        /// Keyaction name
        /// </summary>
        public string name;
        /// <summary>
        /// Keycode associated with the action
        /// </summary>
        public KeyCode keycode;
    }
}

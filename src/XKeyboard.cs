using UnityEngine;

/// <summary>
/// Custom UI Keyboard
/// </summary>
public partial class XKeyboard : MonoBehaviour
{
    /// <summary>
    /// Set lazily by the instance getter via a scene search, so it is null when no XKeyboard is
    /// loaded.
    /// </summary>
    static XKeyboard _instance;
    private string actiontochange = string.Empty;
    private XInputKey[] allKeys;
    public GameObject info;
    private bool changenow = false;
    public GameObject ThurstMasterConnected;
    public GameObject NoThurstMaster;

    /// <summary>
    /// Singleton pattern
    /// </summary>
    public static XKeyboard instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<XKeyboard>();
            }
            return _instance;
        }
    }

    void Start()
    {
        Refresh();
    }

    void OnEnable()
    {
        // Clears any half-finished rebind left from the last time the screen was shown.
        Reset();

        // Shows the connected or not-connected wheel indicator, treating a missing WheelCtrl as
        // not connected.
        bool bIsConnected = WheelCtrl.instance() != null && WheelCtrl.instance().IsConnected();
        ThurstMasterConnected.SetActive(bIsConnected);
        NoThurstMaster.SetActive(!bIsConnected);
    }

    void OnDisable()
    {
        Reset();
    }
    /// <summary>
    /// Refresh the key labels in the UI
    /// </summary>
    public void Refresh()
    {
        if(allKeys == null)
        {
            // Child key widgets are gathered once; ones added later are not refreshed.
            allKeys = transform.GetComponentsInChildren<XInputKey>();
        }
        foreach(XInputKey ikey in allKeys)
        {
            ikey.Set();
        }
    }

    /// <summary>
    /// Wait for a new key for the given action
    /// </summary>
    public void GetKeyForAction(string actionname)
    {
        info.SetActive(true);	
        actiontochange  = actionname;
        // Update then polls every frame until a key arrives.
        changenow = true;
    }

    /// <summary>
    /// Reset the action variables
    /// </summary>
    public void Reset()
    {
        actiontochange = string.Empty;
        changenow = false;
        info.SetActive(false);
    }

    void Update()
    {
        if (changenow)
        {
            if(!string.IsNullOrEmpty(actiontochange))
            {
                KeyCode kcode = FetchKey();
                // Polling continues while no key is pressed; the first key saves, ends capture and
                // redraws the labels.
                if(kcode != KeyCode.None)
                {
                    XInput.instance.SaveKey(actiontochange, kcode);
                    Reset();
                    this.Refresh();
                }
            }            
        }
    }

    /// <summary>
    /// Returns the name of the action that already uses a key
    /// </summary>
    string sanitycheck(KeyCode kcode)
    {
        return XInput.instance.IsKeyUsed(kcode);
    }


    /// <summary>
    /// Support Preset Mapping
    /// </summary>
    void SetPreset(string preset)
    {
        XInput.instance.LoadPreset(preset);
        Refresh();
    }

}

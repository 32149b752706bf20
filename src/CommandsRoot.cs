    using UnityEngine;

/// <summary>
/// Parent for command clones; kept across scene loads so stacked commands survive a level change.
/// </summary>
public class CommandsRoot : MonoBehaviour {

    // Use this for initialization
    private void Start() {
        DontDestroyOnLoad(this);
    }

}

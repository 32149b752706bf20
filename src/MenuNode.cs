using UnityEngine;

/// <summary>
/// Describes a node in the menu system. Each node can be linked to another scene,
/// which will be loaded when this node is clicked
/// </summary>
public class MenuNode : MonoBehaviour
{
	/// <summary>
	/// Scene we should load when this node is clicked. If this is null or empty, nothing will happen.
	/// </summary>
	public string sceneName;
}

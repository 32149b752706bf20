/*
 * Component with no members; adding it to an object adds no behavior.
 */
using UnityEngine;

public class OnlyShadowMesh : MonoBehaviour {

}

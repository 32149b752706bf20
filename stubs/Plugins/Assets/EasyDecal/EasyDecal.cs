// Stand-in for Easy Decal (ch.sycoforge.Decal): ProjectAt draws nothing here.
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public class EasyDecal : MonoBehaviour
    {
        public static void ProjectAt(GameObject decalPrefab, GameObject receiver, Vector3 position, Vector3 normal) { }
    }
}

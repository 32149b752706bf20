// Stand-in for Easy Decal (ch.sycoforge.Decal): ProjectAt records each projection.
using System.Collections.Generic;
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public class EasyDecal : MonoBehaviour
    {
        public struct Projection
        {
            public GameObject decalPrefab, receiver;
            public Vector3 position, normal;
        }

        public static readonly List<Projection> Projections = new List<Projection>();

        public static void ProjectAt(GameObject decalPrefab, GameObject receiver, Vector3 position, Vector3 normal)
        {
            Projections.Add(new Projection { decalPrefab = decalPrefab, receiver = receiver, position = position, normal = normal });
        }
    }
}

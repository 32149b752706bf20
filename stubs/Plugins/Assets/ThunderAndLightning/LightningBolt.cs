// Stand-in for DigitalRuby ThunderAndLightning: the prefab-script base draws no bolt here; its parameters and the reorderable GameObject list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltParameters
    {
        public Vector3 Start, End;
    }

    public class LightningBoltPrefabScriptBase : MonoBehaviour
    {
        public virtual void CreateLightningBolt(LightningBoltParameters parameters) { }
    }

    [Serializable]
    public class ReorderableList_GameObject
    {
        public List<GameObject> List = new List<GameObject>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : Attribute
    {
        public ReorderableListAttribute(string tooltip) { }
    }
}

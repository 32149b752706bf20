// Stand-in for DigitalRuby ThunderAndLightning: the prefab-script base records each bolt asked for; its parameters and the reorderable GameObject list.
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
        public readonly List<LightningBoltParameters> Bolts = new List<LightningBoltParameters>();

        public virtual void CreateLightningBolt(LightningBoltParameters parameters) { Bolts.Add(parameters); }
    }

    [Serializable]
    public class ReorderableList_GameObject
    {
        public List<GameObject> List = new List<GameObject>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : Attribute
    {
        public readonly string Tooltip;
        public ReorderableListAttribute(string tooltip) { Tooltip = tooltip; }
    }
}

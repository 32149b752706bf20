using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// Implements base for a script that creates a lightning bolt along a path
    /// </summary>
    public abstract class LightningBoltPathScriptBase : LightningBoltPrefabScriptBase
    {
        /// <summary>
        /// Derived scripts take the bolt's path from these objects.
        /// </summary>
        [Header("Lightning Path Properties")]
        [ReorderableList("The game objects to follow for the lightning path")]
        public ReorderableList_GameObject LightningPath;
    }
}

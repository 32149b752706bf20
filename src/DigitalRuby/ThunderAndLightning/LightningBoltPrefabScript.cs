using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// Shows how to use a simple source / destination lightning bolt script
    /// 
    /// The object to spawn lightning must have a ThunderAndLightningScript to manage lightning prefabs.
    /// </summary>
    public class LightningBoltPrefabScript : LightningBoltPrefabScriptBase
    {
        [Tooltip("The source game object")]
        public GameObject Source;

        [Tooltip("The destination game object")]
        public GameObject Destination;

        public override void CreateLightningBolt(LightningBoltParameters parameters)
        {
            // No bolt is made unless both ends are set.
            if (Source == null || Destination == null)
            {
                return;
            }
            // The ends are read from the objects' world positions each time a bolt is made.
            parameters.Start = Source.transform.position;
            parameters.End = Destination.transform.position;
            base.CreateLightningBolt(parameters);
        }
    }
}

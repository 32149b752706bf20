// Stand-in for Unity's LayerMask: a layer bit mask; NameToLayer reads the project's layer table.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // The project's layer table: Unity's built-in layers; a user layer gets the next free slot from 8 on first use.
        public static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < layers.Length; i++) if (layers[i] == layerName) return i;
            for (int i = 8; i < layers.Length; i++) if (layers[i] == "") { layers[i] = layerName; return i; }
            return -1;
        }
    }
}

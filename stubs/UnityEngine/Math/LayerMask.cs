// Stand-in for Unity's engine (UnityEngine): LayerMask. Unity's built-in layer names are known; other names get
// the free user layers from 8 up, in the order first asked (the project's layer table is not here). Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int i = s_Layers.IndexOf(layerName);
            if (i >= 0)
                return i;
            if (s_Layers.Count >= 32)
                return -1;
            s_Layers.Add(layerName);
            return s_Layers.Count - 1;
        }

        public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.value = intVal; return m; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
    }
}

// Stand-in for UnityEngine.LayerMask: layer bit masks and the project's layer names (Unity's built-in ones plus the game's Ground and Placeable).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Maps names to layer bits from a fixed list rather than the project's layer settings, and
    /// lacks Unity's LayerToName.
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Ground", "Placeable"
        };

        private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}

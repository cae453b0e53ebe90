// Stand-in for UnityEngine.LayerMask: a bit mask of layers, with the project's layer-name table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own layers from the tag manager.
        private static readonly string[] s_LayerNames = BuildTable();

        /// <summary>
        /// Unity reads the layer names from the project's Tags and Layers settings, but this table
        /// is fixed in code, so a layer added or renamed in the project must be changed here too,
        /// or NameToLayer gives -1 for it.
        /// </summary>
        private static string[] BuildTable()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Terrain";
            names[9] = "Player";
            names[10] = "NPC";
            names[11] = "TopObject";
            names[12] = "TouchDetector";
            names[13] = "HiddenLayer";
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == null)
                {
                    names[i] = "";
                }
            }
            return names;
        }

        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // -1 for a name that is not in the table.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(s_LayerNames, layerName);
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length)
            {
                return "";
            }
            return s_LayerNames[layer];
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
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

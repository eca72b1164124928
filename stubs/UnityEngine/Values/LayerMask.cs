// Stand-in for UnityEngine's LayerMask: layer bit masks and the project's layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        // Unity's built-in layers; names the game asks for get the free slots from 8 on.
        private static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };

        public static int NameToLayer(string layerName)
        {
            lock (Names)
            {
                int index = Array.IndexOf(Names, layerName);
                if (index >= 0)
                {
                    return index;
                }
                for (int i = 8; i < Names.Length; i++)
                {
                    if (Names[i] == null)
                    {
                        Names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }
    }
}

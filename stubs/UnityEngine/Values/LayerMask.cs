// Stand-in for UnityEngine's LayerMask: layer bit masks and the project's layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        // Unity's built-in layers, then the project's (data/Layers.json: its user layers from 8 on); other names the
        // game asks for get the free slots after them.
        private static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            string[] project = JsonUtility.FromJson<Layers>(SceneStandIn.ReadData("Layers") ?? "{}").names ?? new string[0];
            Array.Copy(project, 0, Names, 8, Math.Min(project.Length, 24));
        }

        [Serializable]
        private class Layers
        {
            public string[] names;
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

// Stand-in for UnityEngine's assets (Sprite, Material, Mesh, TextAsset): blank objects that keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
        }

        // A blank material has no shader keywords switched on.
        public void DisableKeyword(string keyword)
        {
        }
    }

    public class Mesh : Object
    {
        private readonly Dictionary<int, List<Vector4>> uvs = new Dictionary<int, List<Vector4>>();

        public int vertexCount => 0;

        public void SetUVs(int channel, List<Vector4> uvs)
        {
            this.uvs[channel] = new List<Vector4>(uvs);
        }
    }

    public class TextAsset : Object
    {
        public string text => "";
    }
}

// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, MeshRenderer, TrailRenderer) and MeshFilter: blank components that keep what is set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set => sharedMaterials = new[] { value };
        }

        /// <summary>
        /// Unlike Unity, bounds here are always zero-sized at the transform's position, not the
        /// drawn extent.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh mesh;

        public Mesh sharedMesh => mesh ??= new Mesh();
    }
}

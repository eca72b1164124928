// Stand-in for UnityEngine's 2D colliders (Collider2D, CircleCollider2D, CapsuleCollider2D): shapes in world space from the transform.
namespace UnityEngine
{
    /// <summary>
    /// This stub has no isTrigger flag or Rigidbody2D link, which Unity's Collider2D has, and
    /// Physics2D here treats every live collider as a trigger.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Bounds bounds
        {
            get
            {
                GetShape(out Physics2D.Shape s);
                Vector2 c = (s.min + s.max) * 0.5f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), s.max - s.min);
            }
        }

        internal Vector2 WorldCenter(out Vector2 scale)
        {
            Vector3 ls = transform.lossyScale;
            scale = new Vector2(Mathf.Abs(ls.x), Mathf.Abs(ls.y));
            Vector3 local = new Vector3(offset.x * ls.x, offset.y * ls.y, 0f);
            Vector3 p = transform.position + transform.rotation * local;
            return new Vector2(p.x, p.y);
        }

        internal abstract void GetShape(out Physics2D.Shape s);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void GetShape(out Physics2D.Shape s)
        {
            Vector2 c = WorldCenter(out Vector2 scale);
            float r = radius * Mathf.Max(scale.x, scale.y);
            s = new Physics2D.Shape { circle = true, center = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };
        }
    }

    // The capsule is treated as its bounding box, upright (as Unity's default vertical capsule of this size).
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void GetShape(out Physics2D.Shape s)
        {
            Vector2 c = WorldCenter(out Vector2 scale);
            Vector2 half = new Vector2(size.x * scale.x, size.y * scale.y) * 0.5f;
            s = new Physics2D.Shape { center = c, min = c - half, max = c + half };
        }
    }
}

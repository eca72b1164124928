// Stand-in for UnityEngine.UI's ScrollRect: content and viewport references and the normalized scroll positions, kept as set.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition = 1f;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }
    }
}

// Stand-in for UnityEngine's Canvas, CanvasGroup and RectTransformUtility: canvas-group state kept, rect hit tests done through the camera.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Empty in this stub, unlike Unity, where this call brings every canvas up to date at
        /// once.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            Vector3 local = rect.InverseTransformPoint(world);
            Rect r = rect.rect;
            return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
        }
    }
}

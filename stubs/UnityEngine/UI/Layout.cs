// Stand-in for UnityEngine.UI's layout types (LayoutRebuilder, LayoutGroup, CanvasScaler): nothing is laid out headless.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class LayoutGroup : MonoBehaviour
    {
        public void SetLayoutVertical()
        {
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}

// Stand-in for TextMeshPro's text components: TMP_Text and TextMeshProUGUI keep text, font, size, alignment and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, MidlineRight }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;

        public string text
        {
            get => m_text;
            // Only stored here; TextMeshPro also marks the text for a new layout and mesh.
            set => m_text = value;
        }

        public float alpha
        {
            get => color.a;
            set => color = new Color(color.r, color.g, color.b, value);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

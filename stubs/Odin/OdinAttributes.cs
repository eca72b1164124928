// Stand-in for Odin Inspector's attributes: inspector decoration only, so each is empty.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small, Large }

    public class ReadOnlyAttribute : Attribute
    {
    }

    public class ShowInInspectorAttribute : Attribute
    {
    }

    public class HideInPlayModeAttribute : Attribute
    {
    }

    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0f)
        {
        }
    }

    // Named ButtonAttribute only, so that the type name Button still means UnityEngine.UI.Button.
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(ButtonSizes size)
        {
        }

        public ButtonAttribute(string name, ButtonSizes size)
        {
        }
    }

    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string method)
        {
        }
    }

    public class SuffixLabelAttribute : Attribute
    {
        public SuffixLabelAttribute(string label)
        {
        }
    }
}

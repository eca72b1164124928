// Stand-in for TextMeshPro's input field and dropdown: they keep the typed text, the options and the chosen index.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void AddOptions(List<string> labels)
        {
            foreach (string label in labels)
            {
                options.Add(new OptionData { text = label });
            }
        }

        [System.Serializable]
        public class OptionData
        {
            public string text;
        }
    }
}

// Stand-in for UnityEngine.UI's Selectable, Button, Toggle and Slider: interactable state, click events and kept values.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public Image image => GetComponent<Image>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn = true;
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float m_Value;

        public float value
        {
            get => m_Value;
            // Only clamps and stores here, whereas Unity's Slider also rounds for whole numbers
            // and raises onValueChanged.
            set => m_Value = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

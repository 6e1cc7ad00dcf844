// Stand-in for UnityEngine.UI: Selectable, Button and Slider as plain state; the host presses buttons.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Slider : Selectable
    {
        float mValue;
        float mMinValue;
        float mMaxValue = 1f;

        // Kept within minValue..maxValue; changing a bound clamps it again.
        public float value
        {
            get { return mValue; }
            set { mValue = Mathf.Clamp(value, mMinValue, mMaxValue); }
        }

        public float minValue
        {
            get { return mMinValue; }
            set { mMinValue = value; this.value = mValue; }
        }

        public float maxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; this.value = mValue; }
        }
    }
}

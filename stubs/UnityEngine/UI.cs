// Stand-in for Unity's UI (UnityEngine.UI): controls as plain values; no callbacks wired (the host sends the handler calls).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Does nothing here, unlike Unity, which makes this the EventSystem's selected object.
        /// </summary>
        public void Select()
        {
        }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;

        // Kept within [minValue, maxValue]; changing a bound clamps the value again.
        public float value
        {
            get => m_Value;
            set => m_Value = Clamp(value);
        }

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; m_Value = Clamp(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; m_Value = Clamp(m_Value); }
        }

        private float Clamp(float v)
        {
            if (v < m_MinValue)
            {
                return m_MinValue;
            }
            return v > m_MaxValue ? m_MaxValue : v;
        }
    }

    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] private int m_Value;

        // Clamped to the options' indices when there are options.
        public int value
        {
            get => m_Value;
            set
            {
                m_Value = value;
                if (options.Count > 0)
                {
                    m_Value = value < 0 ? 0 : (value > options.Count - 1 ? options.Count - 1 : value);
                }
            }
        }

        public void AddOptions(List<OptionData> newOptions)
        {
            options.AddRange(newOptions);
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}

// Stand-in for UnityEngine.UI: Text, Image, Button and Toggle hold their values; nothing is drawn.
// The host presses a Button or flips a Toggle, and the scene wires their events as the editor does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        /// <summary>A press raises onClick when the button is interactable.</summary>
        public void Press()
        {
            if (interactable) {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Behaviour
    {
        [SerializeField]
        bool m_IsOn = true;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>A change raises onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value) {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

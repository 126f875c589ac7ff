// Stand-in for the Unity engine's API: UnityEngine.UI.InputField; setting text (within characterLimit) calls onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private int m_CharacterLimit;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Mathf.Max(0, value); text = m_Text; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit) newText = newText.Substring(0, m_CharacterLimit);
                if (m_Text == newText) return;
                m_Text = newText;
                onValueChanged.Invoke(m_Text);
            }
        }
    }
}

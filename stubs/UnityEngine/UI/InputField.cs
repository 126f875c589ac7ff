// Stand-in for the Unity engine's API: UnityEngine.UI.InputField (holds its text).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }
}

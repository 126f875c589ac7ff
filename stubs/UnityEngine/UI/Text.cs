// Stand-in for the Unity engine's API: UnityEngine.UI.Text (holds its text, draws nothing).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }
}

// Stand-in for the Unity engine's API: UnityEngine.UI.Slider; the value stays within 0..1 (the default min and max).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_Value;

        public virtual float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }
}

// Stand-in for the Unity engine's API: UnityEngine.UI.Image (holds its sprite, fill and colour, draws nothing).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // Sizes the rect to the shown sprite's pixel size, as the engine does.
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
        }
    }
}

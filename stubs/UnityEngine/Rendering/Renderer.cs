// Stand-in for the Unity engine's API: Renderer and its kinds (SpriteRenderer, LineRenderer, TrailRenderer); they hold their values and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private bool m_MaterialInstanced;

        public bool enabled { get; set; } = true;

        // As in the engine, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (!m_MaterialInstanced && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial);
                    m_MaterialInstanced = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_MaterialInstanced = true; }
        }

        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_MaterialInstanced = false; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        // A new line renderer has two points, as in the engine.
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
        // No trail is recorded, so there is nothing to clear.
        public void Clear() { }
    }
}

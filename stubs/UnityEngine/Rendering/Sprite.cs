// Stand-in for the Unity engine's API: Sprite (an area of a texture; holds its rect).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        // Nothing here draws the sprite, so only its rect is kept.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }
}

// Stand-in for the Unity engine's API: Collider2D (the component trigger messages carry; nothing collides).
namespace UnityEngine
{
    public class Collider2D : Behaviour { }
}

// Stand-in for the Unity engine's API: UnityEngine.Input (nothing is ever pressed).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        E = 101,
        J = 106, K, L,
        Q = 113, R,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        /// <summary>
        /// The pointer stays at the origin in this stub, unlike Unity, which reports the live mouse
        /// position.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
    }
}

// Stand-in for the Unity engine's API: Camera (converts viewport points with plain orthographic maths at the default size, renders nothing).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the view's height in world units (the engine's default orthographic size).
        private const float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        private static float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        // Viewport (0..1 across the view, z = distance in front of the camera) to world.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}

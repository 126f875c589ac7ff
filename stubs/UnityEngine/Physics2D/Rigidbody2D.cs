// Stand-in for the Unity engine's API: Rigidbody2D (keeps its motion values; no physics step moves it).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // As one fixed physics step of the engine would: velocity changes by force / mass (1, the default) times the
        // step; a kinematic body takes no force.
        public void AddForce(Vector2 force)
        {
            if (isKinematic) return;
            velocity = velocity + force * Time.fixedDeltaTimeValue;
        }

        // Angular velocity is in degrees per second, as in the engine; the inertia is 1.
        public void AddTorque(float torque)
        {
            if (isKinematic) return;
            angularVelocity += torque * Time.fixedDeltaTimeValue * Mathf.Rad2Deg;
        }
    }
}

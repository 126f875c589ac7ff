// Stand-in for the Unity engine's API: Rigidbody2D (keeps its motion values; no physics step moves it).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float inertia { get; set; } = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // As one fixed physics step of the engine would: velocity changes by force / mass times the step;
        // a kinematic body takes no force.
        public void AddForce(Vector2 force)
        {
            if (isKinematic) return;
            velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }

        // Angular velocity is in degrees per second, as in the engine.
        public void AddTorque(float torque)
        {
            if (isKinematic) return;
            angularVelocity += torque / inertia * Time.fixedDeltaTime * Mathf.Rad2Deg;
        }
    }
}

// Stands in for the engine's Rigidbody, of mass 1. No physics steps it: forces change its velocity
// and MovePosition moves its transform.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position { get { return transform.position; } }

        public void MovePosition(Vector3 newPosition)
        {
            transform.position = newPosition;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                force = force * Time.deltaTime;
            velocity = velocity + force;
        }
    }
}

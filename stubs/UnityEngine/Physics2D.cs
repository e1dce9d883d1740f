// Stand-in for Unity's 2D physics types (Rigidbody2D, Collider2D and its shapes, Collision2D,
// ContactPoint2D), written for this project. There is no simulation: no gravity and no contact
// solving. A body only moves its transform by its velocity at each fixed step (StandIn.MoveBodies);
// contacts come from the host (StandIn.Collide / StandIn.Trigger), as Unity's physics would send them.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        float angle;

        /// <summary>Degrees; setting it turns the transform about z.</summary>
        public float rotation { get => angle; set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); } }

        /// <summary>Mass 1. Force: velocity += force * fixedDeltaTime; Impulse: velocity += force.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        /// <summary>One fixed step: the transform moves by velocity * dt (gravity is not applied).</summary>
        internal void Integrate(float dt)
        {
            if (velocity.x != 0f || velocity.y != 0f) transform.position += new Vector3(velocity.x * dt, velocity.y * dt, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D { }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    /// <summary>What one object is told about a contact: the other object and where they touched.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public ContactPoint2D[] contacts { get; internal set; }
    }
}

// Stand-in for Unity's 2D physics types (Rigidbody2D, Collider2D and its shapes, Collision2D,
// ContactPoint2D), written for this project. There is no simulation: no gravity and no contact
// solving. A body only moves its transform by its velocity at each fixed step (StandIn.MoveBodies);
// contacts come from the host (StandIn.Collide / StandIn.Trigger), as Unity's physics would send them.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        float angle;

        /// <summary>Degrees; setting it turns the transform about z.</summary>
        public float rotation { get => angle; set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); } }

        /// <summary>Force: velocity += force / mass * fixedDeltaTime; Impulse: velocity += force / mass.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic || !simulated) return;
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        /// <summary>One fixed step: the transform moves by velocity * dt (gravity is not applied).</summary>
        internal void Integrate(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            Vector2 v = velocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            if (v.x != 0f || v.y != 0f) transform.position += new Vector3(v.x * dt, v.y * dt, 0);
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

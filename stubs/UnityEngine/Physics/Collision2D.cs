// Stand-in for the Unity engine API (not the engine): Collision2D, passed to OnCollisionEnter2D.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.relativeVelocity = relativeVelocity;
        }

        // The collider hit, i.e. the other object's.
        public Collider2D collider { get; private set; }
        // The receiving object's own collider.
        public Collider2D otherCollider { get; private set; }
        public Vector2 relativeVelocity { get; private set; }
    }
}

// Stand-in for the Unity engine API (not the engine): Rigidbody2D; Physics2D.Step moves it.
using System;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        // Runtime state of the body: not copied by Instantiate.
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] float m_AngularVelocity;
        [NonSerialized] internal Vector2 m_Force;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

        // Forces act at the next physics step, impulses at once; a kinematic body ignores both.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += force / mass;
            else m_Force += force;
        }
    }
}

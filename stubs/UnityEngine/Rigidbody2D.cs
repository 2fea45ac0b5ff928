// Stand-in for the Unity engine's Rigidbody2D with RigidbodyType2D and RigidbodyConstraints2D: velocity, mass, forces and constraints, moved by Physics2D's step, slowed by linear drag (no gravity).
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        private Vector2 velocityValue;
        private float massValue = 1f;
        private RigidbodyType2D bodyTypeValue = RigidbodyType2D.Dynamic;
        [NonSerialized] private Vector2 pendingForce;

        /// <summary>Static bodies never move: their velocity stays zero.</summary>
        public Vector2 velocity
        {
            get { return velocityValue; }
            set { velocityValue = bodyTypeValue == RigidbodyType2D.Static ? new Vector2(0f, 0f) : value; }
        }

        public float mass
        {
            get { return massValue; }
            set { massValue = Math.Max(0.0001f, value); }
        }

        public RigidbodyType2D bodyType
        {
            get { return bodyTypeValue; }
            set
            {
                bodyTypeValue = value;
                if (value == RigidbodyType2D.Static)
                {
                    velocityValue = new Vector2(0f, 0f);
                    pendingForce = new Vector2(0f, 0f);
                }
            }
        }

        public RigidbodyConstraints2D constraints { get; set; }

        /// <summary>Linear drag: after each step's move the velocity is multiplied by 1 / (1 + dt * drag).</summary>
        public float drag { get; set; }

        /// <summary>A continuous force (Unity's ForceMode2D.Force): applied to a dynamic body's velocity in the next step as force / mass * dt.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyTypeValue == RigidbodyType2D.Dynamic)
            {
                pendingForce = pendingForce + force;
            }
        }

        internal bool IsMoving => bodyTypeValue != RigidbodyType2D.Static;

        internal void Integrate(float dt)
        {
            if (!IsMoving || destroyed)
            {
                pendingForce = new Vector2(0f, 0f);
                return;
            }
            if (bodyTypeValue == RigidbodyType2D.Dynamic)
            {
                velocityValue = velocityValue + pendingForce * (dt / massValue);
            }
            pendingForce = new Vector2(0f, 0f);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                velocityValue.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                velocityValue.y = 0f;
            }
            if (velocityValue.x != 0f || velocityValue.y != 0f)
            {
                var p = transform.position;
                transform.position = new Vector3(p.x + velocityValue.x * dt, p.y + velocityValue.y * dt, p.z);
            }
            velocityValue = velocityValue * (1f / (1f + dt * drag));
        }

        /// <summary>Moves the body out of an obstacle (frozen axes stay) and drops the velocity that points into it.</summary>
        internal void PushOut(Vector2 push)
        {
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                push.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                push.y = 0f;
            }
            var p = transform.position;
            transform.position = new Vector3(p.x + push.x, p.y + push.y, p.z);
            float len = (float)Math.Sqrt(push.x * push.x + push.y * push.y);
            if (len <= 0f)
            {
                return;
            }
            var n = push / len;
            float vn = velocityValue.x * n.x + velocityValue.y * n.y;
            if (vn < 0f)
            {
                velocityValue = velocityValue - n * vn;
            }
        }
    }
}

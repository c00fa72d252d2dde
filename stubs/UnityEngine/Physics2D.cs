// Stand-in for Unity's 2D physics; not the real library (no solver, no angular motion). Each fixed
// step moves the bodies, turns the wheel joints and sends the enter messages of new overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezeRotation = 4
    }

    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    public enum ForceMode2D
    {
        Impulse = 1
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
        /// <summary>
        /// Nothing here reads it, so Continuous detection behaves the same as Discrete.
        /// </summary>
        public CollisionDetectionMode2D collisionDetectionMode;

        /// <summary>
        /// The mass is 1: an impulse adds the force to the velocity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // The mode is ignored, and a Kinematic body is pushed too, while Unity's AddForce has
            // no effect on a Kinematic body.
            velocity += force;
        }
    }

    [Serializable]
    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    /// <summary>
    /// Its motor turns its own object about z by motorSpeed degrees a second.
    /// </summary>
    public class WheelJoint2D : Behaviour
    {
        public JointMotor2D motor;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// This is private and fixed, while Unity's Physics2D.gravity has the same default but is
        /// public and can be set.
        /// </summary>
        private static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        private static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        internal static void Simulate(float step)
        {
            foreach (Rigidbody2D rb in Engine.components.OfType<Rigidbody2D>().Where(Active).ToArray())
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity += gravity * rb.gravityScale * step;
                }
                if (rb.velocity.x != 0f || rb.velocity.y != 0f)
                {
                    rb.transform.position += (Vector3)(rb.velocity * step);
                }
            }
            foreach (WheelJoint2D joint in Engine.components.OfType<WheelJoint2D>().Where(Active))
            {
                joint.transform.localAngle += joint.motor.motorSpeed * step;
            }

            Collider2D[] colliders = Engine.components.OfType<Collider2D>().Where(c => c.enabled && Active(c)).ToArray();
            var touching = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = a.GetComponentInParent<Rigidbody2D>();
                    Rigidbody2D bodyB = b.GetComponentInParent<Rigidbody2D>();
                    if (ReferenceEquals(bodyA, bodyB) || !(IsDynamic(bodyA) || IsDynamic(bodyB)) || !Overlap(a, b))
                    {
                        continue;
                    }
                    var key = (a.GetInstanceID(), b.GetInstanceID());
                    touching.Add(key);
                    if (!contacts.Contains(key))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            contacts = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToAll(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendToAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Engine.SendToAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        private static bool Active(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy;
        }

        private static bool IsDynamic(Rigidbody2D rb)
        {
            return !(rb is null) && rb.bodyType == RigidbodyType2D.Dynamic;
        }

        private static Vector2 Center(Collider2D c)
        {
            Vector3 scale = c.transform.Scale;
            return c.transform.position + Transform.Rotate(new Vector3(c.offset.x * scale.x, c.offset.y * scale.y, 0f), c.transform.Angle);
        }

        private static float Radius(CircleCollider2D c)
        {
            Vector3 scale = c.transform.Scale;
            return c.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }

        private static Vector2 HalfSize(BoxCollider2D c)
        {
            Vector3 scale = c.transform.Scale;
            return new Vector2(Math.Abs(c.size.x * scale.x) / 2f, Math.Abs(c.size.y * scale.y) / 2f);
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                return Overlap(b, a);
            }
            if (a is CircleCollider2D circle)
            {
                if (b is CircleCollider2D other)
                {
                    return Length(Center(circle) - Center(other)) <= Radius(circle) + Radius(other);
                }
                // The circle's centre in the box's own frame, clamped onto the box.
                var box = (BoxCollider2D)b;
                Vector2 half = HalfSize(box);
                Vector3 local = Transform.Rotate(Center(circle) - Center(box), -box.transform.Angle);
                var nearest = new Vector2(Math.Clamp(local.x, -half.x, half.x), Math.Clamp(local.y, -half.y, half.y));
                return Length((Vector2)local - nearest) <= Radius(circle);
            }
            // Two boxes: separating axes, the edge directions of both.
            Vector2[] cornersA = Corners((BoxCollider2D)a);
            Vector2[] cornersB = Corners((BoxCollider2D)b);
            foreach (Vector2[] corners in new[] { cornersA, cornersB })
            {
                for (int i = 0; i < 2; i++)
                {
                    Vector2 axis = corners[i + 1] - corners[i];
                    float minA = cornersA.Min(p => Dot(p, axis)), maxA = cornersA.Max(p => Dot(p, axis));
                    float minB = cornersB.Min(p => Dot(p, axis)), maxB = cornersB.Max(p => Dot(p, axis));
                    if (maxA < minB || maxB < minA)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static Vector2[] Corners(BoxCollider2D box)
        {
            Vector2 center = Center(box);
            Vector2 half = HalfSize(box);
            return new[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) }
                .Select(p => center + (Vector2)Transform.Rotate(p, box.transform.Angle)).ToArray();
        }

        private static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        private static float Length(Vector2 v)
        {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y);
        }
    }
}

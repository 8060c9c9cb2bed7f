// A stand-in for the Unity engine, not the engine: no physics solver. The host says when objects
// touch, part or enter a trigger; bodies move by their velocity; rays find the colliders near them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class EdgeCollider2D : Collider2D
    {
    }

    public class Collider : Component
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        /// <summary>
        /// One fixed step of the force on a unit mass.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * Engine.step, velocity.y + force.y * Engine.step);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Pairs that touch: what the first sees (naming the second), then what the second sees.
        /// </summary>
        private static readonly List<Collision2D[]> touching = new List<Collision2D[]>();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var hits = new List<(float along, Transform transform)>();
            foreach (GameObject found in GameObject.all.Where(o => o.GetComponent<Collider2D>() && Live(o)))
            {
                float dx = found.transform.position.x - origin.x;
                float dy = found.transform.position.y - origin.y;
                float along = (dx * direction.x + dy * direction.y) / length;
                if (along >= 0f && along <= distance && Math.Abs(dx * direction.y - dy * direction.x) / length <= 0.5f)
                {
                    hits.Add((along, found.transform));
                }
            }
            return hits.OrderBy(h => h.along).Select(h => new RaycastHit2D { transform = h.transform }).ToArray();
        }

        /// <summary>
        /// The host says that a and b touch at point, normal being as a sees it.
        /// </summary>
        public static void Touch(GameObject a, GameObject b, Vector2 point, Vector2 normal)
        {
            Collision2D[] pair =
            {
                new Collision2D { gameObject = b, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } },
                new Collision2D { gameObject = a, contacts = new[] { new ContactPoint2D { point = point, normal = new Vector2(-normal.x, -normal.y) } } }
            };
            if (Raise("OnCollisionEnter2D", a, pair[0], b, pair[1]))
            {
                touching.Add(pair);
            }
        }

        public static void Part(GameObject a, GameObject b)
        {
            foreach (Collision2D[] pair in touching.Where(p => new[] { a, b }.Contains(p[0].gameObject) && new[] { a, b }.Contains(p[1].gameObject)).ToArray())
            {
                touching.Remove(pair);
                Raise("OnCollisionExit2D", pair[1].gameObject, pair[0], pair[0].gameObject, pair[1]);
            }
        }

        public static void Trigger(GameObject a, GameObject b)
        {
            Raise("OnTriggerEnter2D", a, b.GetComponent<Collider2D>(), b, a.GetComponent<Collider2D>());
        }

        internal static void Stay()
        {
            touching.RemoveAll(p => !p[0].gameObject || !p[1].gameObject);
            foreach (Collision2D[] pair in touching.ToArray())
            {
                Raise("OnCollisionStay2D", pair[1].gameObject, pair[0], pair[0].gameObject, pair[1]);
            }
        }

        /// <summary>
        /// Calls method on both objects, unless either is inactive or its collider is off.
        /// </summary>
        internal static bool Raise(string method, GameObject a, object seenByA, GameObject b, object seenByB)
        {
            if (!Live(a) || !Live(b))
            {
                return false;
            }
            a.Send(method, seenByA);
            b.Send(method, seenByB);
            Engine.Flush();
            return true;
        }

        private static bool Live(GameObject found)
        {
            return found.Live && (!(found.GetComponent<Collider2D>() is Collider2D collider) || collider.enabled);
        }
    }

    public static class Physics
    {
        public static void Trigger(GameObject a, GameObject b)
        {
            Physics2D.Raise("OnTriggerEnter", a, b.GetComponent<Collider>(), b, a.GetComponent<Collider>());
        }

        public static void Touch(GameObject a, GameObject b)
        {
            Physics2D.Raise("OnCollisionEnter", a, new Collision { gameObject = b }, b, new Collision { gameObject = a });
        }
    }
}

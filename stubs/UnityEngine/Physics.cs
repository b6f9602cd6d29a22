// Stand-in of Unity: 2D physics as plain data; the host delivers contacts, Host.Frame moves the bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 bodyVelocity;
        public float angularVelocity;

        /// <summary>A body on an inactive object is out of the simulation: it reads as still.</summary>
        public Vector2 velocity
        {
            get { return gameObject.activeInHierarchy ? bodyVelocity : Vector2.zero; }
            set { bodyVelocity = value; }
        }
        public float mass = 1;
        public float gravityScale = 1;
        public bool isKinematic;
        public bool IsSleeping() { return velocity == Vector2.zero && angularVelocity == 0; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>Its own body or a parent's, as in Unity.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null && t.GetComponent<Rigidbody2D>() == null) t = t.parent;
                return t != null ? t.GetComponent<Rigidbody2D>() : null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class SpringJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
        public Rigidbody2D rigidbody;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// Direction and distance are ignored: it returns each active, enabled collider object on
        /// the mask whose position lies within radius of origin, while Unity sweeps the circle
        /// along the direction and tests collider shapes.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (GameObject go in Host.objects.ToArray())
            {
                Collider2D col = go.GetComponent<Collider2D>();
                if (!go.activeInHierarchy || col == null || !col.enabled || (layerMask & (1 << go.layer)) == 0) continue;
                if (Vector2.Distance(origin, go.transform.position) <= radius)
                {
                    Rigidbody2D body = col.attachedRigidbody;
                    hits.Add(new RaycastHit2D { transform = body != null ? body.transform : go.transform, rigidbody = body });
                }
            }
            return hits.ToArray();
        }
    }
}

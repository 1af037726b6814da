// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders and the physics queries.
// There is no collision simulation: a host delivers OnTriggerEnter, OnTriggerExit and
// OnCollisionEnter with SendMessage, as the physics engine would.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }

        /// <summary>The force falls off linearly to nothing at the radius, away from the centre.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 offset = position - explosionPosition;
            float distance = offset.magnitude;
            if (distance <= explosionRadius)
            {
                AddForce(offset.normalized * (explosionForce * (1 - distance / explosionRadius)), mode);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>The Rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }
    }

    public static class Physics
    {
        /// <summary>The enabled colliders of active objects whose position lies within the radius and
        /// whose layer is in the mask.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                Collider c = go.GetComponent<Collider>();
                if (c != null && c.enabled && go.InScene && go.activeInHierarchy && (layerMask & 1 << go.layer) != 0
                    && (go.transform.position - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
    }
}

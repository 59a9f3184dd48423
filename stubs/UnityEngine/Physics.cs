// Stand-in for the Unity engine's physics, as far as the game asks it: colliders are axis-aligned
// boxes from position and scale (rotation ignored); Rigidbody falls; ray and sphere casts find the
// nearest collider they enter; OnTriggerEnter is sent when a body starts to overlap a trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool Live => enabled && gameObject.activeInHierarchy && !destroyed;

        internal Vector3 Extents(float grow)
        {
            Vector3 scale = transform.localScale;
            return new Vector3(Math.Abs(scale.x) * 0.5f + grow, Math.Abs(scale.y) * 0.5f + grow, Math.Abs(scale.z) * 0.5f + grow);
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Rigidbody : Component
    {
        private bool kinematic;
        public bool useGravity = true;
        internal Vector3 velocity;

        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (value)
                {
                    velocity = Vector3.zero;
                }
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!kinematic)
            {
                // A force acts for one physics step of 0.02 s; an impulse changes the velocity at once (mass 1).
                velocity += mode == ForceMode.Impulse ? force : force * 0.02f;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            overlapping.Clear();
        }

        private static List<Collider> LiveColliders()
        {
            var colliders = new List<Collider>();
            foreach (GameObject gameObject in Engine.objects)
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is Collider collider && collider.Live)
                    {
                        colliders.Add(collider);
                    }
                }
            }
            return colliders;
        }

        internal static void Step()
        {
            foreach (GameObject gameObject in Engine.objects)
            {
                Rigidbody body = gameObject.GetComponent<Rigidbody>();
                if (body != null && !body.isKinematic && gameObject.activeInHierarchy)
                {
                    if (body.useGravity)
                    {
                        body.velocity += gravity * Time.deltaTime;
                    }
                    body.transform.position += body.velocity * Time.deltaTime;
                }
            }

            List<Collider> colliders = LiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider body in colliders)
            {
                if (body.GetComponent<Rigidbody>() == null)
                {
                    continue;
                }
                foreach (Collider trigger in colliders)
                {
                    if (!trigger.isTrigger || trigger.gameObject == body.gameObject || !Overlap(body, trigger))
                    {
                        continue;
                    }
                    now.Add((body, trigger));
                    if (!overlapping.Contains((body, trigger)))
                    {
                        SendTrigger(body.gameObject, trigger);
                        SendTrigger(trigger.gameObject, body);
                    }
                }
            }
            overlapping = now;
        }

        private static void SendTrigger(GameObject target, Collider other)
        {
            foreach (Component component in target.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.enabled)
                {
                    behaviour.Send("OnTriggerEnter", other);
                }
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 ea = a.Extents(0);
            Vector3 eb = b.Extents(0);
            return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.y) < ea.y + eb.y && Math.Abs(d.z) < ea.z + eb.z;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, ~0);
        }

        /// <summary>
        /// Sweeps a sphere along the direction and reports the nearest collider it enters, the box
        /// grown by the radius standing in for the sphere's sweep. Colliders it starts inside are skipped.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir.magnitude == 0)
            {
                return false;
            }
            float best = maxDistance;
            foreach (Collider collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 center = collider.transform.position;
                Vector3 extents = collider.Extents(radius);
                float[] o = { origin.x - center.x, origin.y - center.y, origin.z - center.z };
                float[] d = { dir.x, dir.y, dir.z };
                float[] e = { extents.x, extents.y, extents.z };
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                int axis = -1;
                bool inside = true;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    inside &= Math.Abs(o[i]) < e[i];
                    if (d[i] == 0)
                    {
                        if (Math.Abs(o[i]) > e[i])
                        {
                            exit = float.NegativeInfinity;
                        }
                        continue;
                    }
                    float t1 = (-e[i] - o[i]) / d[i];
                    float t2 = (e[i] - o[i]) / d[i];
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        axis = i;
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (inside || axis < 0 || enter > exit || enter < 0 || enter > best)
                {
                    continue;
                }
                best = enter;
                var normal = new float[3];
                normal[axis] = d[axis] > 0 ? -1 : 1;
                hitInfo.normal = new Vector3(normal[0], normal[1], normal[2]);
                hitInfo.point = origin + dir * enter - hitInfo.normal * radius;
                hitInfo.collider = collider;
            }
            return hitInfo.collider != null;
        }
    }
}

// Stand-in for the Unity engine: plain box physics (colliders, character controller, bodies,
// raycasts, triggers and contacts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    // A box: local centre and size, scaled and turned with its transform.
    public class Collider : Component
    {
        /// <summary>
        /// Every collider here is a box with its own center and size; in Unity, Collider is only
        /// the base class, and the shape and its size belong to subclasses such as BoxCollider or
        /// SphereCollider.
        /// </summary>
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // What hits and contacts report: the body's transform, else the collider's own.
        internal Transform BodyTransform
        {
            get { return attachedRigidbody ? attachedRigidbody.transform : transform; }
        }

        internal bool Live
        {
            get { return this && enabled && gameObject.activeInHierarchy; }
        }

        internal virtual Vector3 LocalSize
        {
            get { return size; }
        }

        internal virtual Bounds WorldBounds()
        {
            Vector3 half = LocalSize * 0.5f;
            Bounds bounds = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                bounds.Encapsulate(transform.TransformPoint(center + corner));
            }
            return bounds;
        }

        // Distance along the ray to where it enters the box, or -1; a ray from inside hits nothing.
        internal virtual float Intersect(Vector3 origin, Vector3 direction)
        {
            Vector3 localOrigin = transform.InverseTransformPoint(origin) - center;
            Vector3 localDirection = transform.InverseTransformPoint(origin + direction) - center - localOrigin;
            return Slab(localOrigin, localDirection, LocalSize * 0.5f);
        }

        internal static float Slab(Vector3 origin, Vector3 direction, Vector3 half)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z }, h = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-09f)
                {
                    if (o[i] < -h[i] || o[i] > h[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit && enter >= 0f ? enter : -1f;
        }
    }

    internal struct Bounds
    {
        public Vector3 min;
        public Vector3 max;

        public Bounds(Vector3 center, Vector3 size)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
        }

        public void Encapsulate(Vector3 point)
        {
            min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
            max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
        }

        public bool Intersects(Bounds other, float skin)
        {
            return min.x - skin < other.max.x && max.x + skin > other.min.x
                && min.y - skin < other.max.y && max.y + skin > other.min.y
                && min.z - skin < other.max.z && max.z + skin > other.min.z;
        }

        public bool OverlapsFlat(Bounds other)
        {
            return min.x < other.max.x && max.x > other.min.x && min.z < other.max.z && max.z > other.min.z;
        }
    }

    // An upright box of the controller's height and radius that walks, climbs small steps and
    // stands on what is below it.
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        /// <summary>
        /// The step height is a fixed 0.3 here, where Unity exposes it as the stepOffset property
        /// with that default.
        /// </summary>
        const float StepOffset = 0.3f;

        public Vector3 velocity { get; private set; }

        /// <summary>
        /// The controller is a box twice the radius wide, where Unity's is a capsule, so its
        /// corners meet obstacles that a capsule would clear.
        /// </summary>
        internal override Vector3 LocalSize
        {
            get { return new Vector3(radius * 2f, height, radius * 2f); }
        }

        internal override Bounds WorldBounds()
        {
            return new Bounds(transform.position + center, LocalSize);
        }

        /// <summary>
        /// Motion goes one axis at a time, x, then z, then y, with no slope limit, and nothing is
        /// returned; Unity's Move sweeps the whole motion at once and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            List<(Collider, Bounds)> blocking = Physics.Blocking(this);
            Slide(new Vector3(motion.x, 0f, 0f), blocking);
            Slide(new Vector3(0f, 0f, motion.z), blocking);

            Bounds bounds = WorldBounds();
            float bottom = bounds.min.y;
            float target = bottom + motion.y;
            Collider ground = null;
            float groundTop = float.NegativeInfinity;
            foreach ((Collider other, Bounds b) in blocking)
            {
                if (b.OverlapsFlat(bounds) && b.max.y <= bottom + StepOffset && b.max.y > groundTop)
                {
                    groundTop = b.max.y;
                    ground = other;
                }
            }
            bool grounded = ground != null && target <= groundTop + 0.001f;
            transform.position += Vector3.up * ((grounded ? groundTop : target) - bottom);
            if (grounded && motion.y < 0f)
            {
                Hit(ground, Vector3.up * -1f);
            }
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
        }

        // Moves along one axis as far as nothing solid is in the way; a hit reports that axis's
        // direction, as the engine's side pass does.
        void Slide(Vector3 step, List<(Collider, Bounds)> blocking)
        {
            if (step == Vector3.zero)
            {
                return;
            }
            Vector3 start = transform.position;
            Collider blocker = Blocker(start + step, blocking);
            if (blocker == null)
            {
                transform.position = start + step;
                return;
            }
            float free = 0f, blocked = 1f;
            for (int i = 0; i < 12; i++)
            {
                float middle = (free + blocked) * 0.5f;
                if (Blocker(start + step * middle, blocking) == null)
                {
                    free = middle;
                }
                else
                {
                    blocked = middle;
                }
            }
            transform.position = start + step * free;
            Hit(blocker, step.normalized);
        }

        Collider Blocker(Vector3 position, List<(Collider, Bounds)> blocking)
        {
            Bounds bounds = new Bounds(position + center, LocalSize);
            bounds.min.y += StepOffset;
            foreach ((Collider other, Bounds b) in blocking)
            {
                if (bounds.Intersects(b, 0f))
                {
                    return other;
                }
            }
            return null;
        }

        void Hit(Collider other, Vector3 direction)
        {
            ControllerColliderHit hit = new ControllerColliderHit
            {
                controller = this,
                collider = other,
                moveDirection = direction,
                point = Physics.ClosestPoint(other.WorldBounds(), transform.position)
            };
            World.SendToObject(gameObject, "OnControllerColliderHit", hit);
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider.BodyTransform; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;

        // A body of unit mass.
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            // The position is ignored, so no turning results, and mass counts as one; Unity
            // divides by the body's mass and adds the torque of the position's offset from the
            // centre of mass.
            velocity += force * Time.fixedDeltaTime;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider.BodyTransform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float Gravity = -9.81f;

        static readonly Dictionary<(Collider, Collider), bool> _Contacts = new Dictionary<(Collider, Collider), bool>();

        static List<Collider> Colliders()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in World.objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Collider collider in go.GetComponents<Collider>())
                    {
                        if (collider.enabled)
                        {
                            colliders.Add(collider);
                        }
                    }
                }
            }
            return colliders;
        }

        // The solid colliders that stop the given collider, with their bounds.
        internal static List<(Collider, Bounds)> Blocking(Collider self)
        {
            List<(Collider, Bounds)> blocking = new List<(Collider, Bounds)>();
            Rigidbody body = self.attachedRigidbody;
            foreach (Collider other in Colliders())
            {
                // Character controllers are left out, so one never blocks another, while in Unity
                // controllers do collide with each other.
                if (!other.isTrigger && other != self && !(other is CharacterController) && (body == null || other.attachedRigidbody != body))
                {
                    blocking.Add((other, other.WorldBounds()));
                }
            }
            return blocking;
        }

        internal static Vector3 ClosestPoint(Bounds b, Vector3 position)
        {
            return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 unitDirection = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance = collider.Intersect(origin, unitDirection);
                if (distance >= 0f && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            return Raycast(start, end - start, out RaycastHit hit, Vector3.Distance(start, end), layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            foreach (Collider collider in Colliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                {
                    continue;
                }
                // Uses the world-aligned bounds, which reach past a turned box's faces, so this
                // can find an overlap where Unity's exact shape test would not.
                if (Vector3.Distance(ClosestPoint(collider.WorldBounds(), position), position) <= radius)
                {
                    return true;
                }
            }
            return false;
        }

        // One physics step: bodies fall and slide, then triggers and contacts send their messages.
        internal static void Step()
        {
            // Advances by the frame's deltaTime rather than by Unity's fixed timestep.
            float dt = Time.deltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += Vector3.up * Gravity * dt;
                }
                body.transform.position += body.velocity * dt;
                Collider collider = body.GetComponent<Collider>();
                if (collider == null || !collider.enabled || collider.isTrigger)
                {
                    continue;
                }
                // Only the first collider on the body's own object counts, and only ground below
                // stops it: nothing holds it sideways, it never bounces, and on landing its
                // vertical speed goes to zero while its horizontal speed keeps nine tenths each
                // step, unlike Unity's solver.
                Bounds bounds = collider.WorldBounds();
                float groundTop = float.NegativeInfinity;
                foreach ((Collider other, Bounds b) in Blocking(collider))
                {
                    if (b.OverlapsFlat(bounds) && b.max.y <= bounds.min.y - body.velocity.y * dt + 0.001f)
                    {
                        groundTop = Math.Max(groundTop, b.max.y);
                    }
                }
                if (bounds.min.y <= groundTop)
                {
                    body.transform.position += Vector3.up * (groundTop - bounds.min.y);
                    body.velocity = new Vector3(body.velocity.x * 0.9f, 0f, body.velocity.z * 0.9f);
                }
            }

            List<Collider> colliders = Colliders();
            Bounds[] boxes = colliders.ConvertAll(c => c.WorldBounds()).ToArray();
            Rigidbody[] bodies = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool aMoves = a is CharacterController || bodies[i] != null, bMoves = b is CharacterController || bodies[j] != null;
                    if (a.gameObject == b.gameObject || !aMoves && !bMoves || (bodies[i] != null && bodies[i] == bodies[j])
                        || !boxes[i].Intersects(boxes[j], trigger ? 0f : 0.01f))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    bool known = _Contacts.TryGetValue((a, b), out bool wasTrigger) && wasTrigger == trigger;
                    _Contacts[(a, b)] = trigger;
                    if (trigger)
                    {
                        Message(a, b, known ? "OnTriggerStay" : "OnTriggerEnter", b, a);
                    }
                    else if (!known)
                    {
                        // Solid contacts send OnCollisionEnter only, and an ended one is dropped
                        // without a message; Unity also sends OnCollisionStay and OnCollisionExit.
                        Message(a, b, "OnCollisionEnter", new Collision { collider = b }, new Collision { collider = a });
                    }
                }
            }
            foreach ((Collider, Collider) pair in new List<(Collider, Collider)>(_Contacts.Keys))
            {
                if (touching.Contains(pair))
                {
                    continue;
                }
                if (_Contacts[pair] && pair.Item1.Live && pair.Item2.Live)
                {
                    Message(pair.Item1, pair.Item2, "OnTriggerExit", pair.Item2, pair.Item1);
                }
                _Contacts.Remove(pair);
            }
        }

        static void Message(Collider a, Collider b, string message, object toA, object toB)
        {
            Deliver(a, message, toA);
            if (a.Live && b.Live)
            {
                Deliver(b, message, toB);
            }
        }

        static void Deliver(Collider collider, string message, object argument)
        {
            World.SendToObject(collider.gameObject, message, argument);
            Rigidbody body = collider.attachedRigidbody;
            if (body != null && body.gameObject != collider.gameObject)
            {
                World.SendToObject(body.gameObject, message, argument);
            }
        }

        internal static void Reset()
        {
            _Contacts.Clear();
        }
    }
}

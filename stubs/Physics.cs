// Stand-in for Unity's physics (Rigidbody, colliders, Collision, RaycastHit, LayerMask, Physics). Each
// collider is its bounding sphere; there is no gravity, as in space, and no bounce: the engine moves
// bodies and reports contacts (see Engine).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        internal Vector3 velocityChange;
        internal Vector3? movePosition;

        public Vector3 velocity
        {
            get
            {
                CheckAlive();
                return m_Velocity;
            }
            // Only the getter checks for destruction, so this stub accepts a velocity set on a
            // destroyed body, while Unity throws MissingReferenceException.
            set { m_Velocity = value; }
        }

        /// <summary>
        /// In radians per second, about a world axis.
        /// </summary>
        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// The change of velocity waits for the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    velocityChange += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocityChange += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocityChange += force / mass;
                    break;
                default:
                    velocityChange += force;
                    break;
            }
        }

        public void MovePosition(Vector3 target)
        {
            movePosition = target;
        }

        /// <summary>
        /// One physics step: forces, drag, then motion.
        /// </summary>
        internal void Step(float dt)
        {
            m_Velocity = (m_Velocity + velocityChange) * System.Math.Max(0f, 1f - drag * dt);
            velocityChange = Vector3.zero;
            transform.position += m_Velocity * dt;
            if (m_AngularVelocity != Vector3.zero)
            {
                transform.rotation = Quaternion.AngleAxis(m_AngularVelocity.magnitude * Mathf.Rad2Deg * dt, m_AngularVelocity) * transform.rotation;
            }
            if (movePosition.HasValue)
            {
                transform.position = movePosition.Value;
                movePosition = null;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        /// <summary>
        /// Its own body, else the nearest parent's.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal abstract float LocalRadius { get; }

        internal float Radius
        {
            get
            {
                var scale = transform.lossyScale;
                return LocalRadius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Max(System.Math.Abs(scale.y), System.Math.Abs(scale.z)));
            }
        }

        internal Transform HitTransform
        {
            get
            {
                var body = attachedRigidbody;
                return body != null ? body.transform : transform;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float LocalRadius
        {
            get { return radius; }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override float LocalRadius
        {
            // The sphere is centred on the local origin and reaches the farthest vertex: vertices
            // (3, 4, 0) and (1, 0, 0) give a radius of 5. Unity collides with the mesh surface
            // itself.
            get { return sharedMesh == null || sharedMesh.vertices.Length == 0 ? 0f : sharedMesh.vertices.Max(v => v.magnitude); }
        }

        internal override void OnAdded()
        {
            sharedMesh = GetComponent<MeshFilter>()?.mesh;
        }
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }

        public Vector3 relativeVelocity { get; }

        /// <summary>
        /// The other body's game object, else the other collider's.
        /// </summary>
        public GameObject gameObject
        {
            get { return collider.HitTransform.gameObject; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.HitTransform; }
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest collider whose sphere the ray enters within maxDistance; one holding the origin
        /// is left out, and a zero direction finds nothing.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            var found = false;
            var dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            // This stub tests every live collider whatever its layer, unlike Unity, whose default
            // mask leaves out the Ignore Raycast layer.
            foreach (var collider in Engine.LiveColliders())
            {
                var center = collider.transform.position;
                var radius = collider.Radius;
                var m = origin - center;
                var b = Vector3.Dot(m, dir);
                var c = m.sqrMagnitude - radius * radius;
                var discriminant = b * b - c;
                if (c <= 0f || b > 0f || discriminant < 0f)
                {
                    continue;
                }
                var distance = -b - (float)System.Math.Sqrt(discriminant);
                if (distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    var point = origin + dir * distance;
                    hitInfo = new RaycastHit { point = point, normal = (point - center).normalized, distance = distance, collider = collider };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.LiveColliders().Where(c => Vector3.Distance(c.transform.position, position) < radius + c.Radius).ToArray();
        }
    }
}

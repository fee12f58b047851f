// Stand-in for Unity's UnityEngine.Transform: position, rotation and scale in a parent hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a game object, relative to its parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value.Normalized(); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get
            {
                CheckAlive();
                return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            }
            // Only the getter checks for destruction, so this stub accepts a position set on a
            // destroyed transform, while Unity throws MissingReferenceException.
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : m_Parent.rotation.Inverse() * value; }
        }

        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// Keeping the world position, the local values are worked out anew under the new parent.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = newParent == null ? worldScale : Vector3.Scale(worldScale, newParent.lossyScale.Reciprocal());
            }
            if (!wasActive && gameObject.activeInHierarchy)
            {
                Engine.Activate(gameObject);
            }
        }

        /// <summary>
        /// Turns about an axis of its own, by degrees.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Vector3.Scale(rotation.Inverse() * (point - position), lossyScale.Reciprocal());
        }

        public Transform Find(string childName)
        {
            // This stub finds only a direct child with exactly this name, while Unity's
            // Transform.Find also follows a slash-separated path down the hierarchy.
            return children.FirstOrDefault(c => c.name == childName);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        /// <summary>
        /// This transform and all below it, parents before their children.
        /// </summary>
        internal IEnumerable<Transform> Tree()
        {
            return new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));
        }

        internal void AttachCopy(Transform child)
        {
            child.m_Parent = this;
            children.Add(child);
        }
    }
}

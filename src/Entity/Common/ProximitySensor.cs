/*
 * Tracks the Rigidbodies of colliders on masked layers that are inside this object's trigger
 * collider, adding them on enter and removing them on exit. Readers get a filtered copy, so they
 * never see destroyed bodies and cannot alter the internal set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Entity.Common
{
    [RequireComponent(typeof(Collider))]
    public class ProximitySensor : MonoBehaviour
    {
        [SerializeField, Tooltip("ignore collision on certain layers.")]
        private LayerMask collisionMask;

        public LayerMask CollisionMask
        {
            get
            {
                return collisionMask;
            }
            set
            {
                collisionMask = value;
            }
        }

        private HashSet<Rigidbody> targets = new HashSet<Rigidbody>();

        public HashSet<Rigidbody> Targets
        {
            get
            {
                //cache all that are still around, and return a new hashset.
                HashSet<Rigidbody> newTargets = new HashSet<Rigidbody>();
                foreach (var target in targets)
                {
                    // Unity's null check also catches destroyed objects, and drops the null stored
                    // for colliders without a Rigidbody.
                    if (target != null)
                    {
                        newTargets.Add(target);
                    }
                }
                return newTargets;
            }
            set
            {
                targets = value;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Matches only when the layer's bit is already in the mask, as in AvoidObstacle.
            if (collisionMask == (collisionMask.value | (1 << other.gameObject.layer)))
            {
                targets.Add(other.GetComponent<Rigidbody>());
                Debug.Log("added target: " + other.gameObject);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (collisionMask == (collisionMask.value | (1 << other.gameObject.layer)))
            {
                // The HashSet keeps one entry per Rigidbody, so the first exit among several of
                // its colliders removes it.
                targets.Remove(other.GetComponent<Rigidbody>());
                Debug.Log("removed target: " + other.gameObject);
            }
        }
    }
}

/*
 * Base for entities with hull health: damage lowers health, and at zero the entity fractures,
 * optionally spawns an explosion and removes its GameObject two seconds later. Subclasses hook in
 * through StartDestroyEntity, EndDestroyEntity and GetExplosionEffectPrefab, and
 * destroyFractureEffect must be set before destruction since Fracture is called on it.
 */
using System;
using System.Collections;
using Entity.Player;
using UnityEngine;
using UnityEngine.Events;

namespace Entity.Common
{
    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(DestroyFractureEffect))]
    public abstract class DestroyableEntity : MonoBehaviour
    {
        [Header("Health & Death")]
        [SerializeField]
        protected float hullHealthStart = 100;

        [SerializeField]
        protected float hullHealthCurrent;

        public UnityEvent OnShipDestroyed = new UnityEvent();

        public FloatEvent OnHealthUpdate;

        public FloatEvent OnHealthMaxUpdate;

        /// <summary>
        /// Serializable so the inspector can show these float events and wire their listeners.
        /// </summary>
        [Serializable]
        public class FloatEvent : UnityEvent<float>
        {
        }

        protected bool destroyed;
        protected DestroyFractureEffect destroyFractureEffect;

        internal protected virtual void UpdateDamage(float damage, Vector3 position)
        {
            hullHealthCurrent -= damage;
            // Health is clamped to 0, and further damage calls DestroyEntity again, which the
            // destroyed flag ignores.
            if (hullHealthCurrent <= 0)
            {
                hullHealthCurrent = 0;
                DestroyEntity();
            }
        }

        protected void DestroyEntity()
        {
            // The flag makes destruction run once however many hits arrive.
            if (!destroyed)
            {
                OnShipDestroyed.Invoke();
                destroyed = true;
                StartDestroyEntity();
                destroyFractureEffect.Fracture();
                var explosionEffect = GetExplosionEffectPrefab();

                if (explosionEffect != null)
                {
                    Instantiate(explosionEffect, transform.position, Quaternion.identity);
                }

                // Started by name, so renaming DestroyLater breaks this without a compile error.
                StartCoroutine("DestroyLater");
                // Runs right after the coroutine starts, before the two-second wait ends.
                EndDestroyEntity();
            }
        }

        internal protected virtual void StartDestroyEntity()
        {
            //optional functionality
        }

        internal protected virtual void EndDestroyEntity()
        {
            //optional functionality
        }

        internal protected virtual GameObject GetExplosionEffectPrefab()
        {
            //optional functionality
            return null;
        }

        private IEnumerator DestroyLater()
        {
            yield return new WaitForSeconds(2);
            Debug.Log("destroying object: " + gameObject);
            Destroy(gameObject);
        }
    }
}

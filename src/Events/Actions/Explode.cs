/*
 * An action that detonates once its trigger fires with collision data. It spawns explosionPrefab,
 * gives baseSplashDamage to every DamageReceiver found within splashDamageInfluence, fires its own
 * trigger so further actions can chain, and destroys its object after destructionDelay. Update
 * then drifts the spawned explosion toward a fixed offset.
 */
using System;
using Events.Triggers;
using UnityEngine;

namespace Events.Actions
{
	public class Explode : ActionBase
	{

        [Tooltip("The prefab that gets instantiated once this action is triggered.")]
		public GameObject explosionPrefab;

        [Tooltip("When triggered this script destroys the gameobject. Use this to introduce a delay for the destruction. Any value bigger than 0 will make it wait at least one frame. This way you can ensure that other things that need to be done this frame will be doen first.")]
        public float destructionDelay;

        public float baseSplashDamage;
        public float splashDamageInfluence;
        private GameObject detonatorExplosion;
        private Vector3 explosionMoveToPosition;
        private DetonatorComponent detonatorComponent;

        internal override void OnTrigger(object sender, EventArgs e)
		{
            if (!wasTriggered && enabled)
            {
                // The event args are cast to OnCollisionArgs, so this action must only listen to
                // OnCollision triggers; other args throw InvalidCastException.
                Collision collision = ((OnCollisionArgs) e).Collision;
                Debug.Log("Explode: Yes explode, collision GO: " + collision.gameObject);

                // This class's Update does not clear wasTriggered, so it stays true and the
                // explosion happens at most once per object. Update also relies on it to keep
                // moving the explosion.
                wasTriggered = true;

                detonatorExplosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
                detonatorComponent = detonatorExplosion.GetComponent<DetonatorFireball>();
                // A world point one unit up on every axis; Update eases the explosion toward it.
                explosionMoveToPosition = detonatorExplosion.transform.position + new Vector3(1f, 1f, 1f);
                
                CauseSplashDamage();
				FireTrigger(this, EventArgs.Empty);
				Destroy(gameObject, destructionDelay);
			}
		}

        internal override void Update()
        {
            if (wasTriggered && detonatorExplosion && detonatorComponent)
            {
                // Lerp with Time.deltaTime covers that fraction of the remaining distance each
                // frame, about 1.7 percent at 60 fps, so the explosion eases toward the target
                // without reaching it exactly.
                detonatorExplosion.transform.position = Vector3.Lerp(detonatorExplosion.transform.position, explosionMoveToPosition, Time.deltaTime);
            }
        }

        private void CauseSplashDamage()
        {
            // Damage is flat: every receiver inside the sphere gets baseSplashDamage regardless of
            // distance.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, splashDamageInfluence);
            foreach (Collider hitCollider in hitColliders)
            {
                Direct.DamageReceiver dr = hitCollider.GetComponent<Direct.DamageReceiver>();
                if (dr != null)
                {
                    Debug.Log("Explode: NEARBY splash: " + hitCollider.gameObject);
                    dr.CauseSplashDamage(new Direct.Args.SplashDamage(this.baseSplashDamage));
                }
            }
        }

        /// <summary>
        /// Draws the splash radius in the Scene view.
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(transform.position, splashDamageInfluence);
        }
    }
}

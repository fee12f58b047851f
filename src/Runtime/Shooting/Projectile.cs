using Events.Direct;
using Events.Direct.Args;
using UnityEngine;

namespace Runtime.Shooting
{
    /// <summary>
    /// A shot flying on its Rigidbody. It hands its WeaponHit to what it hits, other than its
    /// owner, and is gone after its lifetime when it hits nothing.
    /// </summary>
    public class Projectile : MonoBehaviour
    {
        public GameObject Owner;

        [SerializeField]
        private float lifetime = 3f;

        public WeaponHit WeaponHit { get; set; }

        private void Start()
        {
            Destroy(gameObject, lifetime);
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject == Owner)
            {
                return;
            }

            DamageReceiver damageReceiver = collision.gameObject.GetComponent<DamageReceiver>();
            if (damageReceiver != null)
            {
                damageReceiver.CauseWeaponDamage(WeaponHit);
            }

            Destroy(gameObject);
        }
    }
}

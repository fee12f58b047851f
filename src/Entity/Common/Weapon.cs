using Events.Direct.Args;
using Runtime.Shooting;
using UnityEngine;

namespace Entity.Common
{
    /// <summary>
    /// Fires projectiles from its spawn point, at most once per reload time of its descriptor.
    /// </summary>
    public class Weapon : MonoBehaviour
    {
        private Transform projectileSpawn;
        private float nextShotTime;

        public GameObject Owner { get; set; }

        internal WeaponDescriptor Descriptor { get; set; }

        public void SetProjectileSpawn(Transform spawn)
        {
            projectileSpawn = spawn;
        }

        /// <summary>
        /// Fires one projectile at target, or along the spawn's forward when target is null. Calls
        /// made while reloading do nothing; the first shot is never held back.
        /// </summary>
        public void ShootOnce(Transform target)
        {
            if (Time.time < nextShotTime)
            {
                return;
            }
            nextShotTime = Time.time + Descriptor.ReloadTime;

            Quaternion rotation = projectileSpawn.rotation;
            if (target != null)
            {
                rotation = Quaternion.LookRotation(target.position - projectileSpawn.position);
            }

            GameObject copy = Instantiate(PrefabFactory.GetPrefabProjectile(), projectileSpawn.position, rotation);
            copy.GetComponent<Rigidbody>().velocity = copy.transform.forward * Descriptor.ProjectileSpeed;

            Projectile projectile = copy.GetComponent<Projectile>();
            projectile.WeaponHit = new WeaponHit(Descriptor.Damage, Descriptor.DamagePerSecond);
            projectile.Owner = Owner;
        }
    }
}

/*
 * Figures of a weapon, set only by the constructor. Weapon.ShootOnce reads ReloadTime as the
 * seconds between shots and ProjectileSpeed for the launch velocity, and passes Damage with
 * DamagePerSecond into the WeaponHit. Size counts toward a CargoHold's capacity.
 */
using Entity;

namespace Runtime.Shooting
{
    /// <summary>
    /// A weapon's figures; as cargo it takes Size room in a hold.
    /// </summary>
    public class WeaponDescriptor : CargoStorable
    {
        public WeaponDescriptor(WeaponId id, int size, float damage, float damagePerSecond, float projectileSpeed, float reloadTime)
        {
            Id = id;
            Size = size;
            Damage = damage;
            DamagePerSecond = damagePerSecond;
            ProjectileSpeed = projectileSpeed;
            ReloadTime = reloadTime;
        }

        public WeaponId Id { get; private set; }
        public int Size { get; private set; }
        public float Damage { get; private set; }
        public float DamagePerSecond { get; private set; }
        public float ProjectileSpeed { get; private set; }
        /// <summary>
        /// A ReloadTime of 0.5 after a shot at Time.time 10 blocks firing until 10.5.
        /// </summary>
        public float ReloadTime { get; private set; }
    }
}

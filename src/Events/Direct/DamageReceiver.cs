/*
 * Contract through which damage is delivered to an object. Explode looks it up with GetComponent
 * on colliders in range, and ShipController and MothershipController implement it. SplashDamage
 * and WeaponHit carry values set once in their constructors and read-only from outside.
 */
using System;

namespace Events.Direct
{
    public interface DamageReceiver
    {
        void CauseSplashDamage(Args.SplashDamage splash);
        void CauseWeaponDamage(Args.WeaponHit weaponHit);
    }
    
    namespace Args
    {        
        public class SplashDamage : EventArgs
        {
            public SplashDamage(float damage)
            {
                Damage = damage;
            }
            
            public float Damage { get; private set; }
        }
        
        public class WeaponHit
        {
            public WeaponHit(float damage, float damagePerSecond)
            {
                Damage = damage;
                DamagePerSecond = damagePerSecond;
            }

            public float Damage { get; private set; }
            public float DamagePerSecond { get;  private set; }

            /// <summary>
            /// Formats both values for log output.
            /// </summary>
            public override string ToString()
            {
                return string.Format("Damage: {0}, DamagePerSecond: {1}", Damage, DamagePerSecond);
            }
        }
        
    }
    
}

using System;
using Entity.Common;
using UnityEngine;

namespace Runtime.Shooting
{
    /// <summary>
    /// Knows each weapon's figures and fits weapons to game objects.
    /// </summary>
    public static class WeaponFactory
    {
        public static WeaponDescriptor GetWeaponDescriptor(WeaponId id)
        {
            switch (id)
            {
                case WeaponId.CannonMarkez1:
                    return new WeaponDescriptor(id, 1, 10f, 0f, 40f, 0.5f);
                default:
                    throw new ArgumentOutOfRangeException("id");
            }
        }

        /// <summary>
        /// Adds a Weapon firing by the descriptor's figures to the game object.
        /// </summary>
        public static Weapon GetWeapon(WeaponDescriptor descriptor, GameObject gameObject)
        {
            Weapon weapon = gameObject.AddComponent<Weapon>();
            weapon.Descriptor = descriptor;
            return weapon;
        }
    }
}

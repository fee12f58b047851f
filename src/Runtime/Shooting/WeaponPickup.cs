using Entity;
using Items;
using UnityEngine;

namespace Runtime.Shooting
{
    /// <summary>
    /// A weapon floating in space that a ship can pick up into its cargo hold.
    /// </summary>
    public class WeaponPickup : MonoBehaviour, Pickupable, Descriptorable<WeaponDescriptor>
    {
        [SerializeField]
        private WeaponId weaponId;

        public PickupableType PickupableType
        {
            get
            {
                return PickupableType.Weapon;
            }
        }

        public WeaponDescriptor GetDescriptor()
        {
            return WeaponFactory.GetWeaponDescriptor(weaponId);
        }

        public void PickedUp()
        {
            Destroy(gameObject);
        }
    }
}

using Entity;
using UnityEngine;

namespace Items
{
    /// <summary>
    /// A piece of ore in space, made from the mine resource prefab, that a ship picks up into its
    /// cargo hold.
    /// </summary>
    public class MineResource : MonoBehaviour, Pickupable, CargoStorable, Descriptorable<MineResourceDescriptor>
    {
        private MineResourceDescriptor descriptor;

        public PickupableType PickupableType
        {
            get
            {
                return PickupableType.MineResource;
            }
        }

        public int Size
        {
            get
            {
                return descriptor.Size;
            }
        }

        /// <summary>
        /// Instantiates PrefabFactory's mine resource prefab under parent and hands the copy the
        /// descriptor.
        /// </summary>
        public static MineResource Create(MineResourceDescriptor descriptor, Transform parent)
        {
            GameObject copy = Instantiate(PrefabFactory.GetPrefabMineResource(), parent);
            MineResource mineResource = copy.GetComponent<MineResource>();
            mineResource.descriptor = descriptor;
            return mineResource;
        }

        public MineResourceDescriptor GetDescriptor()
        {
            return descriptor;
        }

        public void PickedUp()
        {
            Destroy(gameObject);
        }
    }
}

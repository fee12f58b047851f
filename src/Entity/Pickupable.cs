namespace Entity
{
    /// <summary>
    /// An object floating in space that a ship can pick up.
    /// </summary>
    public interface Pickupable
    {
        PickupableType PickupableType { get; }

        void PickedUp();
    }
}

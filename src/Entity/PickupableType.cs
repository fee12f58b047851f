namespace Entity
{
    /// <summary>
    /// What a Pickupable is, so the ship knows where to put it.
    /// </summary>
    public enum PickupableType
    {
        MineResource,
        Weapon
    }
}

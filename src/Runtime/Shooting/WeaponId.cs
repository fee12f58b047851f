namespace Runtime.Shooting
{
    /// <summary>
    /// The kinds of weapon that WeaponFactory knows.
    /// </summary>
    public enum WeaponId
    {
        CannonMarkez1
    }
}

/// <summary>
/// The scene's tags that the code checks.
/// </summary>
public static class Tags
{
    public const string Pickupable = "Pickupable";
    public const string CargoHold = "CargoHold";
    public const string AsteroidMineableProximity = "AsteroidMineableProximity";
}

namespace Entity
{
    /// <summary>
    /// Anything that takes room in a cargo hold.
    /// </summary>
    public interface CargoStorable
    {
        int Size { get; }
    }
}

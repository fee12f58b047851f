namespace Items
{
    /// <summary>
    /// An object that hands out the descriptor it was made from.
    /// </summary>
    public interface Descriptorable<T>
    {
        T GetDescriptor();
    }
}

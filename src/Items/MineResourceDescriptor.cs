using Entity;

namespace Items
{
    /// <summary>
    /// The figures of a piece of ore: the room it takes in a cargo hold.
    /// </summary>
    public class MineResourceDescriptor : CargoStorable
    {
        public MineResourceDescriptor(int size)
        {
            Size = size;
        }

        public int Size { get; private set; }
    }
}

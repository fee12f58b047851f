namespace Entity
{
    /// <summary>
    /// Implemented by objects that follow what happens in a cargo hold.
    /// </summary>
    public interface CargoHoldListener
    {
        void CargoCapacityChanged(int used, int capacity);
        void CargoAdded(CargoStorable cargo);
        void CargoRemoved(CargoStorable cargo);
    }
}

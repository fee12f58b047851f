using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Entity
{
    /// <summary>
    /// A hold of CargoStorable items whose Sizes together may not pass its capacity.
    /// </summary>
    public class CargoHold : MonoBehaviour
    {
        [SerializeField]
        private int capacity;

        private List<CargoStorable> items = new List<CargoStorable>();

        public CargoEvent OnCargoAdded = new CargoEvent();

        public CapacityEvent OnCargoCapacityChanged = new CapacityEvent();

        [Serializable]
        public class CargoEvent : UnityEvent<CargoStorable>
        {
        }

        /// <summary>
        /// Raised with the used room and the capacity.
        /// </summary>
        [Serializable]
        public class CapacityEvent : UnityEvent<int, int>
        {
        }

        public int Capacity
        {
            get
            {
                return capacity;
            }
            set
            {
                capacity = value;
            }
        }

        /// <summary>
        /// The sum of the stored items' Sizes.
        /// </summary>
        public int CapacityUsed
        {
            get
            {
                int used = 0;
                foreach (var item in items)
                {
                    used += item.Size;
                }
                return used;
            }
        }

        public bool CanStore(CargoStorable item)
        {
            return CapacityUsed + item.Size <= capacity;
        }

        /// <summary>
        /// Stores the item only when it fits, and returns whether it did.
        /// </summary>
        public bool Store(CargoStorable item)
        {
            if (!CanStore(item))
            {
                return false;
            }

            items.Add(item);
            OnCargoAdded.Invoke(item);
            OnCargoCapacityChanged.Invoke(CapacityUsed, capacity);
            return true;
        }

        /// <summary>
        /// The last stored item, left in the hold, or null when the hold is empty.
        /// </summary>
        public CargoStorable PeekLast()
        {
            if (IsEmpty())
            {
                return null;
            }
            return items[items.Count - 1];
        }

        public CargoStorable Retrieve(CargoStorable item)
        {
            items.Remove(item);
            OnCargoCapacityChanged.Invoke(CapacityUsed, capacity);
            return item;
        }

        public bool IsEmpty()
        {
            return items.Count == 0;
        }

        public bool IsFull()
        {
            return CapacityUsed >= capacity;
        }
    }
}

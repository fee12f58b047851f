using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Marks the pre-fractured child that DestroyFractureEffect switches on when the object breaks.
    /// </summary>
    public class FracturedObject : MonoBehaviour
    {
    }
}

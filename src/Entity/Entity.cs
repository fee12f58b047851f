/*
 * Empty MonoBehaviour base class that Player derives from.
 */
using UnityEngine;

namespace Entity
{
    public class Entity : MonoBehaviour
    {
    }
}

using UnityEngine;

namespace UnityEditor
{
    /// <summary>
    /// Marks a field that the inspector shows read-only.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}

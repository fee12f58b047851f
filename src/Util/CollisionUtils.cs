using UnityEngine;

namespace Util
{
    /// <summary>
    /// Helpers for working out what a collision does.
    /// </summary>
    public static class CollisionUtils
    {
        /// <summary>
        /// The damage is the impact speed: the magnitude of the relative velocity.
        /// </summary>
        public static float CalculateDamageFromCollision(Collision collision)
        {
            return collision.relativeVelocity.magnitude;
        }
    }
}

using UnityEngine;

/// <summary>
/// Helpers for placing objects in the scene and for logging.
/// </summary>
public static class ObjectUtils
{
    private const string AsteroidsName = "Asteroids";

    /// <summary>
    /// The transform of the scene's "Asteroids" object, which holds asteroid debris; it is made
    /// where the scene has none.
    /// </summary>
    public static Transform GetParentForAsteroids()
    {
        GameObject asteroids = GameObject.Find(AsteroidsName);
        if (asteroids == null)
        {
            asteroids = new GameObject(AsteroidsName);
        }
        return asteroids.transform;
    }

    public static void SetParentForAsteroids(GameObject gameObject)
    {
        gameObject.transform.parent = GetParentForAsteroids();
    }

    public static void LogCollider(Component component, Collider collider, string message)
    {
        Debug.Log(message + ": " + component.gameObject + " with " + collider.gameObject);
    }
}

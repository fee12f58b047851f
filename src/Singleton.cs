using UnityEngine;

/// <summary>
/// The scene's one T, made on a new game object where the scene has none.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            T instance = Object.FindObjectOfType<T>();
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}

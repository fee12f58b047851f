using UnityEngine;

/// <summary>
/// Holds the scene's prefabs, set in the scene, for code that has no field of its own for them.
/// </summary>
public class PrefabFactory : MonoBehaviour
{
    public GameObject prefabShipExplosion;
    public GameObject prefabMineResource;
    public GameObject prefabProjectile;

    public static GameObject GetPrefabShipExplosion()
    {
        return Singleton<PrefabFactory>.Instance.prefabShipExplosion;
    }

    public static GameObject GetPrefabMineResource()
    {
        return Singleton<PrefabFactory>.Instance.prefabMineResource;
    }

    public static GameObject GetPrefabProjectile()
    {
        return Singleton<PrefabFactory>.Instance.prefabProjectile;
    }
}

/*
 * Turns mining-laser hits into ejected shards, ore pickups and particle effects, with a resource
 * budget taken from the Rigidbody mass. The first Mine call only arms mining; each later call
 * rolls random chances scaled by the time since the previous call, and StopMine disarms it. Ore
 * ejections spend the budget, and Mine does nothing once it reaches zero or below.
 */
using UnityEditor;
using UnityEngine;
using Items;

public class Mineable : MonoBehaviour
{
    public bool IsMining { get; private set; }

    [SerializeField, ReadOnly]
    private float mineableResources;

    #region prefabs

    public GameObject prefabMineResource;
    public GameObject prefabMiningParticlesEffect;
    public GameObject prefabMiningParticlesEffect2;
    private float timeLastMine;
    public GameObject asteroidShardPrefab;

    #endregion prefabs

    public float mineDifficulty = .1f;

    #region shard offset

    [SerializeField]
    private float shardScaleMin = 1f;

    [SerializeField]
    private float shardScaleMax = 5f;

    #endregion shard offset

    #region MonoBehaviour

    void Awake()
    {
        mineableResources = GetComponent<Rigidbody>().mass;
    }

    #endregion MonoBehaviour

    #region Public Methods

    //first determine chance of this even, by checking how quickly this method ran. (node thing on startup)
    public void Mine(float power, Vector3 mineableHitPoint, Vector3 miningLaserOrigin)
    {
        // A mass of 2.5 allows three ore ejections: the budget goes 1.5, 0.5, then -0.5, which
        // stops further mining.
        if (mineableResources <= 0)
            return;

        if (!IsMining)
        {
            IsMining = true;
            // Backdating by one fixed step makes the next call see a time gap of about one step.
            this.timeLastMine = Time.fixedTime - Time.fixedDeltaTime;
        }
        else
        {
            Vector3 directionMinPointToLaser = (miningLaserOrigin - mineableHitPoint).normalized;
            // Both rolls share the same timeLastMine, which is updated only after them.
            EjectAsteroids(mineableHitPoint, directionMinPointToLaser);
            EjectRandomOre(mineableHitPoint, directionMinPointToLaser, power, mineDifficulty);
            RunParticlesEffect(mineableHitPoint, directionMinPointToLaser);
            timeLastMine = Time.fixedTime;
        }
    }

    public Mesh GetMesh()
    {
        return GetComponent<MeshFilter>().mesh;
    }

    public void StopMine()
    {
        IsMining = false;
        this.timeLastMine = 0;
    }

    #endregion Public Methods

    #region Private Methods

    private void RunParticlesEffect(Vector3 spawnPosition, Vector3 directionMinPointToLaser)
    {
        Instantiate(prefabMiningParticlesEffect, spawnPosition, Quaternion.LookRotation(directionMinPointToLaser));
        Instantiate(prefabMiningParticlesEffect2, spawnPosition, Quaternion.LookRotation(directionMinPointToLaser));
    }

    private void EjectRandomOre(Vector3 spawnPosition, Vector3 directionMinPointToLaser, float power, float difficulty)
    {
        float averageSpawnsPerSecond = 1;

        if (ChancePerSecond(averageSpawnsPerSecond))
        {
            // Only ore spends the budget; shards and particles do not.
            mineableResources--;

            MineResource mineResource = MineResource.Create(new MineResourceDescriptor(1), ObjectUtils.GetParentForAsteroids());
            GameObject mineOre = mineResource.gameObject;
            mineOre.transform.position = spawnPosition;

            PropelRigidbody(mineOre.GetComponent<Rigidbody>(), directionMinPointToLaser);
        }
    }


    /// <summary>
    /// Gets a chance result based on total time diff between last call, avg number of spawns per second.
    /// </summary>
    private bool ChancePerSecond(float avgSpawnsPerSecond)
    {
        // The threshold is 1 minus elapsed time times rate: at 0.02 seconds and 5 per second it is
        // 0.9, about a 10% chance, and at 1 per second 0.98, about 2%. Once elapsed time times
        // rate reaches 1 the roll succeeds almost always.
        float timeDiff = Time.fixedTime - timeLastMine;
        float avgSpawnsPSTimeCorrected = 1 - timeDiff * avgSpawnsPerSecond;
        float probability = UnityEngine.Random.value;

        return (probability > avgSpawnsPSTimeCorrected);
    }

    private void EjectAsteroids(Vector3 spawnPosition, Vector3 directionMinPointToLaser)
    {
        float averageSpawnsPerSecond = 5;//great is 10

        if (ChancePerSecond(averageSpawnsPerSecond))
        {
            GameObject shardOre = Instantiate(asteroidShardPrefab, spawnPosition, new Quaternion());
            ObjectUtils.SetParentForAsteroids(shardOre);
            Vector3 originalScale = shardOre.transform.localScale;
            // Scales the prefab's own size by a random factor between shardScaleMin and
            // shardScaleMax.
            float randomScale = UnityEngine.Random.Range(shardScaleMin, shardScaleMax);

            shardOre.transform.localScale = originalScale * randomScale;
            PropelRigidbody(shardOre.GetComponent<Rigidbody>(), directionMinPointToLaser);
        }
    }




    private void PropelRigidbody(Rigidbody rigidBody, Vector3 direction)
    {
        float smallestDist = 800f;//magic number corrector (scale) may prove incorrect
        float largestDist = 2000f;

        // Force magnitude is a random factor between 800 and 2000 applied to the jittered
        // direction.
        float distance = UnityEngine.Random.Range(smallestDist, largestDist);

        float angleDeviation = .5f;
        // Each of x and z is jittered by up to 0.5 and y is dropped, so direction (1,0,0) becomes
        // x in 0.5 to 1.5 and z in -0.5 to 0.5, keeping ejecta in the XZ plane.
        Vector3 randomVector = new Vector3(UnityEngine.Random.Range(direction.x - angleDeviation, direction.x + angleDeviation), 0, UnityEngine.Random.Range(direction.z - angleDeviation, direction.z + angleDeviation));
        rigidBody.AddForce(randomVector * distance);
    }

    #endregion Private Methods
}

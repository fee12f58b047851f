/*
 * Mines asteroids within reach of the ship. Proximity triggers record up to two Mineable targets.
 * Mine hits the current one at most every 0.1 seconds at the nearest mesh vertex in the play
 * plane, and the line renderer and sound show the beam while Mine keeps being called. StopMine
 * ends the Mineable's mining state and hides the effects; the ship calls one or the other each
 * physics step.
 */
using System;
using Entity.Common;
using Runtime.Shooting;
using UnityEditor;
using UnityEngine;

public class MiningLaserController : MonoBehaviour
{
    /// <summary>
    /// currentMineable is the target being mined, and previousMineable holds a second one in range
    /// that is promoted when the current target leaves.
    /// </summary>
    [SerializeField, ReadOnly]
    private Mineable currentMineable;

    [SerializeField, ReadOnly]
    private Mineable previousMineable;

    private LineRenderer miningLaserLine;
    private float nextMineTime;
    private Vector3 lastMineableHitPoint;
    private AudioSource miningLaserSoundFx;

    private void Awake()
    {
        miningLaserLine = GetComponent<LineRenderer>();
        miningLaserSoundFx = GetComponent<AudioSource>();
    }

    public bool CanMine()
    {
        return currentMineable != null;
    }

    public void Mine()
    {
        if (currentMineable)
        {
            // The hit is rate limited to 0.1 seconds, so at a 0.02 s physics step one in five
            // calls mines 1 unit. The beam is still redrawn on every call at the last hit point.
            if (Time.time > nextMineTime)
            {
                nextMineTime = Time.time + 0.1f;

                var nearestMinePoint = GetNearestMinePoint(currentMineable, transform.position);
                currentMineable.Mine(1, nearestMinePoint, transform.position);
                lastMineableHitPoint = nearestMinePoint;
            }
            MineEffects(lastMineableHitPoint);
        }
    }

    public void StopMine()
    {
        if (currentMineable && currentMineable.IsMining)
        {
            currentMineable.StopMine();
        }

        StopMineEffects();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == Tags.AsteroidMineableProximity)
        {
            ObjectUtils.LogCollider(this, other, "MiningLaserController OnTriggerEnter");
            CheckMineableEntered(other.gameObject);
        }
    }


    private void OnTriggerExit(Collider other)
    {
        if (other.tag == Tags.AsteroidMineableProximity)
        {
            CheckMineableExit(other.gameObject);
        }
    }

    public void CheckMineableEntered(GameObject go)
    {
        var newMineable = GetMineable(go);
        if (newMineable)
        {
            // The first mineable fills the current slot and any later one goes to previous,
            // replacing whatever was there.
            if (currentMineable == null)
            {
                currentMineable = newMineable;
            }
            else
            {
                previousMineable = newMineable;
            }
        }
        else
        {
            Debug.Log("check mineable but no: " + go.GetInstanceID());
        }
    }

    public void CheckMineableExit(GameObject go)
    {
        var updateMineable = GetMineable(go);
        // If the current target leaves, the previous one takes over and the previous slot empties.
        // If the previous one leaves, only its slot is cleared.
        if (updateMineable && updateMineable == currentMineable)
        {
            currentMineable = previousMineable;
            previousMineable = null;
        }else if (updateMineable && updateMineable == previousMineable)
        {
            previousMineable = null;
        }

    }

    private Mineable GetMineable(GameObject go)
    {
        var mineable = go.GetComponent<Mineable>();
        if (!mineable)
        {
            // Falls back to the parent when the trigger collider sits on a child; a parentless
            // object without Mineable throws here.
            mineable = go.transform.parent.gameObject.GetComponent<Mineable>();
        }

        return mineable;
    }

    private void MineEffects(Vector3 mineableHitPoint)
    {
        if (currentMineable)
        {
            miningLaserLine.enabled = true;
            // A random horizontal texture offset on every call makes the beam flicker.
            miningLaserLine.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f);
            miningLaserLine.SetPosition(0, transform.position);
            miningLaserLine.SetPosition(1, mineableHitPoint);
            if (!miningLaserSoundFx.isPlaying)
            {
                miningLaserSoundFx.Play();
            }
        }
        else
        {
            StopMineEffects();
        }
    }

    private void StopMineEffects()
    {
        miningLaserLine.enabled = false;
        miningLaserSoundFx.Stop();
    }

    public Vector3 GetNearestMinePoint(Mineable mineable, Vector3 pointNearTo)
    {
        var mineableGameObject = mineable.gameObject;
        // The ship position is moved into the mesh's local space so it can be compared with the
        // raw vertices, so the squared distances are in local units.
        pointNearTo = mineableGameObject.transform.InverseTransformPoint(pointNearTo);

        Mesh mesh = mineable.GetMesh();
        float minDistSqr = Mathf.Infinity;
        Vector3 bestPoint = Vector3.zero;
        foreach (Vector3 vert in mesh.vertices)
        {
            var diff = (pointNearTo - vert);
            var distSqr = diff.sqrMagnitude;
            var checkPointGlobCoordsY = mineableGameObject.transform.TransformPoint(vert).y;
            // Only vertices whose world height lies strictly between -1 and 1 qualify, keeping the
            // hit point near the plane the ships move in. If none qualify, bestPoint stays zero
            // and the mineable's own origin is returned.
            if (distSqr < minDistSqr && checkPointGlobCoordsY > -1.0f && checkPointGlobCoordsY < 1.0f)
            {
                minDistSqr = distSqr;
                bestPoint = vert;
            }
        }

        return mineableGameObject.transform.TransformPoint(bestPoint);
    }
}

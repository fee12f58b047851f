using System.Collections.Generic;
using System.Reflection;
using Entity;
using Entity.AI;
using Entity.Common;
using Entity.Player;
using Events.Actions;
using Events.Direct;
using Events.Direct.Args;
using Events.Triggers;
using Items;
using Runtime.Shooting;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A damage receiver that records the splash damage and weapon hits it is handed.
/// </summary>
public class Probe : MonoBehaviour, DamageReceiver
{
    public List<WeaponHit> Hits = new List<WeaponHit>();
    public float Splash;

    public void CauseSplashDamage(SplashDamage splash)
    {
        Splash += splash.Damage;
    }

    public void CauseWeaponDamage(WeaponHit weaponHit)
    {
        Hits.Add(weaponHit);
    }
}

/// <summary>
/// Builds scenes the way the editor loads them: objects inactive, components added, fields set,
/// then activated.
/// </summary>
public static class Scene
{
    private static GameObject prefabs;

    public static void New(int seed = 1)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// A root object is made inactive; a child sits at pos under its parent.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, Vector3 pos = default(Vector3))
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        go.transform.SetParent(parent == null ? null : parent.transform, false);
        go.transform.localPosition = pos;
        return go;
    }

    public static Vector3 V(float x, float z)
    {
        return new Vector3(x, 0, z);
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " vs " + actual);
    }

    public static T On<T>(this T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    public static GameObject Body(this GameObject go, float mass = 1, Vector3 velocity = default(Vector3))
    {
        var body = go.AddComponent<Rigidbody>();
        body.mass = mass;
        body.velocity = velocity;
        return go;
    }

    public static GameObject Sphere(this GameObject go, float radius, bool trigger = false, string tag = "Untagged")
    {
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        go.tag = tag;
        return go;
    }

    private static FieldInfo Field(object target, string name)
    {
        for (var t = target.GetType(); ; t = t.BaseType)
        {
            var field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field;
            }
        }
    }

    public static T With<T>(this T target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
        return target;
    }

    public static T Get<T>(this object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    public static float Hull(this DestroyableEntity entity)
    {
        return entity.Get<float>("hullHealthCurrent");
    }

    public static int Count<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().Length;
    }

    /// <summary>
    /// The inactive "Prefabs" holder, the PrefabFactory and the player's HUD.
    /// </summary>
    public static void World()
    {
        prefabs = Make("Prefabs");
        var shot = Make("Shot", prefabs).Body().Sphere(0.25f);
        shot.AddComponent<Projectile>();
        var ore = Make("Ore", prefabs).Body().Sphere(0.5f, true, Tags.Pickupable);
        ore.AddComponent<MineResource>();
        var factory = Make("Factory").AddComponent<PrefabFactory>();
        factory.prefabProjectile = shot;
        factory.prefabMineResource = ore;
        factory.prefabShipExplosion = Make("Explosion", prefabs);
        factory.On();
        var bar = Make("CargoProgressBar");
        bar.AddComponent<Image>();
        var hud = Make("PlayerStatusPanel").AddComponent<PlayerStatusPanel>();
        hud.txtCargoCapacity = hud.gameObject.AddComponent<Text>();
        hud.txtCargoCapacityTotal = hud.gameObject.AddComponent<Text>();
        hud.progressBar = bar.AddComponent<CircularProgressBar>().On();
        hud.On();
    }

    /// <summary>
    /// The player's ship: hull radius 1, a hold of capacity 2, the laser (radius 0.5) at its
    /// centre and the weapon spawn just ahead of it, deep enough in the hull that shots overlap it.
    /// </summary>
    public static ShipController Ship(Vector3 pos = default(Vector3))
    {
        World();
        var ship = Make("Ship", null, pos).Body().Sphere(1);
        Make("Hold", ship).AddComponent<CargoHold>().Capacity = 2;
        Make("Afterburner", ship);
        var laser = Make("Laser", ship).Sphere(0.5f, true);
        laser.AddComponent<LineRenderer>();
        laser.AddComponent<AudioSource>();
        laser.AddComponent<MiningLaserController>();
        var spawn = Make("Spawn", ship, V(0, 0.2f));
        Make("Fractured", ship).AddComponent<FracturedObject>().gameObject.SetActive(false);
        ship.AddComponent<ShipMotor>();
        ship.AddComponent<DestroyFractureEffect>().mainMesh = Make("Mesh", ship);
        var controller = ship.AddComponent<ShipController>().With("weaponSpawn", spawn.transform);
        ship.AddComponent<Player>();
        return controller.On();
    }

    /// <summary>
    /// A mothership of hull radius 2 with a CargoHold trigger of radius 10, following tug toward
    /// goal once full.
    /// </summary>
    public static MothershipController Mother(Vector3 pos, int needed = 20)
    {
        var mother = Make("Mother", null, pos).Body();
        mother.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { V(2, 0) } };
        mother.AddComponent<MeshCollider>();
        Make("TransferArea", mother).AddComponent<MeshRenderer>();
        Make("Dock", mother).Sphere(10, true, Tags.CargoHold).AddComponent<CargoHold>();
        var panel = Make("MotherStatusPanel").AddComponent<MotherStatusPanel>();
        panel.txtFuel = panel.gameObject.AddComponent<Text>();
        var controller = mother.AddComponent<MothershipController>().With("resourcesNeeded", needed);
        controller.hud = panel.On();
        controller.followTarget = Make("Tug", null, pos).Body().transform;
        controller.followTarget.GetComponent<Rigidbody>().drag = 1;
        controller.tmpTargetMove = Make("Goal", null, pos + V(100, 0)).transform;
        controller.followTarget.gameObject.SetActive(true);
        return controller.On();
    }

    /// <summary>
    /// An asteroid of the given mass, a ring of radius 2 as its mesh, with a proximity trigger of
    /// radius 6.
    /// </summary>
    public static Mineable Asteroid(Vector3 pos, float mass)
    {
        var asteroid = Make("Asteroid", null, pos).Body(mass);
        asteroid.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { V(2, 0), V(0, 2), V(-2, 0), V(0, -2) } };
        Make("Proximity", asteroid).Sphere(6, true, Tags.AsteroidMineableProximity);
        var mineable = asteroid.AddComponent<Mineable>();
        mineable.asteroidShardPrefab = Make("Shard", prefabs).Body();
        mineable.prefabMiningParticlesEffect = Make("Sparks", prefabs);
        mineable.prefabMiningParticlesEffect2 = mineable.prefabMiningParticlesEffect;
        return mineable.On();
    }

    /// <summary>
    /// A mine that explodes on contact with bodies on layer 0, splashing damage in radius.
    /// </summary>
    public static Explode Mine(Vector3 pos, float damage, float radius)
    {
        var mine = Make("Mine", null, pos).Sphere(0.5f);
        var trigger = mine.AddComponent<OnCollision>();
        trigger.CollisionMask = 1;
        var explode = mine.AddComponent<Explode>().With("triggers", new List<TriggerBase> { trigger });
        explode.explosionPrefab = Make("Boom", prefabs);
        explode.explosionPrefab.AddComponent<DetonatorFireball>();
        explode.baseSplashDamage = damage;
        explode.splashDamageInfluence = radius;
        return explode.On();
    }

    public static GameObject Rock(Vector3 pos, Vector3 velocity, int layer = 0)
    {
        var rock = Make("Rock", null, pos).Body(1, velocity).Sphere(0.5f);
        rock.layer = layer;
        rock.SetActive(true);
        return rock;
    }

    /// <summary>
    /// An AI ship (body with drag 1, motor, state controller) with behaviour T aimed at target, left inactive.
    /// </summary>
    public static T Ai<T>(Vector3 pos, AIStateController.AiState state, Transform target = null) where T : AIBehaviour
    {
        var go = Make("Ai", null, pos).Body();
        go.GetComponent<Rigidbody>().drag = 1;
        go.AddComponent<ShipMotor>();
        go.AddComponent<AIStateController>().currentState = state;
        var behaviour = go.AddComponent<T>();
        behaviour.Target = target;
        return behaviour;
    }
}

using System.Collections.Generic;
using System.Reflection;
using Entity;
using Entity.AI;
using Entity.Common;
using Entity.Player;
using Events.Actions;
using Events.Triggers;
using Items;
using Runtime.Shooting;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using State = Entity.AI.AIStateController.AiState;

/// <summary>
/// The scene the Unity editor would hold, built in code the way the editor loads one: each object
/// made inactive, its components added and fields set, then activated so Awake and OnEnable run.
/// Placeholder art only: blank objects, and a ring of vertices as a mesh.
/// </summary>
public class Scene
{
    private const int ProjectileLayer = 8;
    private readonly List<GameObject> roots = new List<GameObject>();
    private GameObject ore;
    private GameObject shard;
    private GameObject sparks;
    private GameObject dust;

    public GameObject PlayerShip;
    public float Hull;
    public Text CargoUsed;
    public Text CargoTotal;
    public Text Fuel;
    public Image Progress;
    public LineRenderer Laser;
    public Transform Mothership;
    public SimpleAiSteering Drone;
    public readonly List<AIStateController> Ships = new List<AIStateController>();

    public Scene()
    {
        // The prefabs live under a holder that is never activated, so only their copies run.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var explosion = Make("ShipExplosion", 0, 0, prefabs);
        ore = Make("MineResource", 0, 0, prefabs, Tags.Pickupable);
        Solid(ore, 6, 2, 0.5f, true).AddComponent<MineResource>();
        var projectile = Make("Projectile", 0, 0, prefabs);
        projectile.layer = ProjectileLayer;
        Solid(projectile, 1, 0, 0.2f).AddComponent<Projectile>();
        shard = Make("AsteroidShard", 0, 0, prefabs);
        Solid(shard, 50, 1, 0.2f);
        sparks = Make("MiningSparks", 0, 0, prefabs);
        dust = Make("MiningDust", 0, 0, prefabs);
        var detonator = Make("DetonatorExplosion", 0, 0, prefabs);
        detonator.AddComponent<DetonatorFireball>();

        var factory = Make("PrefabFactory", 0, 0).AddComponent<PrefabFactory>();
        factory.prefabShipExplosion = explosion;
        factory.prefabMineResource = ore;
        factory.prefabProjectile = projectile;
        Make("GameManager", 0, 0).AddComponent<GameManager>();

        var panel = Make("PlayerStatusPanel", 0, 0).AddComponent<PlayerStatusPanel>();
        panel.txtCargoCapacity = CargoUsed = Label(panel.gameObject, "CargoUsed");
        panel.txtCargoCapacityTotal = CargoTotal = Label(panel.gameObject, "CargoTotal");
        var bar = Make("CargoProgressBar", 0, 0, panel.gameObject);
        Progress = bar.AddComponent<Image>();
        Progress.fillAmount = 0f;
        panel.progressBar = bar.AddComponent<CircularProgressBar>();
        var motherPanel = Make("MotherStatusPanel", 0, 0).AddComponent<MotherStatusPanel>();
        motherPanel.txtFuel = Fuel = Label(motherPanel.gameObject, "Fuel");

        BuildPlayer();
        var mother = BuildMothership(motherPanel);

        var field = Make("Asteroids", 0, 0);
        Asteroid(field, "Asteroid", 0, 20, 3, 50);
        Asteroid(field, "BigAsteroid", 30, 45, 5, 120);

        var mine = Make("Mine", -15, -40);
        Solid(mine, 1, 1, 1.5f);
        var onCollision = mine.AddComponent<OnCollision>();
        onCollision.CollisionMask = 1 << ProjectileLayer;
        var explode = mine.AddComponent<Explode>();
        explode.Triggers.Add(onCollision);
        explode.explosionPrefab = detonator;
        explode.baseSplashDamage = 30;
        explode.splashDamageInfluence = 8;

        var pickup = Make("WeaponPickup", -15, -15, null, Tags.Pickupable);
        Solid(pickup, 1, 1, 1, true).AddComponent<WeaponPickup>();

        var turret = Make("Turret", -5, -15);
        turret.AddComponent<TurretController>().tempTarget = PlayerShip;
        Sphere(turret, 8, true);
        turret.AddComponent<ProximitySensor>().CollisionMask = 1;

        Drone = Make("Drone", 20, -10).AddComponent<SimpleAiSteering>();
        Drone.target = PlayerShip.transform;
        Drone.currentState = SimpleAiSteering.AiState.Seek;

        BuildAiShips(mother);

        foreach (var root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// The player's ship with the children its scripts find; its hull is followed as a HUD health
    /// bar would, through OnHealthUpdate.
    /// </summary>
    private void BuildPlayer()
    {
        PlayerShip = Make("PlayerShip", 0, 0);
        Solid(PlayerShip, 1, 4, 1);
        PlayerShip.AddComponent<ShipMotor>();
        Breakable(PlayerShip);
        var ship = PlayerShip.AddComponent<ShipController>();
        ship.OnHealthUpdate.AddListener(hull => Hull = hull);
        PlayerShip.AddComponent<Entity.Player.Player>();
        Make("Afterburner", 0, -1, PlayerShip);
        Make("Cargo", 0, 0, PlayerShip).AddComponent<CargoHold>().Capacity = 10;
        var laser = Make("MiningLaser", 0, 0, PlayerShip);
        laser.AddComponent<MiningLaserController>();
        Laser = laser.AddComponent<LineRenderer>();
        laser.AddComponent<AudioSource>();
        Sphere(laser, 3, true);
        Set(ship, "weaponSpawn", Make("WeaponSpawn", 0, 2, PlayerShip).transform);
    }

    /// <summary>
    /// The mothership with its transfer area, its cargo hold trigger, the body it follows once full
    /// and the point that body heads for.
    /// </summary>
    private GameObject BuildMothership(MotherStatusPanel panel)
    {
        var mother = Make("Mothership", -25, 5);
        Mothership = mother.transform;
        Body(mother, 100, 1);
        Ring(mother, 5);
        Breakable(mother);
        var controller = mother.AddComponent<MothershipController>();
        controller.hud = panel;
        Set(controller, "transferOnColor", Color.green);
        Set(controller, "transferOffColor", Color.red);
        controller.tmpTargetMove = Make("MotherDestination", -200, 5).transform;
        var tow = Make("MotherTow", -25, 5);
        Body(tow, 1, 1);
        controller.followTarget = tow.transform;
        Make("TransferArea", 0, 0, mother).AddComponent<MeshRenderer>();
        var hold = Make("CargoHold", 0, 0, mother, Tags.CargoHold);
        Sphere(hold, 12, true);
        hold.AddComponent<CargoHold>();
        return mother;
    }

    /// <summary>
    /// One AI ship per behaviour, placed away from the player's route.
    /// </summary>
    private void BuildAiShips(GameObject mother)
    {
        AiShip<Wander>("Wanderer", 40, 70, State.Wander, 4).gameObject.AddComponent<AvoidObstacle>().CollisionMask = 1;
        var pursue = AiShip<Pursue>("Pursuer", 70, -70, State.Pursuit, 1.5f);
        pursue.Target = PlayerShip.transform;
        pursue.TargetRigidbody = PlayerShip.GetComponent<Rigidbody>();
        pursue.MaxPrediction = 1;
        var route = Make("PatrolRoute", 60, 0);
        Make("Node0", -10, -10, route);
        Make("Node1", 10, -10, route);
        Make("Node2", 10, 10, route);
        Make("Node3", -10, 10, route);
        var follow = AiShip<PathFollow>("Patroller", 50, -10, State.PathFollow, 6);
        // PathFollow requires a Path of its own, which the editor adds; it follows the route's.
        follow.gameObject.AddComponent<Path>();
        follow.path = route.AddComponent<Path>();
        follow.loop = true;
        var arrive = AiShip<Arrive>("Arriver", -70, 40, State.Arrive, 5);
        arrive.Target = mother.transform;
        arrive.targetRadius = 18;
        arrive.slowRadius = 30;
        AiShip<Seek>("Seeker", 40, -40, State.Seek, 4).Target = Make("Beacon", 80, -40).transform;
        AiShip<Idle>("Sentry", -50, -30, State.Idle, 4);
    }

    /// <summary>
    /// An AI ship: body, hull, motor and state controller, with the behaviour T that its state picks.
    /// </summary>
    private T AiShip<T>(string name, float x, float z, State state, float maxSpeed) where T : AIBehaviour
    {
        var go = Make(name, x, z);
        Solid(go, 1, 1, 1);
        go.AddComponent<ShipMotor>();
        var controller = go.AddComponent<AIStateController>();
        controller.currentState = state;
        Set(controller, "maxSpeed", maxSpeed);
        Ships.Add(controller);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// An asteroid whose mass is its resources, with its mining proximity trigger around it.
    /// </summary>
    private void Asteroid(GameObject field, string name, float x, float z, float radius, float resources)
    {
        var rock = Make(name, x, z, field);
        Body(rock, resources, 0);
        Ring(rock, radius);
        var mineable = rock.AddComponent<Mineable>();
        mineable.prefabMineResource = ore;
        mineable.prefabMiningParticlesEffect = sparks;
        mineable.prefabMiningParticlesEffect2 = dust;
        mineable.asteroidShardPrefab = shard;
        rock.AddComponent<AsteroidKineticRotateBySize>().tumble = 0.5f;
        rock.AddComponent<RandomRotator>().tumble = 0.02f;
        rock.AddComponent<MoveToYZero>();
        Sphere(Make("Proximity", 0, 0, rock, Tags.AsteroidMineableProximity), radius + 5, true);
    }

    /// <summary>
    /// A root object at (x, 0, z), inactive until the scene is activated, or a child at that local
    /// position.
    /// </summary>
    private GameObject Make(string name, float x, float z, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, 0f, z);
        return go;
    }

    /// <summary>
    /// The intact "MainMesh" child and the inactive pre-fractured child that DestroyFractureEffect swaps.
    /// </summary>
    private void Breakable(GameObject go)
    {
        go.AddComponent<DestroyFractureEffect>().mainMesh = Make("MainMesh", 0, 0, go);
        var fractured = Make("Fractured", 0, 0, go);
        fractured.SetActive(false);
        fractured.AddComponent<FracturedObject>();
    }

    private Text Label(GameObject panel, string name)
    {
        return Make(name, 0, 0, panel).AddComponent<Text>();
    }

    /// <summary>
    /// A body with a sphere collider, returning the object.
    /// </summary>
    private static GameObject Solid(GameObject go, float mass, float drag, float radius, bool trigger = false)
    {
        Body(go, mass, drag);
        Sphere(go, radius, trigger);
        return go;
    }

    private static void Body(GameObject go, float mass, float drag)
    {
        var body = go.AddComponent<Rigidbody>();
        body.mass = mass;
        body.drag = drag;
    }

    private static void Sphere(GameObject go, float radius, bool trigger = false)
    {
        var collider = go.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = trigger;
    }

    /// <summary>
    /// A mesh of twelve vertices on a ring at y = 0, with a MeshCollider taking it.
    /// </summary>
    private static void Ring(GameObject go, float radius)
    {
        var vertices = new Vector3[12];
        for (var i = 0; i < vertices.Length; i++)
        {
            var angle = i * Mathf.PI / 6f;
            vertices[i] = new Vector3(radius * Mathf.Cos(angle), 0f, radius * Mathf.Sin(angle));
        }
        go.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices };
        go.AddComponent<MeshCollider>();
    }

    /// <summary>
    /// Sets a serialized field, private ones included, as the editor's inspector would.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}

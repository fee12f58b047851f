/*
 * Integration tests that build each scene through the Scene helpers, drive input and frame steps,
 * and check the ship, weapons, mining, cargo, mothership, HUD and damage outcomes. Each test
 * starts with New(), which resets the engine and seeds the random generator, so objects from
 * earlier tests don't carry over and seeded tests such as the mining ones get the same random
 * draws on every run.
 */
using System;
using System.IO;
using Entity;
using Entity.Player;
using Events.Direct.Args;
using Items;
using Runtime.Shooting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class ShipTests
{
    [Fact]
    public void Input_ThrustsTurnsAndAimsShip_OnPlane()
    {
        New();
        // The ship starts at y 0.5, so the y assertion below shows that movement keeps it on the y
        // = 0 plane.
        var ship = Ship(new Vector3(0, 0.5f, 0)).transform;
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        Run(10);
        var body = ship.GetComponent<Rigidbody>();
        // With both axes at 1, the expected velocity is 8 in magnitude and split equally between x
        // and z, which is a diagonal heading.
        Assert.Equal(8, body.velocity.magnitude, 3);
        Assert.Equal(body.velocity.x, body.velocity.z, 3);
        Assert.Equal(0, ship.position.y);
        Assert.True(ship.forward.x > 0.5f);
        // Aiming left must swing the nose to −x while the velocity stays in the +x/+z quadrant, so
        // turning and thrust direction are checked separately.
        Input.SetAxis("Aimer X", -1);
        Run(50);
        Assert.True(ship.forward.x < -0.99f);
        Assert.True(body.velocity.x > 0 && body.velocity.z > 0);
    }

    [Fact]
    public void Fire1_FiresOneShotPerReloadTime_HitsReceiverButNotOwner()
    {
        New();
        var ship = Ship();
        // The target is 20 units ahead along +z, where the unrotated ship's spawn points.
        var probe = Make("Target", null, V(0, 20)).Sphere(1).AddComponent<Probe>().On();
        Input.SetButton("Fire1", true);
        Run(60);
        // After 60 steps two shots have landed and a third is still in flight. Releasing the
        // button lets that last shot land, giving three hits.
        Assert.Equal(2, probe.Hits.Count);
        Assert.Equal(1, Count<Projectile>());
        Input.SetButton("Fire1", false);
        Run(30);
        Assert.Equal(3, probe.Hits.Count);
        Assert.All(probe.Hits, h => Assert.Equal(10, h.Damage));
        Assert.Equal(0, Count<Projectile>());
        // The spawn lies inside the ship's own sphere, so a hull still at 100 shows that shots
        // pass through their owner.
        Assert.Equal(100, ship.Hull());
    }

    [Fact]
    public void Weapon_AimsAtTargetOrAlongSpawn_UnspentShotExpires()
    {
        New();
        World();
        var go = Make("Gun");
        go.SetActive(true);
        var gun = WeaponFactory.GetWeapon(WeaponFactory.GetWeaponDescriptor(WeaponId.CannonMarkez1), go);
        gun.SetProjectileSpawn(go.transform);
        gun.ShootOnce(Make("Aim", null, V(3, 4)).transform);
        Run(30);
        gun.ShootOnce(null);
        var shots = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
        // The aim point (3, 4) is 5 units away, so the direction is (0.6, 0.8). A velocity of (24,
        // 32) therefore means a speed of 40. With no target, the second shot flies along the
        // spawn's forward axis at the same speed: (0, 40).
        Near(V(24, 32), shots[0].velocity);
        Near(V(0, 40), shots[1].velocity);
        // The first shot has lived 155 steps here and is gone, while the second (125 steps) is
        // still alive. After 30 more steps both have expired without hitting anything.
        Run(125);
        Assert.Equal(1, Count<Projectile>());
        Run(30);
        Assert.Equal(0, Count<Projectile>());
    }

    [Fact]
    public void Jump_InAsteroidRange_MinesOreAndShards_ReleaseOrLeavingStopsLaser()
    {
        New(3);
        var ship = Ship();
        var asteroid = Asteroid(V(0, 6), 50);
        var line = ship.GetComponentInChildren<LineRenderer>();
        var sound = ship.GetComponentInChildren<AudioSource>();
        Input.SetButton("Jump", true);
        Run(150);
        // Everything taken from the asteroid's 50 units must be either loose ore or cargo in the
        // ship's hold.
        var mined = 50 - asteroid.Get<float>("mineableResources");
        Assert.True(mined > 0);
        Assert.Equal(mined, Count<MineResource>() + ship.GetComponentInChildren<CargoHold>().CapacityUsed);
        Assert.NotNull(GameObject.Find("Shard (Clone)"));
        Assert.True(line.enabled && sound.isPlaying && asteroid.IsMining);
        // The asteroid's ring has radius 2 around z = 6, so the laser's end point sits on its near
        // edge at z = 4.
        Near(V(0, 4), line.GetPosition(1));
        Input.SetButton("Jump", false);
        Run(1);
        Assert.False(line.enabled || sound.isPlaying || asteroid.IsMining);
        Asteroid(V(0, -6), 50);
        Run(1);
        // The step at z = −5 puts the ship inside the second asteroid's proximity trigger. Moving
        // it to z = −20 then takes it out of range, so pressing Jump there must not light the
        // laser.
        ship.transform.position = V(0, -5);
        Run(1);
        ship.transform.position = V(0, -20);
        Input.SetButton("Jump", true);
        Run(2);
        Assert.False(line.enabled);
    }

    [Fact]
    public void Mineable_FirstCallOnlyStarts_ExhaustedAsteroidYieldsNothing()
    {
        New(12);
        World();
        var asteroid = Asteroid(V(0, 0), 2);
        var debris = ObjectUtils.GetParentForAsteroids();
        for (int i = 0; i < 4; i++)
        {
            asteroid.Mine(1, V(0, 2), V(0, 9));
            Run(50);
            // The expected child counts per call are 0, 2, 4, 4. The first call only starts
            // mining. Each later call adds two debris pieces until the mass-2 asteroid has nothing
            // left.
            Assert.Equal(Math.Min(i, 2) * 2, debris.childCount);
        }
        Assert.Equal(0, asteroid.Get<float>("mineableResources"));
    }

    [Fact]
    public void Pickup_StoresOreAndWeapon_RefusesWhenFull()
    {
        New();
        var ship = Ship();
        var text = GameObject.Find("PlayerStatusPanel").GetComponent<PlayerStatusPanel>().txtCargoCapacity;
        var hold = ship.GetComponentInChildren<CargoHold>();
        Func<MineResource> ore = () => MineResource.Create(new MineResourceDescriptor(1), null);
        // At x 1.2, the ore's 0.5 sphere overlaps the ship's radius-1 hull, so it is picked up in
        // a single step.
        ore().transform.position = V(1.2f, 0);
        Run(1);
        Assert.Equal("1", text.text);
        Assert.Equal(0, Count<MineResource>());
        Make("Gun", null, V(0, 1.2f)).Sphere(0.5f, true, Tags.Pickupable).AddComponent<WeaponPickup>().On();
        Run(1);
        Assert.Equal(0, Count<WeaponPickup>());
        Assert.Equal("2", text.text);
        Assert.True(hold.IsFull());
        // The hold is now at capacity 2, so this ore must stay in the scene. The Unity bool check
        // on `left` confirms the object was not destroyed.
        var left = ore();
        left.transform.position = V(-1.2f, 0);
        Run(2);
        Assert.True(left);
        Assert.Equal(2, hold.CapacityUsed);
    }

    [Fact]
    public void CargoHold_StoresOnlyWhatFits_PeeksAndRetrievesLast()
    {
        New();
        var hold = Make("Hold").AddComponent<CargoHold>().On();
        hold.Capacity = 3;
        var added = 0;
        var used = "";
        hold.OnCargoAdded.AddListener(c => added++);
        // Capacity events fire as used/capacity pairs. The refused Store adds no entry, which is
        // why only three entries appear.
        hold.OnCargoCapacityChanged.AddListener((u, c) => used += u + "/" + c + " ");
        CargoStorable small = new MineResourceDescriptor(1), big = new MineResourceDescriptor(2);
        Assert.True(hold.IsEmpty() && hold.PeekLast() == null);
        Assert.True(hold.Store(small) && hold.Store(big));
        // Storing small (1) and big (2) fills all 3 units, so another small one is refused.
        Assert.False(hold.Store(small));
        Assert.True(hold.IsFull());
        Assert.Same(big, hold.PeekLast());
        Assert.Same(big, hold.Retrieve(big));
        Assert.Same(small, hold.PeekLast());
        Assert.Equal(2, added);
        Assert.Equal("1/3 3/3 1/3 ", used);
    }

    [Fact]
    public void Jump_InMothershipHold_TransfersLastItemAfterTime_FullMotherSetsOff()
    {
        New();
        var ship = Ship();
        // With needed = 2, the ship's two stored items are exactly enough to fill the mothership.
        var mother = Mother(V(0, 5), 2).With("transferOnColor", Color.green);
        var hold = ship.GetComponentInChildren<CargoHold>();
        hold.Store(new MineResourceDescriptor(1));
        hold.Store(new MineResourceDescriptor(1));
        var hud = GameObject.Find("PlayerStatusPanel").GetComponent<PlayerStatusPanel>();
        var fuel = mother.hud.txtFuel;
        var bar = hud.progressBar.GetComponent<Image>();
        var laser = ship.GetComponentInChildren<LineRenderer>();
        // This asteroid is within mining range. Because the laser must stay off below, Jump inside
        // the mothership's dock transfers cargo instead of mining.
        Asteroid(V(0, -6), 50);
        Run(1);
        Assert.Equal(Color.green, mother.transform.Find("TransferArea").GetComponent<Renderer>().material.color);
        Input.SetButton("Jump", true);
        Run(25);
        // About halfway through the first item's transfer, the bar is at half fill and nothing has
        // moved yet.
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Assert.Equal("0/2", fuel.text);
        Assert.False(laser.enabled);
        Run(30);
        Assert.Equal("1", hud.txtCargoCapacity.text);
        Assert.Equal("1/2", fuel.text);
        Assert.True(bar.fillAmount < 0.1f);
        Run(60);
        Assert.True(hold.IsEmpty() && mother.CargoHold.IsFull());
        Assert.Equal("2/2", fuel.text);
        Run(50);
        // Once full, the mothership sets off toward the goal at x 100 and trails its tug by at
        // most 0.5.
        Assert.True(mother.transform.position.x > 1);
        Assert.InRange(mother.followTarget.position.x - mother.transform.position.x, 0, 0.5f);
    }

    [Fact]
    public void Hud_ShowsCargoAndFuel_BarFillsOverSecondsUpToFull()
    {
        New();
        Ship();
        // The mothership is placed 50 away so that the ship stays outside its radius-10 dock.
        var mother = Mother(V(0, 50));
        var hud = GameObject.Find("PlayerStatusPanel").GetComponent<PlayerStatusPanel>();
        var bar = Make("Bar").AddComponent<Image>();
        var progress = bar.gameObject.AddComponent<CircularProgressBar>().On();
        Run(1);
        Assert.Equal("2", hud.txtCargoCapacityTotal.text);
        Assert.Equal("0", hud.txtCargoCapacity.text);
        Assert.Equal("0/20", mother.hud.txtFuel.text);
        progress.StartProgress(2);
        Run(50);
        // The assertions expect half fill after 50 steps of StartProgress(2). The bar then stays
        // capped at 1, and StopProgress clears it at once, without a frame step.
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Run(100);
        Assert.Equal(1, bar.fillAmount);
        progress.StopProgress();
        Assert.Equal(0, bar.fillAmount);
    }

    [Fact]
    public void Collision_LowersHullByImpactSpeed_OfShipAndMothership()
    {
        New();
        var ship = Ship();
        var mother = Mother(V(0, 30));
        Rock(V(0, -3), V(0, 10));
        Rock(V(10, 30), V(-30, 0));
        Run(20);
        // These are the expected hulls after rocks strike the ship at speed 10 and the mothership
        // at speed 30.
        Assert.Equal(90, ship.Hull(), 3);
        Assert.Equal(70, mother.Hull(), 3);
    }

    [Fact]
    public void MineSplash_DamagesEachReceiverInRadiusOnly()
    {
        New();
        var ship = Ship(V(0, 3));
        var mother = Mother(V(4, 0));
        var probe = Make("Far", null, V(0, -8)).Sphere(1).AddComponent<Probe>().On();
        Mine(V(0, 0), 30, 4);
        // The rock hits the mine, which splashes 30 damage in radius 4. The ship is 3 away and the
        // mothership 4 away, so both are hit. The probe, 8 away, receives nothing.
        Rock(V(-3, 0), V(10, 0));
        Run(15);
        Assert.Equal(70, ship.Hull());
        Assert.Equal(70, mother.Hull());
        Assert.Equal(0, probe.Splash);
    }

    [Fact]
    public void Mine_ExplodesOnceOnMaskedContact_AndIsDestroyed()
    {
        New();
        World();
        var mine = Mine(V(0, 0), 10, 2);
        // This rock is on layer 9, outside mask 1 (layer 0), so its contact must not set the mine
        // off.
        Rock(V(0, 3), V(0, -10), 9);
        Run(15);
        Assert.True(mine);
        Assert.Equal(0, Count<DetonatorFireball>());
        Rock(V(3, 0), V(-10, 0));
        Rock(V(-3, 0), V(10, 0));
        Run(15);
        Assert.False(mine);
        // Two layer-0 rocks strike the mine, yet only one fireball exists, so the mine detonates
        // once and then destroys itself.
        Assert.Equal(1, Count<DetonatorFireball>());
    }

    [Fact]
    public void HullZero_FracturesAndExplodesOnce_RemovedAfterTwoSeconds_GameOverOnce()
    {
        New();
        var ship = Ship();
        Asteroid(V(0, 6), 50);
        var line = ship.GetComponentInChildren<LineRenderer>();
        var sound = ship.GetComponentInChildren<AudioSource>();
        Input.SetButton("Jump", true);
        Run(2);
        Assert.True(line.enabled && sound.isPlaying);
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is captured so the test can count how many times "Game over" is printed.
        Console.SetOut(log);
        Rock(V(0, -4), V(0, 150));
        Run(2);
        // The speed-150 rock, the extra splash damage and the direct Killed() call all pile on
        // after death, checking that the explosion and game-over message each happen only once.
        ship.CauseSplashDamage(new SplashDamage(50));
        Singleton<GameManager>.Instance.Killed();
        Console.SetOut(stdout);
        Assert.Equal(0, ship.Hull());
        Assert.False(ship.GetComponent<DestroyFractureEffect>().mainMesh.activeSelf);
        Assert.True(ship.transform.Find("Fractured").gameObject.activeSelf);
        Assert.False(ship.transform.Find("Afterburner").gameObject.activeSelf);
        Assert.False(line.enabled || sound.isPlaying);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Explosion (Clone)");
        Assert.Single(log.ToString().Split('\n'), l => l.Trim() == "Game over");
        // The ship object still exists after 97 further steps and is gone after two more.
        Run(97);
        Assert.True(ship);
        Run(2);
        Assert.False(ship);
    }
}

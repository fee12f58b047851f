/*
 * Checks the ship AI steering scripts and a few motion helpers inside the stub engine. Every test
 * first calls New, builds objects through the Scene helpers, calls On on the scripts, advances
 * with Run and then asserts on positions, rotations, steering intentions or AIStateController
 * states. Point supplies target objects that carry a Rigidbody. Some tests set variants side by
 * side in one scene, such as a looping and a non-looping path or a matching and a non-matching
 * layer mask, and compare the outcomes.
 */
using System.Collections.Generic;
using Entity.AI;
using Entity.Common;
using UnityEngine;
using Xunit;
using static Scene;
using State = Entity.AI.AIStateController.AiState;

public class AiTests
{
    /// <summary>
    /// The point is activated explicitly, and its Rigidbody is what the pursuit tests pass as
    /// TargetRigidbody.
    /// </summary>
    private static Transform Point(Vector3 pos, Vector3 velocity = default(Vector3))
    {
        var go = Make("Point", null, pos).Body(1, velocity);
        go.SetActive(true);
        return go.transform;
    }

    /// <summary>
    /// Within 50 runs the seeker must close to under 22 and face along +z: forward.z above 0.99
    /// allows about 8° off, as acos 0.99 ≈ 8.1°.
    /// </summary>
    [Fact]
    public void Seek_ClosesOnTarget()
    {
        New();
        var seek = Ai<Seek>(V(0, 0), State.Seek, Point(V(0, 30))).On();
        Run(50);
        Assert.True(Vector3.Distance(seek.transform.position, seek.Target.position) < 22);
        Assert.True(seek.transform.forward.z > 0.99f);
    }

    /// <summary>
    /// After 150 runs the pursuer must be within 5 of the moving prey. Its Target is a separate
    /// helper object: destroying the pursuer must take the helper with it, which Object's implicit
    /// bool then reports as false, and must leave the prey.
    /// </summary>
    [Fact]
    public void Pursue_ClosesOnMovingTarget_DestroyedPursuerTakesItsHelper()
    {
        New();
        var prey = Point(V(0, 20), V(5, 0));
        var pursue = Ai<Pursue>(V(0, 0), State.Pursuit, prey);
        pursue.TargetRigidbody = prey.GetComponent<Rigidbody>();
        pursue.MaxPrediction = 1;
        pursue.On();
        Run(150);
        Assert.True(Vector3.Distance(pursue.transform.position, prey.position) < 5);
        var helper = pursue.Target.gameObject;
        UnityEngine.Object.Destroy(pursue.gameObject);
        Run(2);
        Assert.False(helper);
        Assert.True(prey);
    }

    /// <summary>
    /// With the target at V(0, 1) inside targetRadius 2, the ship must not move and must intend
    /// zero throttle and movement. The expected 0.4 equals 4 / 10 of slowRadius, and past
    /// slowRadius, at 20, full throttle 1 is expected.
    /// </summary>
    [Fact]
    public void Arrive_SlowsInsideSlowRadius_StopsInsideTargetRadius()
    {
        New();
        var target = Point(V(0, 1));
        var arrive = Ai<Arrive>(V(0, 0), State.Arrive, target);
        arrive.slowRadius = 10;
        arrive.targetRadius = 2;
        arrive.On();
        Run(20);
        Assert.Equal(Vector3.zero, arrive.transform.position);
        var intention = arrive.GetSteeringIntention();
        Assert.Equal(0, intention.Throttle);
        Assert.Equal(Vector3.zero, intention.Movement);
        target.position = V(0, 4);
        Assert.Equal(0.4f, arrive.GetSteeringIntention().Throttle, 4);
        target.position = V(0, 20);
        Assert.Equal(1, arrive.GetSteeringIntention().Throttle);
        Run(50);
        Assert.True(arrive.transform.position.z > 5);
    }

    /// <summary>
    /// Sampled after each of 300 single runs, the target must take at least three distinct
    /// positions.
    /// </summary>
    [Fact]
    public void Wander_RoamsToChangingTargets()
    {
        New();
        var wander = Ai<Wander>(V(0, 0), State.Wander).On();
        var targets = new HashSet<Vector3>();
        for (int i = 0; i < 300; i++)
        {
            Run(1);
            targets.Add(wander.Target.position);
        }
        Assert.True(targets.Count > 2);
        Assert.True(wander.transform.position.magnitude > 5);
    }

    /// <summary>
    /// Each ship gets its own copy of the route, offset by V(50 * s, 0). Ship 0 does not loop and
    /// ship 1 does.
    /// </summary>
    [Fact]
    public void PathFollow_VisitsNodesInOrder_LoopsOrEndsToIdle()
    {
        New();
        var nodes = new[] { V(0, 10), V(10, 10), V(10, 0) };
        var visits = new List<Vector3>[] { new List<Vector3>(), new List<Vector3>() };
        var ships = new PathFollow[2];
        for (int s = 0; s < 2; s++)
        {
            var route = Make("Route");
            foreach (var node in nodes)
            {
                Make("Node", route, node + V(50 * s, 0));
            }
            ships[s] = Ai<PathFollow>(V(50 * s, 0), State.PathFollow);
            ships[s].path = route.AddComponent<Path>().On();
            ships[s].loop = s == 1;
            ships[s].On();
        }
        for (int i = 0; i < 400; i++)
        {
            Run(1);
            for (int s = 0; s < 2; s++)
            {
                var at = ships[s].Target.position - V(50 * s, 0);
                // Only a change of target is recorded, with the offset removed, so a node targeted
                // over many runs appears once and both lists compare against nodes.
                if (visits[s].Count == 0 || visits[s][visits[s].Count - 1] != at)
                {
                    visits[s].Add(at);
                }
            }
        }
        // The non-looping ship must target each node once, in order, then fall to Idle. The
        // looping one must wrap to the first node as its fourth target and stay in PathFollow.
        Assert.Equal(nodes, visits[0]);
        Assert.Equal(State.Idle, ships[0].GetComponent<AIStateController>().currentState);
        Assert.Equal(nodes[0], visits[1][3]);
        Assert.Equal(State.PathFollow, ships[1].GetComponent<AIStateController>().currentState);
    }

    [Fact]
    public void Idle_HoldsStill()
    {
        New();
        var idle = Ai<Idle>(V(3, 3), State.Idle).On();
        Run(50);
        Assert.Equal(V(3, 3), idle.transform.position);
        Assert.Equal(Quaternion.identity, idle.transform.rotation);
    }

    /// <summary>
    /// Both walls are on layer 8. Ship 0's mask 1 &lt;&lt; 8 sees its wall, so it must swerve below
    /// x -0.5. Ship 1's mask 1 &lt;&lt; 9 does not, so it must hold x at exactly 20.
    /// </summary>
    [Fact]
    public void AvoidObstacle_SteersOffMaskedObstacle_ElseLeavesShipToItsState()
    {
        New();
        var ships = new Transform[2];
        for (int s = 0; s < 2; s++)
        {
            var seek = Ai<Seek>(V(20 * s, 0), State.Seek, Point(V(20 * s, 40)));
            seek.gameObject.AddComponent<AvoidObstacle>().CollisionMask = 1 << (8 + s);
            ships[s] = seek.On().transform;
            var wall = Make("Wall", null, V(20 * s + 1, 10)).Sphere(2);
            wall.layer = 8;
            wall.SetActive(true);
        }
        Run(60);
        Assert.True(ships[0].position.x < -0.5f);
        Assert.Equal(20, ships[1].position.x);
    }

    /// <summary>
    /// The seek and arrive ships get no target object and must end in Idle. The pursuer must drop
    /// from Pursuit to Idle within 2 runs of its prey being destroyed.
    /// </summary>
    [Fact]
    public void LostTarget_EndsStateToIdle()
    {
        New();
        var prey = Point(V(0, 20));
        var pursue = Ai<Pursue>(V(0, 0), State.Pursuit, prey);
        pursue.TargetRigidbody = prey.GetComponent<Rigidbody>();
        var states = new[]
        {
            Ai<Seek>(V(0, 0), State.Seek).On().GetComponent<AIStateController>(),
            Ai<Arrive>(V(0, 0), State.Arrive).On().GetComponent<AIStateController>(),
            pursue.On().GetComponent<AIStateController>(),
        };
        Run(2);
        Assert.Equal(State.Pursuit, states[2].currentState);
        UnityEngine.Object.Destroy(prey.gameObject);
        Run(2);
        Assert.All(states, s => Assert.Equal(State.Idle, s.currentState));
    }

    /// <summary>
    /// The mask holds only layer 8, the third argument given to near and doomed, so other never
    /// counts. A destroyed body and a body moved out of range must both leave Targets, and bringing
    /// near back must list it alone.
    /// </summary>
    [Fact]
    public void ProximitySensor_TracksBodiesOnItsMask_DropsDestroyedOnes()
    {
        New();
        var sensor = Make("Sensor").Sphere(5, true).AddComponent<ProximitySensor>();
        sensor.CollisionMask = 1 << 8;
        sensor.On();
        var near = Rock(V(0, 3), Vector3.zero, 8);
        var doomed = Rock(V(3, 0), Vector3.zero, 8);
        var other = Rock(V(0, -3), Vector3.zero);
        Run(1);
        Assert.Equal(2, sensor.Targets.Count);
        Assert.DoesNotContain(other.GetComponent<Rigidbody>(), sensor.Targets);
        UnityEngine.Object.Destroy(doomed);
        near.transform.position = V(0, 20);
        Run(1);
        Assert.Empty(sensor.Targets);
        near.transform.position = V(0, 3);
        Run(1);
        Assert.Single(sensor.Targets, near.GetComponent<Rigidbody>());
    }

    /// <summary>
    /// 40° in 50 runs is 0.8° per run, so the 90° turn toward the target needs about 113 runs, well
    /// within the 150 in all.
    /// </summary>
    [Fact]
    public void Turret_TurnsTowardTargetAtTurnRate()
    {
        New();
        var turret = Make("Turret").AddComponent<TurretController>();
        turret.tempTarget = Point(V(10, 0)).gameObject;
        turret.On();
        Run(50);
        Assert.Equal(40, Quaternion.Angle(Quaternion.identity, turret.transform.rotation), 1);
        Run(100);
        Near(Vector3.right, turret.transform.forward);
    }

    /// <summary>
    /// The ranges expect seek to stop 4.8 to 5 short of the still point, flee to hold near 60, a
    /// fleeing drone starting at 70 never to move, arrive to settle 0.1 to 1 short, pursue to pass
    /// more than 5 beyond the moving point, and evade to stay over 20 away.
    /// </summary>
    [Fact]
    public void SimpleAiSteering_StatesMoveRelativeToTarget()
    {
        New();
        var still = Point(V(0, 0));
        var moving = Point(V(100, 0), V(1, 0));
        var drones = new Dictionary<string, Transform>();
        foreach (var (name, state, at, target) in new[]
        {
            ("idle", SimpleAiSteering.AiState.Idle, V(0, 20), still),
            ("seek", SimpleAiSteering.AiState.Seek, V(0, 20), still),
            ("flee", SimpleAiSteering.AiState.Flee, V(0, 50), still),
            ("far", SimpleAiSteering.AiState.Flee, V(0, 70), still),
            ("arrive", SimpleAiSteering.AiState.Arrive, V(0, 20), still),
            ("pursue", SimpleAiSteering.AiState.Pursuit, V(100, -20), moving),
            ("evade", SimpleAiSteering.AiState.Evade, V(100, 10), moving),
        })
        {
            var drone = Make(name, null, at).AddComponent<SimpleAiSteering>();
            drone.currentState = state;
            drone.target = target;
            drones[name] = drone.On().transform;
        }
        Run(150);
        Assert.Equal(V(0, 20), drones["idle"].position);
        Assert.InRange(drones["seek"].position.z, 4.8f, 5);
        Assert.InRange(drones["flee"].position.z, 60, 60.2f);
        Assert.Equal(V(0, 70), drones["far"].position);
        Assert.InRange(drones["arrive"].position.z, 0.1f, 1);
        Assert.True(drones["pursue"].position.x > moving.position.x + 5);
        Assert.True(Vector3.Distance(drones["evade"].position, moving.position) > 20);
    }

    /// <summary>
    /// Doubling Body's argument from 50 to 100 must halve the angle turned in 50 runs, from about
    /// 4° to about 2°.
    /// </summary>
    [Fact]
    public void AsteroidKineticRotateBySize_TurnsSlowerWhenHeavier()
    {
        New();
        var light = Make("Light").Body(50).AddComponent<AsteroidKineticRotateBySize>().On();
        var heavy = Make("Heavy").Body(100).AddComponent<AsteroidKineticRotateBySize>().On();
        Run(50);
        Assert.Equal(4, Quaternion.Angle(Quaternion.identity, light.transform.rotation), 1);
        Assert.Equal(2, Quaternion.Angle(Quaternion.identity, heavy.transform.rotation), 1);
    }

    /// <summary>
    /// The spin must lie between 0.1 and tumble 3. Rigidbody.Step turns by magnitude × Rad2Deg × dt
    /// per step, so the expected angle is that spin held constant for 0.22 s over the eleven runs.
    /// </summary>
    [Fact]
    public void RandomRotator_SpinsUpToTumble()
    {
        New();
        var rotator = Make("Rock").Body().AddComponent<RandomRotator>();
        rotator.tumble = 3;
        rotator.On();
        Run(1);
        var spin = rotator.GetComponent<Rigidbody>().angularVelocity.magnitude;
        Assert.InRange(spin, 0.1f, 3);
        Run(10);
        Assert.Equal(spin * 0.22f * Mathf.Rad2Deg, Quaternion.Angle(Quaternion.identity, rotator.transform.rotation), 1);
    }

    /// <summary>
    /// Raised from its start height 5 to 10, the mover is expected to close 2% of the gap per run:
    /// 5 + 5 × 0.98 = 9.9 after one run, and 5 + 5 × 0.98^100 after a hundred.
    /// </summary>
    [Fact]
    public void MoveToYZero_EasesBackToStartingHeight()
    {
        New();
        var mover = Make("Mover", null, new Vector3(0, 5, 0)).AddComponent<MoveToYZero>().On();
        mover.transform.position = new Vector3(0, 10, 0);
        Run(1);
        Assert.Equal(9.9f, mover.transform.position.y, 4);
        Run(99);
        Assert.Equal(5 + 5 * (float)System.Math.Pow(0.98, 100), mover.transform.position.y, 3);
    }
}

/*
 * Covers NavMeshRoute walking, an ElevatorArrival sequence that opens doors before sending a
 * character along a route, a route refused off the navmesh, and NpcLookAt head and body turning.
 * The helpers build an agent with an animated body, route points from plain numbers, and silent
 * doors. The timings in the elevator test are checked against the openDelay, door speeds, point
 * speeds and waits set here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class NavigationTests : SceneTest
{
    /// <summary>
    /// The agent's 2 m/s is the speed used on a leg whose point speed is 0. isOnNavMesh is set
    /// directly to choose whether the route may start.
    /// </summary>
    private static NavMeshRoute Walker(bool onMesh)
    {
        GameObject go = GameScene.Inactive("Walker");
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.speed = 2f;
        agent.isOnNavMesh = onMesh;
        GameScene.Child("Body", go.transform).AddComponent<Animator>();
        NavMeshRoute walker = go.AddComponent<NavMeshRoute>();
        go.SetActive(true);
        return walker;
    }

    /// <summary>
    /// A facing of 0 turns off facePointDirection. Any other yaw both rotates the point and asks
    /// the walker to face that way when it arrives.
    /// </summary>
    private static NavMeshRoute.RoutePoint Point(float x, float z, float speed, float wait, float facing)
    {
        Transform t = new GameObject("Point").transform;
        t.position = new Vector3(x, 0f, z);
        t.rotation = Quaternion.Euler(0f, facing, 0f);
        return new NavMeshRoute.RoutePoint { point = t, moveSpeed = speed, waitTime = wait, facePointDirection = facing != 0f };
    }

    /// <summary>
    /// The door's speed sets its opening time: the elevator timing counts 1/0.5 = 2 s for the slow
    /// door.
    /// </summary>
    private static OpenableObject Door(float speed)
    {
        GameObject go = GameScene.Box("Door", Vector3.zero, Vector3.one);
        OpenableObject door = go.AddComponent<OpenableObject>();
        door.useSFX = false;
        door.speed = speed;
        go.SetActive(true);
        return door;
    }

    [Fact]
    public void ElevatorOpensThenCharacterWalksRoute()
    {
        OpenableObject[] doors = { Door(2f), Door(0.5f) };
        NavMeshRoute walker = Walker(true);
        Animator animator = walker.GetComponentInChildren<Animator>();
        List<int> reached = new List<int>();
        List<float> times = new List<float>();
        bool done = false;
        walker.OnPointReached += (i, p) => { reached.Add(i); times.Add(Time.time); };
        walker.OnRouteCompleted += () => done = true;

        GameObject go = GameScene.Inactive("Elevator");
        ElevatorArrival elevator = go.AddComponent<ElevatorArrival>();
        GameScene.Set(elevator, "doors", doors);
        GameScene.Set(elevator, "character", walker);
        GameScene.Set(elevator, "openDelay", 1f);
        // The middle point is empty. The reached indexes 0 and 2 show that it is skipped while the
        // later point keeps its list index.
        GameScene.Set(elevator, "route", new List<NavMeshRoute.RoutePoint>
        {
            Point(0f, 4f, 4f, 1f, 90f), new NavMeshRoute.RoutePoint(), Point(-4f, 4f, 0f, 0f, 0f)
        });
        go.SetActive(true);

        // At 0.95 s the 1 s openDelay has not passed, so the slow door has not moved.
        Engine.Run(0.95f);
        Assert.Equal(Quaternion.identity, doors[1].transform.rotation);
        // By 3.25 s both doors have reached 90 degrees (the slow one at 1 + 2 = 3 s), and the
        // walker is still at the origin.
        Engine.Run(2.3f);
        Assert.All(doors, d => Assert.Equal(90f, d.transform.eulerAngles.y, 2));
        Assert.Equal(Vector3.zero, walker.transform.position);

        // Start 1 + 1/0.5 + 0.3 s, then 3.7 m at the point's 4 m/s.
        Assert.True(RunUntil(() => reached.Count == 1, 5f));
        Assert.InRange(times[0], 4.2f, 4.35f);
        Assert.True(animator.GetBool("walk"));
        Vector3 stop = walker.transform.position;
        // During the point's 1 s wait the walker holds still, faces +X as the 90-degree point
        // asks, and has walk off.
        Engine.Run(0.9f);
        Assert.Equal(stop, walker.transform.position);
        Assert.True(Vector3.Angle(walker.transform.forward, Vector3.right) < 0.01f);
        Assert.False(animator.GetBool("walk"));

        // Turn (at most 0.5 s) and 1 s wait, then about 3.7 m at the agent's 2 m/s.
        Assert.True(RunUntil(() => done, 6f));
        Assert.Equal(new[] { 0, 2 }, reached);
        // 3.7 m at 2 m/s is 1.85 s. Adding the 1 s wait gives 2.85 s, and a full 0.5 s turn gives
        // 3.35 s, both inside the window.
        Assert.InRange(times[1] - times[0], 2.8f, 3.4f);
        Engine.Run(0.2f);
        Assert.False(animator.GetBool("walk"));
        Assert.False(walker.IsMoving);
    }

    [Fact]
    public void RouteOffTheMeshDoesNotStart()
    {
        NavMeshRoute walker = Walker(false);
        // Off the navmesh, SetRoute logs a plain message instead of an error, and the walker
        // neither moves nor reports moving.
        walker.SetRoute(new List<NavMeshRoute.RoutePoint> { Point(0f, 4f, 0f, 0f, 0f) });
        Engine.Run(1f);
        Assert.False(walker.IsMoving);
        Assert.Equal(Vector3.zero, walker.transform.position);
        Assert.Contains("Walker: агент не стоит на NavMesh, маршрут не запущен.", logs);
        Assert.Empty(errors);
    }

    [Fact]
    public void NpcHeadFollowsTargetWithinLimitsAndBodyTurnsWhenBehind()
    {
        GameObject npc = GameScene.Inactive("Npc");
        Transform head = GameScene.Child("Head", npc.transform).transform;
        head.localPosition = new Vector3(0f, 1.7f, 0f);
        // The rig's Animator reports the head bone, placed 1.7 m up.
        GameScene.Child("Rig", npc.transform).AddComponent<Animator>().head = head;
        NpcLookAt look = npc.AddComponent<NpcLookAt>();
        npc.SetActive(true);
        Transform target = new GameObject("Target").transform;
        look.LookAt(target);

        // Resets the head's local rotation before every frame, so each frame's look rotation
        // starts from the unrotated pose.
        void Frames(float seconds)
        {
            for (float t = 0f; t < seconds; t += 1f / 60f)
            {
                head.localRotation = Quaternion.identity;
                Engine.Frame(1f / 60f);
            }
        }

        // The target is ahead and within limits, so the head aims straight at it within half a
        // second.
        target.position = new Vector3(1f, 1.7f, 2f);
        Frames(0.5f);
        Assert.True(Vector3.Angle(head.forward, target.position - head.position) < 0.1f);

        // Straight above the face: 66 degrees up, held at maxHeadAngle, body still.
        target.position = new Vector3(0f, 4f, 1f);
        Frames(0.5f);
        Assert.Equal(60f, Vector3.Angle(head.forward, Vector3.forward), 1);
        // The body has not turned, because the target is in front.
        Assert.Equal(Quaternion.identity, npc.transform.rotation);

        // Behind the NPC, the body turns until its flat forward is within 5 degrees of the target.
        // The head then aims at it exactly.
        target.position = new Vector3(0.5f, 1.7f, -2f);
        Frames(1.5f);
        Vector3 flat = target.position - npc.transform.position;
        flat.y = 0f;
        Assert.True(Vector3.Angle(npc.transform.forward, flat) < 5f);
        Assert.True(Vector3.Angle(head.forward, target.position - head.position) < 0.1f);

        // After this move the head eases back to the body's rotation instead of snapping. It is 1
        // to 20 degrees off after one frame and aligned after half a second, with the body
        // unchanged.
        target.position = new Vector3(0f, 1.7f, -10f);
        Quaternion body = npc.transform.rotation;
        Frames(1f / 60f);
        Assert.InRange(Quaternion.Angle(head.rotation, body), 1f, 20f);
        Frames(0.5f);
        Assert.Equal(0f, Quaternion.Angle(head.rotation, body), 2);
        Assert.Equal(body, npc.transform.rotation);
    }
}

/*
 * Tests the game end to end through the frame loop. Each test's constructor redirects console
 * output, rebuilds the scene with Program.buildScene and turns the thrower off. A test then sets
 * axes or keys, runs frames, and checks positions, health, colours and the loose bodies. The
 * helpers below run frames, list non-player bodies and compare vectors within 1e-3.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The world is shared: one class, which xunit runs serially.
public class GameTests
{
    readonly StringWriter output = new();
    readonly ThrowingScript thrower;
    static PlayerController p1 => GameManager.instance.players[0];
    static PlayerController p2 => GameManager.instance.players[1];

    public GameTests()
    {
        // Output is captured so the death test can count how often "P1 died" was logged.
        Console.SetOut(output);
        Program.buildScene();
        thrower = Object.FindObjectsOfType<ThrowingScript>()[0];
        thrower.gameObject.SetActive(false); // its random throws would reach the players
    }

    static void frames(int count) => PlayerLoop.RunFrames(count);
    /// <summary>
    /// 305 frames at 1/60 s are about 5.08 s of game time, which the tests run to get past the
    /// opening before acting.
    /// </summary>
    static void start() => frames(305);
    static List<Rigidbody> bodies() => Object.FindObjectsOfType<Rigidbody>().Where(each => each.GetComponent<PlayerController>() == null).ToList();
    static void near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, actual.ToString());
    static Vector3 facing(GameObject go) => go.transform.localRotation * Vector3.forward;
    static void drop(Rigidbody prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    /// <summary>
    /// Holds the aim stick fully left for 60 frames (one second), then centres it; the shot fired
    /// on release must be the only loose body.
    /// </summary>
    static HealProjectile fireAtP2()
    {
        Input.SetAxis("Joy1AimX", -1);
        frames(60);
        Input.SetAxis("Joy1AimX", 0);
        frames(1);
        return bodies().Single().GetComponent<HealProjectile>();
    }

    [Fact]
    public void matchStartsFromInputLinesInThePlayersColoursAfterTheWalkWithTheHealthBarShown()
    {
        Console.SetIn(new StringReader("10"));
        Program.Main();
        Assert.Equal(0.6f, p2.GetComponent<CapsuleCollider>().radius, 5);
        Assert.False(p2.barHealth.gameObject.activeSelf);
        frames(300);
        Assert.Equal(GameState.Started, GameManager.instance.getState());
        Assert.Equal(0.5f, p2.GetComponent<CapsuleCollider>().radius, 5);
        // A fill of 0.6 is 60 health out of the bar's default maximum of 100.
        Assert.Equal(0.6f, p2.barHealth.imgFill.fillAmount, 5);
        Assert.All(p1.objectsToColor, each => Assert.Equal(Color.red, each.GetComponent<Renderer>().material.color));
        Assert.Equal(new Color(0, 0, 1, 0.3f), p2.spellSphere.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void moveStickPushesThePlayerWhichFacesItsMotionStretchesAndShootsAlongItWithX()
    {
        start();
        // Far from every other collider, P1 touches nothing while it moves.
        p1.transform.position = Vector3.right * -1000;
        Input.SetAxis("Vertical", -1);
        frames(30);
        Assert.True(p1.transform.position.z < -1);
        near(-Vector3.forward, facing(p1.gameObject));
        // Speed stretches the model only along local z, so x stays at its rest scale of 1.
        Assert.True(p1.model.transform.localScale.z > 1.02f && p1.model.transform.localScale.x == 1);
        Input.PressKey(KeyCode.X);
        frames(1);
        // The shot flies along the movement direction, -z, at about 16.
        Assert.Contains(bodies(), each => each.velocity.z < -15.99f);
    }

    [Fact]
    public void aimStickPlacesTheIndicatorPullsTheArmAndChargesFromHalfTilt()
    {
        start();
        Input.SetAxis("Joy1AimX", -0.4f);
        frames(2);
        near(new Vector3(-2.2f, 0, 0), p1.aimIndicator.transform.position);
        near(Quaternion.Euler(0, -19.2f, 0) * Vector3.forward, facing(p1.modelArm));
        near(Vector3.right, facing(p1.gameObject));
        Input.SetAxis("Joy1AimX", -1);
        frames(60);
        near(Vector3.one * 1.75f, p1.spellSphere.transform.localScale);
    }

    [Fact]
    public void releasingTheAimStickFiresAShotOppositeItInThePlayersColour()
    {
        start();
        HealProjectile shot = fireAtP2();
        // The stick was at -1, so the shot flies +x toward P2. A heal of 15 is Lerp(5, 25, 0.5),
        // so this one-second charge gave shot power 0.5.
        near(Vector3.right * 16, shot.rb.velocity);
        Assert.Equal(Color.red, shot.GetComponent<Renderer>().material.color);
        Assert.Equal(15, shot.healAmount, 3);
        Assert.Equal(0, p1.aimHeldSeconds);
        frames(10);
        near(Quaternion.Euler(0, 65, 0) * Vector3.forward, facing(p1.modelArm));
    }

    [Theory]
    [InlineData("Joy1AimX", 1, 0)]
    [InlineData("Joy1AimY", 0, 1)]
    public void flickThroughTheCentreFiresOneShotOppositeTheStick(string axis, float x, float z)
    {
        start();
        Input.SetAxis(axis, 1);
        frames(30);
        Input.SetAxis(axis, -1);
        frames(5);
        // The expected velocity is -16 times the starting stick direction, so the shot goes
        // against where the stick was first held; Single shows the swing through the centre fired
        // just one shot.
        near(new Vector3(x, 0, z) * -16, bodies().Single().velocity);
    }

    [Fact]
    public void healShotPassesItsShooterThenHealsAndPushesTheOtherPlayer()
    {
        start();
        // Placed on its shooter, the shot ignores P1, which stays at 60; flying on, it reaches P2,
        // heals it to 75 and is destroyed.
        fireAtP2().transform.position = p1.transform.position;
        frames(1);
        Assert.Equal(60, p1.health);
        frames(30);
        Assert.Equal(75, p2.health, 3);
        Assert.True(p2.rb.velocity.x > 0);
        Assert.Empty(bodies());
    }

    [Fact]
    public void potionHealsAndBombHurtsOnlyPlayers()
    {
        start();
        for (int i = 0; i < 5; i++) { drop(thrower.potion, p1.transform.position); }
        drop(thrower.bomb, p2.transform.position);
        drop(thrower.potion, Vector3.zero);
        drop(thrower.bomb, Vector3.zero);
        frames(1);
        Assert.Equal(100, p1.health);
        // P2's 40 is 60 minus the bomb's default damage of 20.
        Assert.Equal(40, p2.health);
        // The potion and the bomb dropped at the origin touch no player, so those two remain.
        Assert.Equal(2, bodies().Count);
    }

    [Fact]
    public void throwerThrowsOnlyOnceStartedEveryThreeToEightSecondsWithinItsRanges()
    {
        thrower.gameObject.SetActive(true);
        HashSet<Rigidbody> seen = new();
        // Starting the list at 2 s means the first throw must come between 5 and about 10 s, and
        // each later throw 3 to 8 s after the one before.
        List<float> times = new() { 2 };
        for (frames(1); Time.time < 20; frames(1))
        {
            foreach (Rigidbody thrown in bodies().Where(seen.Add))
            {
                Assert.InRange(Time.time - times.Last(), 3, 8.02f);
                Assert.InRange(thrown.velocity.magnitude, 9, 14);
                // Each throw heads mostly along -z, toward the players: its x speed is at most its
                // speed along -z.
                Assert.True(-thrown.velocity.z + 1e-3f >= Math.Abs(thrown.velocity.x));
                times.Add(Time.time);
            }
        }
        Assert.True(times.Count > 2);
    }

    [Fact]
    public void deathEndsTheMatchOnceAndStopsTheThrower()
    {
        thrower.gameObject.SetActive(true);
        start();
        // Three bombs of 20 damage take P1 from 60 to 0.
        for (int i = 0; i < 3; i++) { drop(thrower.bomb, p1.transform.position); }
        frames(1);
        Assert.Equal(GameState.Ended, GameManager.instance.getState());
        HashSet<Rigidbody> flying = bodies().ToHashSet();
        frames(600);
        // Subset means no new body appeared in the ten seconds after the end, so the thrower
        // stopped.
        Assert.Subset(flying, bodies().ToHashSet());
        // Three bombs hit at once, yet the death is logged only once.
        Assert.Single(output.ToString().Split('\n'), line => line.Contains("P1 died"));
    }

    [Fact]
    public void movedObjectEasesBackToItsPoint()
    {
        thrower.gameObject.SetActive(true);
        frames(1);
        thrower.transform.position += Vector3.right;
        frames(1);
        near(new Vector3(0.97f, 0, 8), thrower.transform.position);
    }

    [Fact]
    public void modelPunchesOnAShotSquashesOnAHitAndSettles()
    {
        start();
        fireAtP2();
        // The shot punch starts at 1 + kickSize 0.3 = 1.3 on x and fades over 0.2 s, so it is
        // still above 1.2 just after firing.
        Assert.True(p1.model.transform.localScale.x > 1.2f);
        frames(20);
        Assert.True(p2.model.transform.localScale.y < 0.9f);
        frames(120);
        // After 120 more frames the squash has faded and P2 has no speed left to stretch it, so
        // the scale is back to 1.
        near(Vector3.one, p2.model.transform.localScale);
    }
}

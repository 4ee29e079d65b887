// The start: plays Unity's part. It builds the scene in code, then for each line `FRAMES
// [AXIS=VALUE]... [X]` sets the axes, presses X for the first frame, runs the frames and prints.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One curve from (0, 0) to (1, 1), shared by every player's arm curve and walk; Evaluate(0.25)
    /// gives 0.25.
    /// </summary>
    static readonly AnimationCurve linear = AnimationCurve.Linear(0, 0, 1, 1);

    public static void Main()
    {
        // Invariant culture makes float.Parse read "0.5" with a dot, as the input pattern
        // requires, and makes the printed numbers use dots on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameManager manager = buildScene();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A valid line is a frame count of one to seven digits, too short for int.Parse to
            // overflow, then space-separated AXIS=number or X tokens, as in "30 Horizontal=-1 X";
            // any other line is reported and skipped.
            if (!Regex.IsMatch(line, @"^ *\d{1,7}( +(\w+=-?\d*\.?\d+|X))* *$")) { Console.WriteLine("bad input: " + line); continue; }
            // An axis keeps its value on later lines until a line sets it again, because nothing
            // here clears it.
            foreach (Match axis in Regex.Matches(line, @"(\w+)=(\S+)")) { Input.SetAxis(axis.Groups[1].Value, float.Parse(axis.Groups[2].Value)); }
            // X must stand as its own token; in "X=1" it is followed by "=", so no key press
            // happens.
            if (Regex.IsMatch(line, @" X( |$)")) { Input.PressKey(KeyCode.X); }
            PlayerLoop.RunFrames(int.Parse(Regex.Match(line, @"\d+").Value));
            Console.WriteLine($"{manager.getState()} {Time.time:F2}s" + string.Concat(manager.players.Select(each =>
                $" | {each.gameObject.name} {each.transform.position} health {each.health} bar {each.barHealth.imgFill.fillAmount:F2}")));
            // Non-player bodies are the thrown and shot objects; the inactive prefabs stay out
            // because FindObjectsOfType skips inactive objects.
            foreach (Rigidbody body in UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(each => each.GetComponent<PlayerController>() == null))
            {
                Console.WriteLine("  " + body.gameObject.name + " " + body.transform.position);
            }
        }
    }

    public static GameManager buildScene()
    {
        // Clears the previous world first, so the tests can call this once per test and get a
        // fresh scene.
        PlayerLoop.Reset();
        Rigidbody projectile = prefab<HealProjectile>("heal projectile", 0.25f);
        projectile.gameObject.AddComponent<Renderer>();
        // Points the prefab's rb at its own body, so each copy's rb is remapped to the copy's
        // body.
        projectile.GetComponent<HealProjectile>().rb = projectile;

        // Players are assigned after AddComponent. GameManager's Start loops over them, but it
        // runs only in the first frame, so the array is in place by then.
        GameManager manager = new GameObject("game manager").AddComponent<GameManager>();
        manager.players = new[] { player(1, Color.red, projectile.gameObject), player(2, Color.blue, projectile.gameObject) };

        GameObject thrower = make("thrower", null, new Vector3(0, 0, 8));
        // Turned 180 degrees about y, the thrower faces -z, toward the players at z = -4.
        thrower.transform.rotation = Quaternion.Euler(0, 180, 0);
        thrower.AddComponent<StayOnPoint>();
        ThrowingScript throwing = thrower.AddComponent<ThrowingScript>();
        throwing.bomb = prefab<BombScript>("bomb", 0.3f);
        throwing.potion = prefab<PotionScript>("potion", 0.3f);
        return manager;
    }

    static PlayerController player(int number, Color color, GameObject projectile)
    {
        // P1 gets side -1 and starts at (-6, 0, -4); P2 gets +1 and starts at (6, 0, -4).
        float side = number == 1 ? -1 : 1;
        GameObject go = make("P" + number, null, new Vector3(6 * side, 0, -4));
        go.tag = "Player";
        go.AddComponent<CapsuleCollider>();
        PlayerController player = go.AddComponent<PlayerController>();
        player.rb = go.AddComponent<Rigidbody>();
        (player.rb.mass, player.rb.drag) = (2, 8);
        if (number == 2)
        {
            (player.moveHorizontalInput, player.moveVerticalInput) = ("Horizontal2", "Vertical2");
            (player.aimHorizontalInput, player.aimVerticalInput) = ("Joy2AimX", "Joy2AimY");
        }
        (player.clrPlayer, player.armForwardCurve, player.prefabHealProjectile) = (color, linear, projectile);
        player.model = make("model", go, default, true);
        player.modelArm = make("arm", player.model, Vector3.right * 0.5f, true);
        player.modelHead = make("head", player.model, new Vector3(0, 1, 0), true);
        player.objectsToColor = new[] { player.model, player.modelArm, player.modelHead };
        player.aimIndicator = make("aim indicator", go);
        player.shootPoint = make("shoot point", go, Vector3.forward);
        player.spellSphere = make("spell sphere", go, default, true);
        player.barHealth = make("health bar", go).AddComponent<HealthBar>();
        player.barHealth.imgFill = player.barHealth.gameObject.AddComponent<Image>();
        player.getJuice();

        MoveToPoints moveToPoints = go.AddComponent<MoveToPoints>();
        // The walk target sits at x = 3 * side: (-3, 0, 0) for P1 and (3, 0, 0) for P2.
        moveToPoints.pointB = make("P" + number + " spot", null, Vector3.right * (3 * side)).transform;
        moveToPoints.curve = linear;
        return player;
    }

    static GameObject make(string name, GameObject parent, Vector3 localPosition = default, bool rendered = false)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = localPosition;
        if (rendered) { go.AddComponent<Renderer>(); }
        return go;
    }

    static Rigidbody prefab<T>(string name, float radius) where T : Component, new()
    {
        GameObject go = make(name, null);
        // While inactive, the template stays out of FindObjectsOfType, so it neither updates nor
        // collides; the copies that Instantiate makes are active.
        go.SetActive(false);
        go.AddComponent<Collider>().radius = radius;
        go.AddComponent<T>();
        return go.AddComponent<Rigidbody>();
    }
}

// Stands in for Unity: the members of UnityEngine that the game, the example and the tests call,
// and PlayerLoop, the host's frame. No rendering, no gravity; every collider is a sphere.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal N.Quaternion q;
    public static Quaternion identity => new() { q = N.Quaternion.Identity };
    internal Quaternion inverse => new() { q = N.Quaternion.Inverse(q) };
    public static Quaternion Euler(float x, float y, float z) =>
        new() { q = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new() { q = N.Quaternion.Lerp(a.q, b.q, t) };
    public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };
    public static Vector3 operator *(Quaternion r, Vector3 v) => of(N.Vector3.Transform(new(v.x, v.y, v.z), r.q));
    static Vector3 of(N.Vector3 v) => new(v.X, v.Y, v.Z);
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new(1, 0, 0, 1);
    public static Color blue => new(0, 0, 1, 1);
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// This stub fixes deltaTime at 1/60 s, unlike Unity, where it is the measured length of the
    /// last frame.
    /// </summary>
    public static float deltaTime => 1 / 60f;
}

public enum KeyCode { X }

public static class Input
{
    internal static readonly Dictionary<string, float> axes = new();
    internal static readonly HashSet<KeyCode> keysDown = new();
    /// <summary>
    /// An axis that was never set reads 0 in this stub, unlike Unity, which throws an
    /// ArgumentException for an axis missing from the input settings.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    public static void PressKey(KeyCode key) => keysDown.Add(key);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class SpaceAttribute : Attribute { }

public class AnimationCurve
{
    float timeStart, valueStart, timeEnd, valueEnd;
    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
        new() { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
    public float Evaluate(float time) => Mathf.Lerp(valueStart, valueEnd, (time - timeStart) / (timeEnd - timeStart));
}

/// <summary>
/// This stub's Object keeps reference ==, unlike Unity, where a destroyed object compares equal to
/// null.
/// </summary>
public class Object
{
    public string name;

    internal const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Copies the object and its components, pointing references among them at the copies.
    public static T Instantiate<T>(T original) where T : Object
    {
        // Copies only the object's own components and sets the copy active, unlike Unity, which
        // also clones child objects and keeps an inactive original's copy inactive.
        GameObject source = original as GameObject ?? (original as Component).gameObject;
        List<Object> from = source.components.Append<Object>(source).ToList();
        List<Object> to = from.Select(each => (Object)each.MemberwiseClone()).ToList();
        GameObject clone = (GameObject)to.Last();
        clone.name += "(Clone)";
        clone.activeSelf = true;
        clone.components = to.SkipLast(1).Cast<Component>().ToList();
        foreach (Object each in to)
        {
            for (Type type = each.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(members | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(each);
                    int index = from.IndexOf(value as Object);
                    field.SetValue(each, value is Material material ? new Material { color = material.color } : index < 0 ? value : to[index]);
                }
            }
        }
        PlayerLoop.objects.Add(clone);
        return (T)to[from.IndexOf(original)];
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
    {
        T clone = Instantiate(original);
        (clone.transform.position, clone.transform.rotation) = (position, rotation);
        return clone;
    }

    /// <summary>
    /// Casts to GameObject, so destroying a component throws in this stub, unlike Unity, which
    /// removes only that component.
    /// </summary>
    public static void Destroy(Object obj) => PlayerLoop.destroyed.Add((GameObject)obj);

    public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.objects.Where(each => each.activeInHierarchy).SelectMany(each => each.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string tag;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        PlayerLoop.objects.Add(this);
    }

    public bool activeSelf { get; internal set; } = true;
    internal bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        PlayerLoop.call(component, "Awake");
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public override string ToString() => gameObject.name + " (" + GetType().Name + ")";
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) { PlayerLoop.coroutines.Add(routine); }
    }
}

public class Transform : Component
{
    internal Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Vector3 position
    {
        // Ignores the parent's scale, unlike Unity, whose world position includes it.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : parent.rotation.inverse * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : parent.rotation.inverse * value;
    }

    /// <summary>
    /// Keeps localPosition unchanged, unlike Unity's SetParent, which by default keeps the world
    /// position.
    /// </summary>
    public void SetParent(Transform value) => parent = value;

    public void LookAt(Transform target) => LookAt(target.position);

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        if (d == Vector3.zero) { return; }
        rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) / Mathf.Deg2Rad, MathF.Atan2(d.x, d.z) / Mathf.Deg2Rad, 0);
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1, drag;
    public void AddForce(Vector3 force) => velocity += force / mass * 0.02f;
}

public class Collider : Component { public float radius = 0.5f; }
public class CapsuleCollider : Collider { }
public class Material { public Color color; }
public class Renderer : Component { public Material material = new(); }

public static class PlayerLoop
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly HashSet<GameObject> destroyed = new();
    internal static readonly List<IEnumerator> coroutines = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Reset()
    {
        objects.Clear();
        coroutines.Clear();
        Input.axes.Clear();
        Time.time = 0;
    }

    // The host's frames of 1/60 s: Start, Update, coroutines, moving bodies, new overlaps, Destroy.
    public static void RunFrames(int count)
    {
        for (; count > 0; count--)
        {
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour each in Object.FindObjectsOfType<MonoBehaviour>().Where(started.Add)) { call(each, "Start"); }
            foreach (MonoBehaviour each in Object.FindObjectsOfType<MonoBehaviour>()) { call(each, "Update"); }
            coroutines.RemoveAll(routine => !routine.MoveNext());
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.deltaTime;
                body.velocity *= Mathf.Clamp01(1 - body.drag * Time.deltaTime);
            }
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            // Every collider pair is tested, with no Rigidbody or trigger flag needed, unlike
            // Unity, which needs a trigger collider and a Rigidbody in the pair.
            HashSet<(Collider, Collider)> overlapping = colliders.SelectMany(a => colliders.Where(b => a != b
                && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
            foreach ((Collider a, Collider b) in overlapping.Except(touching))
            {
                foreach (MonoBehaviour each in a.gameObject.components.OfType<MonoBehaviour>().ToList()) { call(each, "OnTriggerEnter", b); }
            }
            touching = overlapping;
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.keysDown.Clear();
        }
    }

    internal static void call(Component target, string method, params object[] args) =>
        target.GetType().GetMethod(method, Object.members)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
}

// Stand-in for the Unity engine (UnityEngine), written from what src/ calls; not the engine. Colliders are spheres.
// StandInHost is the stand-in's own: RunFrame plays one frame of the engine's loop; Clear empties the world for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class StandInHost
{
    internal static readonly List<GameObject> gameObjects = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
    internal static int frameCount;

    /// <summary>
    /// A frame here runs no Update, no LateUpdate and no physics step, so bodies never move by
    /// their velocity; a Unity frame runs all three.
    /// </summary>
    public static void RunFrame(float deltaTime)
    {
        Time.time += deltaTime;
        // Every method marked RuntimeInitializeOnLoadMethod runs on the first frame, whatever load
        // type it names, whereas Unity picks the moment by that type.
        if (++frameCount == 1)
            foreach (var method in AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly.GetReferencedAssemblies().Any(reference => reference.Name == typeof(Object).Assembly.GetName().Name))
                .SelectMany(assembly => assembly.GetTypes()).SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(method => method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))).ToList())
                method.Invoke(null, null);

        foreach (var operation in operations.Where(operation => operation.doneFrame <= frameCount).ToList())
        {
            operations.Remove(operation);
            operation.isDone = true;
            operation.complete();
        }

        foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.awoken && !behaviour.started && behaviour.isActiveAndEnabled))
        {
            behaviour.started = true;
            if (behaviour.Call("Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
        }

        coroutines.ToList().ForEach(coroutine => coroutine.Resume());
        coroutines.RemoveAll(coroutine => coroutine.done);
    }

    public static void Clear()
    {
        gameObjects.ToList().ForEach(Object.Destroy);
        coroutines.Clear();
        operations.Clear();
        SceneManager.Clear();
        PlayerPrefs.DeleteAll();
        Time.time = frameCount = 0;
    }

    // A scene operation finishes two frames after it was asked for.
    internal static AsyncOperation Schedule(Action complete)
    {
        var operation = new AsyncOperation { complete = complete, doneFrame = frameCount + 2 };
        operations.Add(operation);
        return operation;
    }
}

public class Coroutine
{
    private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    private readonly MonoBehaviour owner;
    private Func<bool> until;
    private int frame;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        stack.Push(routine);
        StandInHost.coroutines.Add(this);
        Step();
    }

    internal void Resume()
    {
        done |= owner == null || !owner.gameObject.activeInHierarchy;
        if (!done && frame < StandInHost.frameCount && (until == null || until())) Step();
    }

    private void Step()
    {
        frame = StandInHost.frameCount;
        while (stack.TryPeek(out var top))
        {
            if (!top.MoveNext()) stack.Pop();
            else if (top.Current is IEnumerator nested) stack.Push(nested);
            else
            {
                float end = Time.time + ((top.Current as WaitForSeconds)?.seconds ?? 0);
                var operation = top.Current as AsyncOperation;
                // Yielding null or any other object, a Coroutine included, waits one frame here,
                // while Unity waits for a yielded Coroutine to finish.
                until = top.Current is WaitForSeconds ? () => Time.time >= end : operation != null ? () => operation.isDone : null;
                return;
            }
        }
        done = true;
    }
}

#pragma warning disable CS0660, CS0661 // == and != only add that a destroyed object is null
public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    /// <summary>
    /// Destruction happens at once and OnDestroy is never called, unlike Unity, which destroys at
    /// the end of the frame and sends OnDestroy.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is null || obj.destroyed) return;
        obj.destroyed = true;
        if (obj is Component component) component.gameObject.components.Remove(component);
        if (!(obj is GameObject gameObject)) return;
        StandInHost.gameObjects.Remove(gameObject);
        gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
        gameObject.components.ForEach(part => part.destroyed = true);
        gameObject.transform.SetParent(null);
    }

    public static GameObject Instantiate(GameObject original, Transform parent) =>
        Clone(original, parent, original.transform.position, original.transform.rotation);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Clone(original, null, position, rotation);

    /// <summary>
    /// Results come in the order the objects were made, which Program's [1] lookups rely on, while
    /// Unity promises no order.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Component => StandInHost.gameObjects
        .Where(gameObject => gameObject.activeInHierarchy).SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();

    private static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<Object, Object>();
        var clone = Copy(original, parent, map);
        (clone.transform.position, clone.transform.rotation) = (position, rotation);
        // Fields that point into the original now point into the clone.
        foreach (var component in map.Values.OfType<Component>())
            for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(component) is Object value && map.TryGetValue(value, out var copy))
                        field.SetValue(component, copy);
        if (clone.activeInHierarchy) clone.WakeTree();
        return clone;
    }

    private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
        (map[source], map[source.transform]) = (copy, copy.transform);
        copy.transform.SetParent(parent);
        (copy.transform.position, copy.transform.rotation) = (source.transform.position, source.transform.rotation);
        foreach (var component in source.components.Skip(1))
        {
            // Every field is copied here, private and non-serialized ones too, and lists or other
            // references that are not engine objects stay shared with the original; Unity's
            // Instantiate copies serialized data only.
            var clone = (Component)component.MemberwiseClone();
            if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            copy.components.Add(clone);
            map[component] = clone;
        }
        source.transform.children.ForEach(child => Copy(child.gameObject, copy.transform, map));
        return copy;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
        return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object obj) => obj != null;
    public override string ToString() => $"{name} ({GetType().Name})";
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        components.Add(transform = new Transform { gameObject = this });
        StandInHost.gameObjects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if (activeInHierarchy) (component as MonoBehaviour)?.Wake();
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>(bool includeInactive) => includeInactive || activeInHierarchy
        ? components.OfType<T>().Concat(transform.children.Select(child => child.gameObject.GetComponentInChildren<T>(includeInactive))).FirstOrDefault(found => found != null)
        : default(T);

    /// <summary>
    /// Only Awake is sent on activation, here and in AddComponent, while Unity also sends OnEnable,
    /// and OnDisable on deactivation.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        if (activeInHierarchy) WakeTree();
    }

    internal void WakeTree()
    {
        components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => behaviour.Wake());
        transform.children.Where(child => child.gameObject.activeSelf).ToList().ForEach(child => child.gameObject.WakeTree());
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => !destroyed && enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);

    internal object Call(string message) => GetType()
        .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
        ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

    internal void Wake()
    {
        if (awoken) return;
        awoken = true;
        Call("Awake");
    }
}

public class ScriptableObject : Object
{
    /// <summary>
    /// The object is named after its type, and neither Awake nor OnEnable is called, unlike Unity,
    /// which leaves the name empty and calls both.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
}

// Children follow their parent's moves, not its turns.
public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    private Vector3 worldPosition;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent { get; private set; }

    public Vector3 position
    {
        get => worldPosition;
        set
        {
            var shift = value - worldPosition;
            worldPosition = value;
            children.ForEach(child => child.position += shift);
        }
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 TransformPoint(float x, float y, float z) => position + rotation * new Vector3(x, y, z);

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => default;
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float sqrMagnitude => Dot(this, this);
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1, 1)) * 180 / MathF.PI;
    public override string ToString() => $"({x:G4}, {y:G4}, {z:G4})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public static Quaternion identity => new Quaternion { w = 1 };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var axis = new Vector3(q.x, q.y, q.z);
        var twice = Vector3.Cross(axis, v) * 2;
        return v + twice * q.w + Vector3.Cross(axis, twice);
    }
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// These points are not spread evenly through the sphere as Unity's are.
    /// </summary>
    public static Vector3 insideUnitSphere => new Vector3(Next(), Next(), Next()).normalized * Next();

    private static float Next() => (float)random.NextDouble() * 2 - 1;
}

public class Collider : Component
{
    public float radius = 0.5f;
}

public class Rigidbody : Component
{
    public Vector3 velocity;

    // VelocityChange, the one mode called, adds to the velocity.
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public enum ForceMode { VelocityChange }

public class Camera : Behaviour { }

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
    public float distance;
}

public static class Physics
{
    private static Collider[] Colliders => Object.FindObjectsOfType<Collider>();

    public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => Colliders.Where(collider =>
    {
        var offset = collider.transform.position - center;
        float Outside(float distance, float half) => Math.Max(Math.Abs(distance) - half, 0);
        return new Vector3(Outside(offset.x, halfExtents.x), Outside(offset.y, halfExtents.y), Outside(offset.z, halfExtents.z)).magnitude <= collider.radius;
    }).ToArray();

    public static Collider[] OverlapSphere(Vector3 position, float radius) =>
        Colliders.Where(collider => (collider.transform.position - position).magnitude <= radius + collider.radius).ToArray();

    public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => Colliders.Select(collider =>
    {
        var toCentre = collider.transform.position - origin;
        float along = Vector3.Dot(toCentre, direction.normalized), squaredRadius = collider.radius * collider.radius;
        float squaredMiss = toCentre.sqrMagnitude - along * along;
        float distance = squaredMiss > squaredRadius ? -1 : along - MathF.Sqrt(squaredRadius - squaredMiss);
        return new RaycastHit { collider = collider, point = origin + direction.normalized * distance, distance = distance };
    }).Where(hit => hit.distance >= 0 && hit.distance <= maxDistance).ToArray();
}

// One clock, with no time scale.
public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// This is never reset when a scene loads, unlike Unity's.
    /// </summary>
    public static float timeSinceLevelLoad => time;
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class WaitForSecondsRealtime : WaitForSeconds
{
    public WaitForSecondsRealtime(float seconds) : base(seconds) { }
}

public class AsyncOperation
{
    internal Action complete;
    internal int doneFrame;
    public bool isDone { get; internal set; }
    /// <summary>
    /// This is ignored: operations finish on their frame even when it is false, where Unity holds
    /// the load back.
    /// </summary>
    public bool allowSceneActivation = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void Log(object message, Object context) => Log(message);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory and are lost when the process ends, unlike Unity, which keeps
    /// them between runs.
    /// </summary>
    private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static void SetInt(string key, int value) => values[key] = value;
    public static int GetInt(string key) => values.GetValueOrDefault(key);
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void DeleteAll() => values.Clear();
}

public class SerializeField : Attribute { }

public class HideInInspector : Attribute { }

public class CreateAssetMenuAttribute : Attribute
{
    public string fileName, menuName;
    public int order;
}

public enum RuntimeInitializeLoadType { AfterSceneLoad }

public class RuntimeInitializeOnLoadMethodAttribute : Attribute
{
    public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
}

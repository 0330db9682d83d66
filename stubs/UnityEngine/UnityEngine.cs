// A plain stand-in for the game engine, not an engine: no rendering and no navigation mesh.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
    {
        var source = original.gameObject;
        var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
        copy.components.AddRange(source.components.Skip(1).Select(component => (Component)component.MemberwiseClone()));
        copy.components.ForEach(component => component.gameObject = copy);
        copy.transform.position = position;
        copy.SendMessage("Awake");
        return (T)copy.components[source.components.IndexOf(original)];
    }
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public int layer;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        SceneManager.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; private set; } = true;
    /// <summary>
    /// Only flips the flag here, whereas Unity also calls OnEnable or OnDisable on the object's
    /// scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public void SendMessage(string methodName, object value = null)
    {
        foreach (var script in components.OfType<MonoBehaviour>())
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }
public class Collider : Component { }
public class Rigidbody : Component { }
public class Renderer : Component { public bool isVisible { get; internal set; } }
public class Collision { public GameObject gameObject; }
public class Camera : Component
{
    public float orthographicSize;
    public static Camera main => Engine.Active<Camera>().FirstOrDefault();
}

public class Transform : Component
{
    readonly List<Transform> children = new();
    Vector3 _position;

    public Vector3 position
    {
        get => _position;
        set
        {
            foreach (var child in children)
                child.position += value - _position;
            _position = value;
        }
    }
    /// <summary>
    /// Only appends to the new parent's list without leaving an earlier parent, and children follow
    /// only its position; Unity moves rotation and scale too.
    /// </summary>
    public void SetParent(Transform parent) => parent.children.Add(this);
    public Transform GetChild(int index) => children[index];
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static Vector2 zero => default;
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static float Distance(Vector3 a, Vector3 b) => new System.Numerics.Vector3(a.x - b.x, a.y - b.y, a.z - b.z).Length();
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
}

public struct Quaternion { public static Quaternion identity => default; }
public struct LayerMask { public int value; public static implicit operator int(LayerMask mask) => mask.value; }
public struct RaycastHit2D { internal bool hit; public static implicit operator bool(RaycastHit2D hit) => hit.hit; }

public static class Physics2D
{
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        // Hits only a collider within half a unit of the ray's end point, whereas Unity's
        // Physics2D.Raycast checks 2D colliders along the whole ray.
        Vector3 end = origin + (Vector3)direction * (distance / Vector3.Distance(direction, default));
        return new RaycastHit2D { hit = Engine.Active<Collider>().Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && Engine.Within(c.transform.position, end, 0.5f)) };
    }
}

public static class Mathf { public static float Abs(float f) => Math.Abs(f); }
public static class Random { public static int Range(int min, int max) => System.Random.Shared.Next(min, max); }
public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// Fixed at 0.02 s, where Unity's value changes from frame to frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}
public enum KeyCode { Space, Escape }
public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<KeyCode> keysDown = new();
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}
public static class Application
{
    public static bool isQuitting { get; private set; }
    public static void Quit() => isQuitting = true;
}
public class HeaderAttribute(string header) : Attribute { }
public class SerializeField : Attribute { }
public class RequireComponent(Type type) : Attribute { }

// The engine's loop: Frame runs one frame.
public static class Engine
{
    static readonly HashSet<(GameObject, GameObject)> touching = new();

    internal static bool Within(Vector3 a, Vector3 b, float size) => Math.Abs(a.x - b.x) < size && Math.Abs(a.y - b.y) < size;

    internal static IEnumerable<T> Active<T>() => SceneManager.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>());

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        Broadcast("FixedUpdate");
        foreach (var agent in Active<NavMeshAgent>())
            agent.Walk();
        foreach (var body in Active<Rigidbody>().Select(r => r.gameObject))
            foreach (var other in Active<Collider>().Select(c => c.gameObject).Where(o => o != body))
            {
                if (!Within(body.transform.position, other.transform.position, 1))
                    touching.Remove((body, other));
                else if (touching.Add((body, other)))
                {
                    body.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
                    other.SendMessage("OnCollisionEnter", new Collision { gameObject = body });
                }
            }
        Broadcast("Update");
        var camera = Camera.main;
        foreach (var renderer in Active<Renderer>())
        {
            bool visible = Within(renderer.transform.position, camera.transform.position, camera.orthographicSize);
            if (visible != renderer.isVisible)
                renderer.gameObject.SendMessage((renderer.isVisible = visible) ? "OnBecameVisible" : "OnBecameInvisible");
        }
        Input.keysDown.Clear();
    }

    public static void Broadcast(string methodName)
    {
        foreach (var o in SceneManager.objects.ToArray())
            if (o.activeSelf)
                o.SendMessage(methodName);
    }
}

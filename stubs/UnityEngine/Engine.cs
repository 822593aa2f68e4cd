// Plain stand-in for the Unity engine: the scene of GameObjects, the frame loop and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine
{
    public static readonly List<GameObject> objects = new();
    static readonly HashSet<MonoBehaviour> started = new();
    internal static readonly List<(MonoBehaviour behaviour, string method, double next, float rate)> invokes = new();
    static int frames;

    internal static double now => frames * 0.02;

    public static void Reset()
    {
        objects.Clear();
        started.Clear();
        invokes.Clear();
        frames = 0;
        InputSystem.InputSystem.actions = new();
        SceneManager.active = "";
    }

    /// <summary>Start for new scripts, FixedUpdate, the host's contacts, Update, due invokes; 0.02 s pass.</summary>
    public static void Frame(Action physics)
    {
        objects.SelectMany(o => o.components).OfType<Rigidbody>().ToList().ForEach(body => body.force = Vector3.zero);
        Each("Start", started.Add);
        Each("FixedUpdate", started.Contains);
        physics();
        Each("Start", started.Add);
        Each("Update", started.Contains);
        for (int i = 0; i < invokes.Count; i++)
        {
            var (behaviour, method, next, rate) = invokes[i];
            if (now + 1e-6 >= next)
            {
                invokes[i] = (behaviour, method, next + rate, rate);
                Call(behaviour, method, null);
            }
        }
        frames++;
    }

    static void Each(string method, Func<MonoBehaviour, bool> when)
    {
        foreach (var behaviour in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
        {
            if (behaviour.gameObject.activeInHierarchy && when(behaviour))
            {
                Call(behaviour, method, null);
            }
        }
    }

    internal static void Call(MonoBehaviour behaviour, string method, object value)
    {
        var found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        found?.Invoke(behaviour, found.GetParameters().Length == 0 ? null : new[] { value });
    }
}

public static class Time
{
    /// <summary>
    /// The frame time is always 0.02 s here, where Unity's varies from frame to frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public class Object
{
    public string name;

    /// <summary>Copies the hierarchy and its components; references inside it point at the copies.</summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        var source = original as GameObject ?? ((Component)(Object)original).gameObject;
        var copy = Copy(source, null, map);
        foreach (var component in map.Values.OfType<Component>().Where(c => c is not Transform))
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(component, Remap(field.GetValue(component), map));
            }
        }
        copy.name = source.name + "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return (T)map[original];
    }

    static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
        copy.SetActive(source.activeSelf);
        copy.transform.SetParent(parent, false);
        (copy.transform.localPosition, copy.transform.localRotation, copy.transform.localScale) =
            (source.transform.localPosition, source.transform.localRotation, source.transform.localScale);
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (var component in source.components.Where(c => c is not Transform))
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            map[component] = clone;
        }
        source.transform.children.ForEach(child => Copy(child.gameObject, copy.transform, map));
        return copy;
    }

    static object Remap(object value, Dictionary<Object, Object> map)
    {
        if (value is Object original)
        {
            return map.GetValueOrDefault(original, original);
        }
        if (value is not IList list)
        {
            return value;
        }
        var copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
        for (int i = 0; i < list.Count; i++)
        {
            copy[i] = Remap(list[i], map);
        }
        return copy;
    }

    /// <summary>
    /// The object leaves the scene at once here, whereas Unity destroys at the end of the frame. A
    /// component passed here is left in place, whereas Unity removes it.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
        {
            gameObject.transform.SetParent(null, true);
            Engine.objects.Remove(gameObject);
            gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
        }
    }
}

public class ScriptableObject : Object
{
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public int layer;
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    /// <summary>
    /// Only the flag changes here; Unity also calls OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// A message that no script handles is silently dropped here, whereas Unity's SendMessage
    /// reports an error by default.
    /// </summary>
    public void SendMessage(string methodName, object value) =>
        components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Engine.Call(behaviour, methodName, value));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Behaviour : Component
{
}

public class MonoBehaviour : Behaviour
{
    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Engine.invokes.Add((this, methodName, Engine.now + time, repeatRate));
}

public class Transform : Component
{
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);

    public Transform parent { get; private set; }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 up => rotation * Vector3.up;

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        var (worldPosition, worldRotation) = (position, rotation);
        this.parent?.children.Remove(this);
        this.parent = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
        {
            (position, rotation) = (worldPosition, worldRotation);
        }
    }
}

// Plain stand-in for the Unity engine: its components, with no physics or rendering behind them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
}

public class BoxCollider : Collider
{
    public Vector3 size = new(1, 1, 1);
}

public class Collision
{
    public Collision(GameObject gameObject) => this.gameObject = gameObject;

    public GameObject gameObject { get; }
}

public enum RigidbodyConstraints
{
    None,
    FreezeRotationZ = 64
}

public class Rigidbody : Component
{
    internal Vector3 force;
    public RigidbodyConstraints constraints;
    public float linearDamping, angularDamping;

    /// <summary>
    /// Forces only add up here; nothing moves the body, whereas Unity applies them in its physics
    /// step.
    /// </summary>
    public void AddForce(Vector3 force) => this.force += force;

    public Vector3 GetAccumulatedForce() => force;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
    {
        var boxes = Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
            .SelectMany(o => o.components.OfType<BoxCollider>());
        foreach (var box in boxes)
        {
            float near = 0, far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = box.transform.position[axis] - box.size[axis] / 2, high = low + box.size[axis];
                if (direction[axis] == 0)
                {
                    far = origin[axis] < low || origin[axis] > high ? -1 : far;
                    continue;
                }
                float t1 = (low - origin[axis]) / direction[axis], t2 = (high - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near <= far)
            {
                return true;
            }
        }
        return false;
    }
}

public struct LayerMask
{
    static readonly List<string> layers = ["Default"];

    /// <summary>
    /// An unknown name is added as a new layer here, whereas Unity returns -1 for a layer that is
    /// not defined.
    /// </summary>
    public static int NameToLayer(string layerName)
    {
        if (!layers.Contains(layerName))
        {
            layers.Add(layerName);
        }
        return layers.IndexOf(layerName);
    }

    public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
}

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> bools = new();

    public void SetBool(string name, bool value) => bools[name] = value;

    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class AudioClip : Object
{
    public float length { get; private set; }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new() { name = name, length = (float)lengthSamples / frequency };
}

/// <summary>A clip plays for its length in game time; each play is printed as it starts.</summary>
public class AudioSource : Behaviour
{
    double end;
    public AudioClip clip;
    public float time;

    public bool isPlaying => Engine.now < end;

    public void PlayOneShot(AudioClip clip) => Begin(clip, 0);

    public void Play() => Begin(clip, time);

    public void Stop() => end = 0;

    void Begin(AudioClip played, float from)
    {
        end = Engine.now + played.length - from;
        Console.WriteLine(from > 0 ? $"  sound {played.name} from {from} s" : $"  sound {played.name}");
    }
}

public class LineRenderer : Component
{
    Vector3[] positions = [];

    public int positionCount
    {
        get => positions.Length;
        set => Array.Resize(ref positions, value);
    }

    public void SetPosition(int index, Vector3 position) => positions[index] = position;

    public Vector3 GetPosition(int index) => positions[index];
}

public class Material : Object
{
    public Color color;
}

public class MeshRenderer : Component
{
    public Material material;
}

public class CanvasGroup : Behaviour
{
    public float alpha = 1;
}

public class Texture2D : Object
{
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class SerializeField : Attribute
{
}

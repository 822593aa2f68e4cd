// Plain stand-in for the Unity engine: vectors, rotations, colours and random numbers.
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 up => new(0, 1, 0);

    public float this[int index] => index == 0 ? x : index == 1 ? y : z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

/// <summary>Unity's Euler order (z, then x, then y), in degrees, over System.Numerics.</summary>
public struct Quaternion
{
    const float Radians = MathF.PI / 180;
    readonly Numerics.Quaternion q;

    Quaternion(Numerics.Quaternion q) => this.q = q;

    public static Quaternion identity => new(Numerics.Quaternion.Identity);

    public static Quaternion Euler(float x, float y, float z) =>
        new(Numerics.Quaternion.CreateFromYawPitchRoll(y * Radians, x * Radians, z * Radians));

    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new(Numerics.Quaternion.CreateFromAxisAngle(new Numerics.Vector3(axis.x, axis.y, axis.z), angle * Radians));

    public static Quaternion Inverse(Quaternion rotation) => new(Numerics.Quaternion.Inverse(rotation.q));

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
        new(Numerics.Quaternion.Lerp(a.q, b.q, Mathf.Clamp(t, 0, 1)));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        var v = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.q);
        return new(v.X, v.Y, v.Z);
    }

    public Vector3 eulerAngles
    {
        get
        {
            float x = MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
            float y = MathF.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
            float z = MathF.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
            return new(Degrees(x), Degrees(y), Degrees(z));
        }
    }

    static float Degrees(float radians) => (radians / Radians + 360) % 360;
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static float Abs(float f) => Math.Abs(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
    static System.Random generator = new();

    public static void InitState(int seed) => generator = new(seed);

    public static int Range(int minInclusive, int maxExclusive) =>
        maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);

    /// <summary>
    /// The maximum is never returned here, since NextDouble stays below 1, whereas Unity's float
    /// Range can return it.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) =>
        minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
}

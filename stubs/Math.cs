// Stand-in for the Unity engine (not the engine): its vector, colour and interpolation maths.
using System;

namespace UnityEngine;

/// <summary>
/// Neither vector type defines ==, unlike Unity, where == holds for vectors that differ only by a
/// tiny amount.
/// </summary>
public struct Vector2 {
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 up => new Vector2(0, 1);

    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : zero;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));

    /// <summary>Degrees from one direction to the other, positive counter-clockwise.</summary>
    public static float SignedAngle(Vector2 from, Vector2 to) =>
        (float)(Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / Math.PI);
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 back => new Vector3(0, 0, -1);

    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
        new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
}

public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color white => new Color(1, 1, 1);
}

public static class Mathf {
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);

    /// <summary>Clamps t to 0..1, as Unity does.</summary>
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}

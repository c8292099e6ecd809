// Stand-in for the Unity engine (UnityEngine): Vector2, Vector3, Quaternion, Mathf, Color, Random, Ray, Bounds.
using System;
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
}

[Serializable]
public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0) { }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 right => new Vector3(1, 0, 0);

    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

[Serializable]
public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Unity's order: about z, then x, then y.
    public static Quaternion Euler(float x, float y, float z)
    {
        float hx = x * Mathf.Deg2Rad / 2, hy = y * Mathf.Deg2Rad / 2, hz = z * Mathf.Deg2Rad / 2;
        return new Quaternion(0, MathF.Sin(hy), 0, MathF.Cos(hy)) * new Quaternion(MathF.Sin(hx), 0, 0, MathF.Cos(hx)) * new Quaternion(0, 0, MathF.Sin(hz), MathF.Cos(hz));
    }
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    public Vector3 eulerAngles
    {
        get
        {
            float sx = Mathf.Clamp(2 * (w * x - y * z), -1, 1), ax, ay, az;
            ax = MathF.Asin(sx);
            if (MathF.Abs(sx) < 0.999999f)
            {
                ay = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                az = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            }
            else
            {
                ay = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                az = 0;
            }
            return new Vector3(Deg(ax), Deg(ay), Deg(az));
        }
    }
    static float Deg(float rad)
    {
        float d = rad * Mathf.Rad2Deg % 360;
        if (d < 0) d += 360;
        return d >= 360 ? d - 360 : d;
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    // Forward along `forward`, up as near the world's up as it goes (right stays level).
    public static Quaternion LookRotation(Vector3 forward)
    {
        // A zero forward gives identity silently; Unity also logs that the look rotation viewing
        // vector is zero.
        Vector3 f = forward.normalized;
        return f.sqrMagnitude < 1e-10f ? identity : Euler(-MathF.Asin(Mathf.Clamp(f.y, -1, 1)) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        Vector3 t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180f;
    public const float Rad2Deg = 180f / MathF.PI;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Abs(float f) => MathF.Abs(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);

    // Gradient noise with a fixed hash: deterministic, in 0..1.
    public static float PerlinNoise(float x, float y)
    {
        // Uses its own hashed gradients, so for the same inputs the values need not match Unity's.
        int xi = (int)MathF.Floor(x), yi = (int)MathF.Floor(y);
        float fx = x - xi, fy = y - yi, u = Fade(fx), v = Fade(fy);
        float n = Lerp(Lerp(Grad(xi, yi, fx, fy), Grad(xi + 1, yi, fx - 1, fy), u),
                       Lerp(Grad(xi, yi + 1, fx, fy - 1), Grad(xi + 1, yi + 1, fx - 1, fy - 1), u), v);
        // Clamped to 0..1, whereas Unity's PerlinNoise may return a little below 0 or above 1.
        return Clamp(0.5f + n * 0.7071f, 0, 1);
    }
    static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
    static float Grad(int x, int y, float dx, float dy)
    {
        uint h = (uint)(x * 374761393 + y * 668265263);
        h = (h ^ (h >> 13)) * 1274126177u;
        float a = ((h ^ (h >> 16)) & 1023) / 1024f * 2 * MathF.PI;
        return MathF.Cos(a) * dx + MathF.Sin(a) * dy;
    }
}

[Serializable]
public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
}

public static class Random
{
    static readonly System.Random rng = new System.Random();
    public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
    /// <summary>
    /// NextDouble stays below 1, so max is never returned; Unity's float Range includes max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    /// <summary>
    /// Likewise never 1, though Unity's Random.value can be 1.
    /// </summary>
    public static float value => (float)rng.NextDouble();
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Bounds
{
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    public Vector3 min => center - size * 0.5f;
    public Vector3 max => center + size * 0.5f;

    // Slab test; distance is where the ray enters the box (negative when it starts inside).
    public bool IntersectRay(Ray ray, out float distance)
    {
        float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
        float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
        float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
        distance = 0;
        for (int i = 0; i < 3; i++)
        {
            if (MathF.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
            float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
            tmin = MathF.Max(tmin, MathF.Min(t1, t2));
            tmax = MathF.Min(tmax, MathF.Max(t1, t2));
            if (tmin > tmax) return false;
        }
        if (tmax < 0) return false;
        distance = tmin;
        return true;
    }
}

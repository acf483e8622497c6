// Stand-in for the Unity engine: the vectors, rotations, colours, maths and random numbers of the scripts.
using System;

namespace UnityEngine
{
    public struct Vector2(float x, float y)
    {
        public float x = x;
        public float y = y;

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => a + b * -1;
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => a * (1 / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.###}, {y:0.###})";
    }

    public struct Vector3(float x, float y, float z = 0)
    {
        public float x = x;
        public float y = y;
        public float z = z;

        public static Vector3 zero => new Vector3(0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    public struct Quaternion(float x, float y, float z, float w)
    {
        public float x = x;
        public float y = y;
        public float z = z;
        public float w = w;

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        // The engine's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Axis(new Vector3(0, 1), y) * Axis(new Vector3(1, 0), x) * Axis(new Vector3(0, 0, 1), z);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // Forward along the direction, with no roll.
        public static Quaternion LookRotation(Vector3 forward) => Euler(Degrees(MathF.Asin(-forward.normalized.y)), Degrees(MathF.Atan2(forward.x, forward.z)), 0);

        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            Vector3 v = MathF.Sin(degrees * MathF.PI / 360) * axis;
            return new Quaternion(v.x, v.y, v.z, MathF.Cos(degrees * MathF.PI / 360));
        }

        // In 0 to 360, as the engine gives them.
        static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
    }

    public struct Color(float r, float g, float b, float a = 1)
    {
        public float r = r;
        public float g = g;
        public float b = b;
        public float a = a;

        public static Color Lerp(Color from, Color to, float t) => new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

        public static float PingPong(float t, float length) => length - Math.Abs(t - MathF.Floor(t / (2 * length)) * 2 * length - length);
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>
        /// Values fall in [0, 1) here. Unity's Random.value and float Random.Range include their
        /// upper end, but here 1 and max are never returned.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        // The upper bound is excluded.
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static Quaternion rotation => Quaternion.Euler(value * 360, value * 360, value * 360);
        public static Vector2 insideUnitCircle => Circle(value * 2 * MathF.PI, MathF.Sqrt(value));

        static Vector2 Circle(float angle, float radius) => radius * new Vector2(MathF.Cos(angle), MathF.Sin(angle));
    }
}

// Stand-in for the Unity engine: vectors, rotations, colours and random numbers.
// The rotation maths is handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is exact, field by field, while Unity's Vector2 == allows a small difference.
    /// </summary>
    public record struct Vector2(float x, float y);

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        /// <summary>
        /// Unity prints colours as RGBA with three decimals, unlike this format.
        /// </summary>
        public override string ToString() => $"rgba({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        internal N.Vector3 n => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
        public static Vector3 operator -(Vector3 a) => From(-a.n);
        public static Vector3 operator *(Vector3 a, float f) => From(a.n * f);
        public static Vector3 operator *(float f, Vector3 a) => From(a.n * f);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).n.LengthSquared() < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => n.GetHashCode();
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.n, b.n);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float from = current.n.Length(), to = target.n.Length();
            if (from == 0 || to == 0)
                return current;
            N.Vector3 a = current.n / from, b = target.n / to, axis = N.Vector3.Cross(a, b);
            float angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(a, b), -1, 1));
            if (angle > maxRadiansDelta && axis != N.Vector3.Zero)
                b = N.Vector3.Transform(a, N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), maxRadiansDelta));
            return From(b * (from + Math.Clamp(to - from, -maxMagnitudeDelta, maxMagnitudeDelta)));
        }
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(q));

        // Degrees; turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            const float radians = MathF.PI / 180;
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
        }

        // Forward along the given direction, world up kept up (y up; none for a zero or vertical direction).
        public static Quaternion LookRotation(Vector3 forward)
        {
            // Unity gives identity only for a zero direction, and turns to face straight up or
            // down for a vertical one.
            N.Vector3 f = forward.n, r = N.Vector3.Cross(N.Vector3.UnitY, f);
            if (r == N.Vector3.Zero)
                return identity;
            f = N.Vector3.Normalize(f);
            r = N.Vector3.Normalize(r);
            N.Vector3 u = N.Vector3.Cross(f, r);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(
                new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, a.q));
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        /// <summary>
        /// NextSingle never returns 1, while Unity's Random.value can.
        /// </summary>
        public static float value => generator.NextSingle();
        public static int Range(int min, int max) => generator.Next(min, max);
    }
}

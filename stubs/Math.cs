// Stand-in for Unity's math types (Vector3, Vector2, Quaternion, Mathf, Random, Color). The quaternion
// work is done by System.Numerics.
using System;
using System.Globalization;
using NQuaternion = System.Numerics.Quaternion;
using NVector3 = System.Numerics.Vector3;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public static Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public Vector3 normalized
        {
            get
            {
                var length = magnitude;
                return length > 1e-5f ? this / length : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        internal Vector3 Reciprocal()
        {
            return new Vector3(x == 0f ? 0f : 1f / x, y == 0f ? 0f : 1f / y, z == 0f ? 0f : 1f / z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        /// <summary>
        /// Approximate, as Unity's: vectors closer than 1e-5 are equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }

        internal NVector3 ToNumerics()
        {
            return new NVector3(x, y, z);
        }

        internal static Vector3 FromNumerics(NVector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return From(a.ToNumerics() * b.ToNumerics());
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            return Vector3.FromNumerics(NVector3.Transform(v.ToNumerics(), q.ToNumerics()));
        }

        /// <summary>
        /// The rotation that turns forward (z) to the given direction with up kept up; a zero
        /// direction gives identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            if (forward == Vector3.zero)
            {
                return identity;
            }
            var z = NVector3.Normalize(forward.ToNumerics());
            var x = NVector3.Cross(up.ToNumerics(), z);
            if (x.LengthSquared() < 1e-12f)
            {
                x = NVector3.Cross(Math.Abs(z.X) < 0.9f ? NVector3.UnitX : NVector3.UnitY, z);
            }
            x = NVector3.Normalize(x);
            var y = NVector3.Cross(z, x);
            var m = new System.Numerics.Matrix4x4(x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, 0f, 0f, 0f, 1f);
            return From(NQuaternion.CreateFromRotationMatrix(m));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            if (axis == Vector3.zero)
            {
                return identity;
            }
            return From(NQuaternion.CreateFromAxisAngle(NVector3.Normalize(axis.ToNumerics()), angle * Mathf.Deg2Rad));
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            var dot = Math.Min(Math.Abs(NQuaternion.Dot(a.ToNumerics(), b.ToNumerics())), 1f);
            return dot > 1f - 1e-6f ? 0f : (float)(Math.Acos(dot) * 2.0 * Mathf.Rad2Deg);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return From(NQuaternion.Slerp(a.ToNumerics(), b.ToNumerics(), Mathf.Clamp01(t)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return From(NQuaternion.Lerp(a.ToNumerics(), b.ToNumerics(), Mathf.Clamp01(t)));
        }

        /// <summary>
        /// Turns from toward to by at most maxDegreesDelta.
        /// </summary>
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            var angle = Angle(from, to);
            return angle == 0f ? to : Slerp(from, to, maxDegreesDelta / angle);
        }

        internal Quaternion Inverse()
        {
            return From(NQuaternion.Inverse(ToNumerics()));
        }

        /// <summary>
        /// A zero quaternion, such as new Quaternion(), counts as identity.
        /// </summary>
        internal Quaternion Normalized()
        {
            var q = ToNumerics();
            return q.LengthSquared() < 1e-12f ? identity : From(NQuaternion.Normalize(q));
        }

        private NQuaternion ToNumerics()
        {
            return new NQuaternion(x, y, z, w);
        }

        private static Quaternion From(NQuaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)generator.NextDouble(); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// max is left out, as in Unity.
        /// </summary>
        public static int Range(int min, int max)
        {
            return min < max ? generator.Next(min, max) : min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (point.sqrMagnitude <= 1f)
                    {
                        return point;
                    }
                }
            }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f); }
        }

        public static Color green
        {
            get { return new Color(0f, 1f, 0f); }
        }

        public static Color cyan
        {
            get { return new Color(0f, 1f, 1f); }
        }

        public static Color magenta
        {
            get { return new Color(1f, 0f, 1f); }
        }
    }
}

// Stand-in for the Unity engine's value types and maths: only the members the game and its player
// call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 one
        {
            get { return new Vector2(1f, 1f); }
        }

        public static Vector2 Scale(Vector2 _a, Vector2 _b)
        {
            return new Vector2(_a.x * _b.x, _a.y * _b.y);
        }

        public static Vector2 operator +(Vector2 _a, Vector2 _b)
        {
            return new Vector2(_a.x + _b.x, _a.y + _b.y);
        }

        public static Vector2 operator -(Vector2 _a, Vector2 _b)
        {
            return new Vector2(_a.x - _b.x, _a.y - _b.y);
        }

        public static implicit operator Vector2(Vector3 _v)
        {
            return new Vector2(_v.x, _v.y);
        }

        public static implicit operator Vector3(Vector2 _v)
        {
            return new Vector3(_v.x, _v.y, 0f);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z = 0f)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            return _a + (_b - _a) * Mathf.Clamp01(_t);
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        }

        public static Vector3 operator -(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        }

        public static Vector3 operator *(Vector3 _v, float _f)
        {
            return new Vector3(_v.x * _f, _v.y * _f, _v.z * _f);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>
    /// Kept as Euler angles in degrees; a vector is turned about z, then x, then y, as in Unity.
    /// </summary>
    public struct Quaternion
    {
        private Vector3 m_euler;

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return new Quaternion { m_euler = new Vector3(_x, _y, _z) };
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            float z = _q.m_euler.z * Mathf.Deg2Rad;
            _v = new Vector3(_v.x * MathF.Cos(z) - _v.y * MathF.Sin(z), _v.x * MathF.Sin(z) + _v.y * MathF.Cos(z), _v.z);
            float x = _q.m_euler.x * Mathf.Deg2Rad;
            _v = new Vector3(_v.x, _v.y * MathF.Cos(x) - _v.z * MathF.Sin(x), _v.y * MathF.Sin(x) + _v.z * MathF.Cos(x));
            float y = _q.m_euler.y * Mathf.Deg2Rad;
            return new Vector3(_v.x * MathF.Cos(y) + _v.z * MathF.Sin(y), _v.y, -_v.x * MathF.Sin(y) + _v.z * MathF.Cos(y));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Abs(float _f)
        {
            return Math.Abs(_f);
        }

        public static float Min(float _a, float _b)
        {
            return Math.Min(_a, _b);
        }

        public static float Max(float _a, float _b)
        {
            return Math.Max(_a, _b);
        }

        public static float Clamp01(float _f)
        {
            return Math.Clamp(_f, 0f, 1f);
        }

        public static float Repeat(float _t, float _length)
        {
            // Unity clamps this result to 0..length and this stub does not, so float rounding can
            // leave it just outside that range.
            return _t - MathF.Floor(_t / _length) * _length;
        }

        /// <summary>
        /// Where _value lies between _a and _b, clamped to 0..1.
        /// </summary>
        public static float InverseLerp(float _a, float _b, float _value)
        {
            return _a == _b ? 0f : Clamp01((_value - _a) / (_b - _a));
        }
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static float Range(float _min, float _max)
        {
            // NextDouble stays below 1, so this stub never returns _max, unlike Unity, whose float
            // Range can return the maximum.
            return _min + (float)s_random.NextDouble() * (_max - _min);
        }

        /// <summary>
        /// The maximum is excluded, as in Unity.
        /// </summary>
        public static int Range(int _min, int _max)
        {
            return _max <= _min ? _min : s_random.Next(_min, _max);
        }
    }
}

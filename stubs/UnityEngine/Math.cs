// Stand-in for the Unity engine: the math types the game's scripts use (vectors, quaternion, colors, rects, bounds, rays, Mathf, Random).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal float Length { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		internal Vector3 Normalized { get { float m = Length; return m > 1e-5f ? this * (1f / m) : zero; } }
		internal Vector3 Abs { get { return new Vector3(Math.Abs(x), Math.Abs(y), Math.Abs(z)); } }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		internal static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
		// default(Quaternion) is all zeros, as in Unity; treat it as identity when used in math
		Quaternion OrIdentity { get { return (x == 0f && y == 0f && z == 0f && w == 0f) ? identity : this; } }

		public static Quaternion Euler(float x, float y, float z)
		{
			// Unity order: rotate about Z, then X, then Y (q = qy * qx * qz)
			double r = Math.PI / 360.0;
			double cx = Math.Cos(x * r), sx = Math.Sin(x * r);
			double cy = Math.Cos(y * r), sy = Math.Sin(y * r);
			double cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			Quaternion qx = new Quaternion((float)sx, 0f, 0f, (float)cx);
			Quaternion qy = new Quaternion(0f, (float)sy, 0f, (float)cy);
			Quaternion qz = new Quaternion(0f, 0f, (float)sz, (float)cz);
			return qy * qx * qz;
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = OrIdentity;
				// rows of the rotation matrix needed for the Z-X-Y decomposition
				double m12 = 2.0 * (q.y * q.z - q.w * q.x);
				double m02 = 2.0 * (q.x * q.z + q.w * q.y);
				double m22 = 1.0 - 2.0 * (q.x * q.x + q.y * q.y);
				double sx = -m12;
				double ax = Math.Atan2(sx, Math.Sqrt(m02 * m02 + m22 * m22)), ay, az;
				if (Math.Abs(sx) < 0.99999)
				{
					double m10 = 2.0 * (q.x * q.y + q.w * q.z);
					double m11 = 1.0 - 2.0 * (q.x * q.x + q.z * q.z);
					ay = Math.Atan2(m02, m22);
					az = Math.Atan2(m10, m11);
				}
				else
				{
					double m01 = 2.0 * (q.x * q.y - q.w * q.z);
					double m00 = 1.0 - 2.0 * (q.y * q.y + q.z * q.z);
					ay = Math.Atan2(m01 * sx, m00);
					az = 0.0;
				}
				return new Vector3(Deg(ax), Deg(ay), Deg(az));
			}
			set { this = Euler(value); }
		}
		static float Deg(double rad) { double d = rad * 180.0 / Math.PI; d %= 360.0; if (d < 0) d += 360.0; if (d >= 359.9999) d = 0; return (float)d; }

		/// <summary>
		/// Both operands are read through OrIdentity, so default(Quaternion) * b gives b in this
		/// stub. Unity multiplies the raw components, so an all-zero operand there gives an
		/// all-zero product.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			a = a.OrIdentity; b = b.OrIdentity;
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			q = q.OrIdentity;
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
		internal Quaternion Inverse { get { Quaternion q = OrIdentity; return new Quaternion(-q.x, -q.y, -q.z, q.w); } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>int: min inclusive, max exclusive (min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>float: both ends inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator /(Color x, float d) { return new Color(x.r / d, x.g / d, x.b / d, x.a / d); }
		/// <summary>
		/// Each channel is compared exactly here. Unity's Color == goes through Vector4 equality
		/// with a small tolerance, so colors that differ only by float rounding are equal in Unity
		/// but not in this stub.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
		public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
	}

	public struct Bounds
	{
		Vector3 m_center, m_extents;
		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		internal Vector3 min { get { return m_center - m_extents; } }
		internal Vector3 max { get { return m_center + m_extents; } }
	}

	public struct Ray
	{
		Vector3 m_origin, m_direction;
		public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.Normalized; }
		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.Normalized; } }
		public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
	}

	public struct RaycastHit
	{
		internal Collider m_collider;
		internal Vector3 m_point;
		internal float m_distance;
		public Collider collider { get { return m_collider; } }
	}
}

// Stand-in for the Unity engine's value types and assets, not the engine: only what the scripts use.
using System;

namespace UnityEngine
{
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

	/// <summary>Its only instance fields are x, y and z: the scripts assign them one by one.</summary>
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

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>z degrees about z, then x about x, then y about y.</summary>
		internal static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		}

		static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}
	}

	/// <summary>Translation and scale, as GUI.matrix uses them (the scripts never rotate it).</summary>
	public struct Matrix4x4
	{
		Vector3 t;
		Vector3 s;

		internal static readonly Matrix4x4 identity = TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1));

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4 { t = pos, s = s };
		}

		/// <summary>Where a GUI rectangle lands on the screen.</summary>
		internal Rect Apply(Rect rect)
		{
			return new Rect(rect.x * s.x + t.x, rect.y * s.y + t.y, rect.width * s.x, rect.height * s.y);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return "(" + Math.Round(x, 2) + ", " + Math.Round(y, 2) + ", " + Math.Round(width, 2) + "x" + Math.Round(height, 2) + ")";
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static int Abs(int value)
		{
			return Math.Abs(value);
		}

		/// <summary>Halves round to even, as Math.Round does.</summary>
		public static float Round(float f)
		{
			return (float)Math.Round(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}
	}

	/// <summary>One seeded generator, so the same input gives the same run.</summary>
	public static class Random
	{
		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max)
		{
			return Engine.Rng.Next(min, max);
		}

		/// <summary>max is included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)(Engine.Rng.Next(0, 1000001) / 1000000.0);
		}
	}

	public enum FilterMode { Point, Bilinear }

	public enum TextureWrapMode { Repeat, Clamp }

	/// <summary>A blank placeholder with a name.</summary>
	public class Texture : Object
	{
		public int width = 64;
		public int height = 64;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public float mipMapBias;

		public Texture(string name)
		{
			this.name = name;
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();

		public GUISkin(string name)
		{
			this.name = name;
		}
	}
}

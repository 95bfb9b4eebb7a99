// Stand-in for the engine (namespace asd): vectors, rectangles and colours.
using System;

namespace asd
{
	public struct Vector2DF
	{
		public float X { get; set; }
		public float Y { get; set; }

		public Vector2DF(float x, float y) { X = x; Y = y; }

		public float SquaredLength => X * X + Y * Y;

		public float Length
		{
			get => (float)Math.Sqrt(SquaredLength);
			set { var d = Degree * Math.PI / 180; X = (float)(value * Math.Cos(d)); Y = (float)(value * Math.Sin(d)); }
		}

		// Angle from the X axis in degrees.
		public float Degree
		{
			get => (float)(Math.Atan2(Y, X) * 180 / Math.PI);
			set { var l = Length; var d = value * Math.PI / 180; X = (float)(l * Math.Cos(d)); Y = (float)(l * Math.Sin(d)); }
		}

		public static Vector2DF operator +(Vector2DF a, Vector2DF b) => new Vector2DF(a.X + b.X, a.Y + b.Y);
		public static Vector2DF operator -(Vector2DF a, Vector2DF b) => new Vector2DF(a.X - b.X, a.Y - b.Y);
		public static Vector2DF operator *(Vector2DF a, Vector2DF b) => new Vector2DF(a.X * b.X, a.Y * b.Y);
		public static Vector2DF operator /(Vector2DF a, Vector2DF b) => new Vector2DF(a.X / b.X, a.Y / b.Y);
		public static Vector2DF operator *(Vector2DF a, float s) => new Vector2DF(a.X * s, a.Y * s);
		public static Vector2DF operator *(float s, Vector2DF a) => new Vector2DF(a.X * s, a.Y * s);
		public static Vector2DF operator /(Vector2DF a, float s) => new Vector2DF(a.X / s, a.Y / s);
	}

	public struct Vector2DI
	{
		public int X { get; }
		public int Y { get; }

		public Vector2DI(int x, int y) { X = x; Y = y; }

		public Vector2DF To2DF() => new Vector2DF(X, Y);
	}

	/// <summary>
	/// The components are private, so X, Y and Z cannot be read, unlike the engine's Vector3DF,
	/// which exposes them.
	/// </summary>
	public struct Vector3DF
	{
		readonly float x, y, z;

		public Vector3DF(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3DF operator +(Vector3DF a, Vector3DF b) => new Vector3DF(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public struct RectI
	{
		public Vector2DI Position { get; }
		internal Vector2DI Size { get; }

		public RectI(Vector2DI position, Vector2DI size) { Position = position; Size = size; }
	}

	/// <summary>
	/// Position and size are private and only ToI reads them, whereas the engine's RectF exposes X,
	/// Y, Width and Height.
	/// </summary>
	public struct RectF
	{
		readonly Vector2DF position, size;

		public RectF(Vector2DF position, Vector2DF size) { this.position = position; this.size = size; }

		public RectI ToI() => new RectI(new Vector2DI((int)position.X, (int)position.Y), new Vector2DI((int)size.X, (int)size.Y));
	}

	public struct Color
	{
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }

		public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
	}
}

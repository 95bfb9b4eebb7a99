using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace FairyScroll.Core
{
	/// <summary>
	/// Product name and the model's tuning numbers (units of 80 px, per frame at 60 fps).
	/// </summary>
	public static class Consts
	{
		public const string ProductTitle = "FairyScroll";
		public const float Epsilon = 0.0001f;

		/// <summary>y of the floor line (units, y down).</summary>
		public const float FloorY = 3f;
		/// <summary>Top walking speed (units/s).</summary>
		public const float WalkSpeed = 4f;
		/// <summary>Speed gained per second while a direction is held (units/s²).</summary>
		public const float WalkAcceleration = 24f;
		/// <summary>Speed lost per second while no direction is held (units/s²).</summary>
		public const float SlipDeceleration = 12f;
		/// <summary>Gravity (units/s²).</summary>
		public const float Gravity = 30f;
		/// <summary>Height of a jump from the ground or a rock (units).</summary>
		public const float JumpHeight = 1.6f;
		/// <summary>Height of a jump from a seesaw (units).</summary>
		public const float HighJumpHeight = 3.6f;
		/// <summary>Speed of a pushed rock, and of her while pushing (units/s).</summary>
		public const float RockSpeed = 2f;
		/// <summary>Angle a seesaw tilts to while she stands on it (degrees).</summary>
		public const float SeesawTilt = 15f;
		/// <summary>Speed of a seesaw's tilt and spring-back (degrees/s).</summary>
		public const float SeesawTiltSpeed = 120f;
		/// <summary>Flying speed of a bird (units/s).</summary>
		public const float BirdSpeed = 2f;
		/// <summary>Horizontal reach to a bird (units between centres).</summary>
		public const float BirdReach = 0.75f;
		/// <summary>Vertical reach to a bird: her centre may be 0..this far below the bird's (units).</summary>
		public const float BirdReachHeight = 1.5f;
		/// <summary>Her centre hangs this far below the bird's (units).</summary>
		public const float HangOffset = 1f;
		/// <summary>Depth below the floor line at which she drowns in water (units).</summary>
		public const float DrownDepth = 0.5f;
		/// <summary>Seconds left when TimeLimitWarning is raised.</summary>
		public const int WarningSeconds = 10;
		/// <summary>Frames of each step of the goal sequence.</summary>
		public const int GoalStepFrames = 30;
		/// <summary>Half size of the character (0.5×1 units).</summary>
		public static readonly Vector2D CharacterHalf = new Vector2D (0.25f, 0.5f);
		/// <summary>Half size of an item (0.5×0.5 units).</summary>
		public static readonly Vector2D ItemHalf = new Vector2D (0.25f, 0.25f);
	}

	/// <summary>
	/// Frame rate and data files handed over by the GUI.
	/// </summary>
	public static class Data
	{
		public static int FPS { get; private set; } = 60;

		public static IReadOnlyDictionary<string, XmlElement> Files { get; private set; }

		public static void Initalize (int fps, IReadOnlyDictionary<string, XmlElement> data)
		{
			FPS = fps;
			Files = data;
		}
	}

	public enum InputState
	{
		Free = 0,
		Push = 1,
		Release = 2,
		Hold = 3
	}

	public class Input
	{
		public InputState Up { get; set; }
		public InputState Down { get; set; }
		public InputState Left { get; set; }
		public InputState Right { get; set; }
		public InputState Space { get; set; }
		public InputState Z { get; set; }
	}

	public struct Vector2D
	{
		public float X;
		public float Y;

		public Vector2D (float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2D operator + (Vector2D a, Vector2D b) => new Vector2D (a.X + b.X, a.Y + b.Y);
		public static Vector2D operator - (Vector2D a, Vector2D b) => new Vector2D (a.X - b.X, a.Y - b.Y);
		public static Vector2D operator * (Vector2D a, float s) => new Vector2D (a.X * s, a.Y * s);
		public static Vector2D operator * (float s, Vector2D a) => a * s;

		/// <summary>
		/// Reads "x,y" in the invariant culture.
		/// </summary>
		public static Vector2D Parse (string s)
		{
			var p = s.Split (',');
			return new Vector2D (float.Parse (p [0], CultureInfo.InvariantCulture), float.Parse (p [1], CultureInfo.InvariantCulture));
		}

		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "{0},{1}", X, Y);
	}
}

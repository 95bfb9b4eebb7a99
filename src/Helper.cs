/*
 * Shared utilities: input-state mapping, grid-to-pixel conversion, text anchoring, gamma
 * conversion of colors, frame-based animation lookup and a lazily created random generator.
 * RequireRestart is the flag that Main's loop checks after the engine shuts down.
 */
using System;

namespace FairyScroll.GUI
{
	internal static class Helper
	{
		public static Core.InputState KeyState2InputState(asd.KeyState s)
		{
			switch (s)
			{
				case asd.KeyState.Free:
					return Core.InputState.Free;
				case asd.KeyState.Release:
					return Core.InputState.Release;
				case asd.KeyState.Push:
					return Core.InputState.Push;
				case asd.KeyState.Hold:
					return Core.InputState.Hold;
				default:
					throw new ArgumentException();
			}
		}

		public static asd.Vector2DF RatioVector(this Core.Vector2D v)
		{
			return RatioVector(v.X, v.Y);
		}

		public static asd.Vector2DF RatioVector(float x, float y)
		{
			return RatioVector(new asd.Vector2DF(x, y));
		}

		/// <summary>
		/// Multiplies each component by ScreenBasis (80, 80), so the grid point (4, 0.3) becomes
		/// the pixel (320, 24).
		/// </summary>
		public static asd.Vector2DF RatioVector(this asd.Vector2DF v)
		{
			return v * Consts.ScreenBasis;
		}

		public static void CenteringTextObject2D(asd.TextObject2D obj)
		{
			// The anchor is half the rendered text size, so Position marks the text's center.
			obj.CenterPosition = obj.Font.CalcTextureSize(obj.Text, asd.WritingDirection.Horizontal).To2DF() / 2;
		}

		public static void RightAdjustTextObject2D(asd.TextObject2D obj)
		{
			// The anchor is the full width and half the height, so Position marks the right edge
			// at mid-height.
			obj.CenterPosition = obj.Font.CalcTextureSize(obj.Text, asd.WritingDirection.Horizontal).To2DF() / new asd.Vector2DF(1,2);
		}

		public static bool RequireRestart { get; set; } = false;

		public static asd.Transition GetDefaultTransition()
		{
			return new asd.TransitionFade(Consts.FadeDuration, Consts.FadeDuration);
		}

		public static asd.Vector2DF PositionRound(asd.Vector2DF src)
		{
			// Values exactly half-way round away from zero: 2.5 becomes 3 and -2.5 becomes -3.
			return new asd.Vector2DF(
				(float)Math.Round(src.X, MidpointRounding.AwayFromZero),
				(float)Math.Round(src.Y, MidpointRounding.AwayFromZero)
				);
		}

		public static asd.Color Color(int r, int g, int b)
		{
			double ToLinear(int n)
			{
				// Applies exponent 2.2 for the LinearSpace color space set at startup. For
				// example, 128 gives about 0.2195, which is stored as 55 after truncation.
				return Math.Min(Math.Pow(n / 255.0, 2.2), 1.0);
			}

			int ToByte(double v)
			{
				return (int)(v * 255);
			}

			return new asd.Color(ToByte(ToLinear(r)), ToByte(ToLinear(g)), ToByte(ToLinear(b)), 255);
		}

		public static asd.Color Color(asd.Color c)
		{
			return Color(c.R, c.G, c.B);
		}

		public static asd.Texture2D UpdateTexture(string textureSetName, string textureName, int count)
		{
			if (Resources.Animations.ContainsKey(textureName))
			{
				var animation = Resources.Animations[textureName];

				int idx;

				if (animation.Invert)
				{
					// Plays the frames forward and back. With 4 frames the step runs modulo 6, has
					// 3 taken off and is made positive, giving indices 3,2,1,0,1,2 and repeating.
					idx = Math.Abs((count / animation.Interval) % (animation.Textures.Length * 2 - 2) - (animation.Textures.Length - 1));
				}
				else
				{
					idx = (count / animation.Interval) % animation.Textures.Length;
				}

				return Resources.Texture[$"{textureSetName}\\{animation.Textures[idx]}"];
			}
			else
			{
				return Resources.Texture[$"{textureSetName}\\{textureName}"];
			}
		}

		private static System.Random Randomizer;

		public static int GetRand()
		{
			// The generator is created on first use and shared by both overloads.
			if (Randomizer == null)
			{
				Randomizer = new System.Random();
			}
			return Randomizer.Next();
		}

		public static int GetRand(int min, int max)
		{
			if (Randomizer == null)
			{
				Randomizer = new System.Random();
			}
			return Randomizer.Next(min, max);
		}
	}
}

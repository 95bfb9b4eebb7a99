/*
 * A text button that pops when Effect is called. For EffectLength frames its scale is 1 +
 * 0.1·sin(π·Count/8), peaking at 1.1 on frame 4. It uses the first text color while selected or
 * popping, the second otherwise and the third when disabled.
 */
using System;

namespace FairyScroll.GUI
{
	internal class PopTextButton : asd.TextObject2D
	{
		public bool IsSelected { get; set; } = false;
		public bool IsEnabled { get; set; } = true;
		/// <summary>
		/// Starts at EffectLength, so no pop plays on creation.
		/// </summary>
		private uint Count = EffectLength;
		private const uint EffectLength = 8;

		public PopTextButton(string text, string fontName, asd.Vector2DF position)
		{
			Text = text;
			Scale = Consts.Scale;
			TextureFilterType = asd.TextureFilterType.Linear;
			Font = Resources.Font[fontName];
			Position = position;
			Helper.CenteringTextObject2D(this);
			OnUpdate();
		}

		protected override void OnUpdate()
		{
			if (IsEnabled)
			{
				Color = Helper.Color(Consts.TextColors[IsSelected || Count < EffectLength ? 0 : 1]);

				if (Count < EffectLength)
				{
					Scale = Consts.Scale * (0.1f * (float)Math.Sin(Math.PI * Count / EffectLength) + 1);
				}
				else
				{
					Scale = Consts.Scale;
				}
				Count++;
			}
			else
			{
				Color = Helper.Color(Consts.TextColors[2]);
			}
		}

		public void Effect()
		{
			Count = 0;
		}
	}
}

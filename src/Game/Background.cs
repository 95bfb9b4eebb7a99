/*
 * Draws a stage background as a row of side-by-side tiles that scroll with parallax. The
 * constructor adds 16 child sprites and creates a BackGenerate, and every child shows that
 * generator's rendered texture. Update runs when the model fires its update event. It places the
 * tiles from the character's position and the perspective factor, so they slide slower than the
 * stage and wrap every screen width.
 */
using ModelBackground = FairyScroll.Core.Model.Background;
using FairyScroll.GUI.Game.Layer;
using System;
using System.Linq;
using asd;

namespace FairyScroll.GUI.Game
{
	class Background : Object
	{
		public ModelBackground Model
		{
			get;
			private set;
		}

		public BackGenerate BackGen
		{
			get;
			private set;
		}

		public Background (ModelBackground model)
		{
			this.Model = model;
			IsDrawn = false;

			// The pool has a fixed size of 16 tiles; Update hides any tile past the visible range.
			const int k = 16;

			for (int i = 0; i < k; i ++)
			{
				AddChild (new TextureObject2D (), ChildManagementMode.RegistrationToLayer, ChildTransformingMode.Nothing);
			}

			BackGen = new BackGenerate (Model.Name);

			UpdateChild (this, 0);
		}

		public override void Update ()
		{
			float w = Consts.ScreenSizeF.X;

			float x = Helper.RatioVector (Model.Stage.Character.SequentialPosition).X;
			float p = BackGen.Perspective;
			float w2 = w;

			int xx = (int) (p * x / w2);

			// xx counts whole screen widths of parallax travel, and xxx is the first tile's
			// offset. For example, p = 0.5, x = 2000 and w = 800 give xx = 1 and xxx = 1000 + 800
			// = 1800.
			float xxx = (1 - p) * x + xx * w2;

			// With p = 0.5 the index starts at -3, and tiles with i up to 2 are drawn, which gives
			// six tiles; the rest are hidden.
			int i = (int) (-1 / p - 1);

			foreach (var c in Children.OfType<TextureObject2D> ())
			{
				if (i <= 1 / p)
				{
					UpdateChild (c, xxx + w2 * i);
					c.IsDrawn = true;
				}
				else
				{
					c.IsDrawn = false;
				}

				++ i;
			}
		}

		private void UpdateChild (TextureObject2D obj, float x)
		{
			obj.Texture = BackGen.RenderedTexture;
			obj.TextureFilterType = TextureFilterType.Linear;
			obj.CenterPosition = obj.Texture.Size.To2DF () / 2;
			obj.Position = new Vector2DI ((int) Math.Round (x), (int) (0)).To2DF ();
		}
	}
}

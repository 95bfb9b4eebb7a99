/*
 * Shows one obstacle model as a sprite. Update, called from the model's event, places it at a
 * rounded screen position. Each frame, OnUpdate pulls the animated texture, scale, angle, drawing
 * priority and facing from the model.
 */
using ModelObstacle = FairyScroll.Core.Model.Obstacle;
using ModelStage = FairyScroll.Core.Model.Stage;
using System;
using asd;
using CoreVector2D = FairyScroll.Core.Vector2D;

namespace FairyScroll.GUI.Game
{
	internal class Obstacle : Object
	{
		public ModelObstacle Model
		{
			get;
			private set;
		}

		/// <summary>
		/// A random start offset, so obstacles using the same texture show different animation
		/// frames.
		/// </summary>
		int AniCount = Helper.GetRand (0, 1000);

		public Obstacle (ModelObstacle model)
		{
			this.Model = model;
			this.TextureFilterType = TextureFilterType.Linear;
		}

		public override void Update ()
		{
			this.Position = Helper.PositionRound (Helper.RatioVector (Model.Position));
		}

		protected override void OnUpdate ()
		{
			UpdateTexture ();
		}

		private void UpdateTexture ()
		{
			Texture = Helper.UpdateTexture (Model.Stage.TextureSet, Model.TextureName, AniCount++);
			// Centering on the texture makes scale and angle act about the sprite's middle.
			CenterPosition = Texture.Size.To2DF () / 2;

			Scale = Consts.Scale * new Vector2DF (Model.Scale.X, Model.Scale.Y);

			Angle = Model.Angle;

			this.DrawingPriority = Model.DrawingPriority;

			TurnLR = Model.TurnLR;
		}
	}
}

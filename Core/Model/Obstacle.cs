using System;
using System.Collections.Generic;
using System.Xml;

namespace FairyScroll.Core.Model
{
	/// <summary>
	/// Rock, Seesaw, Bird, Spike, Water or Door, by its Kind.
	/// </summary>
	public class Obstacle : Object
	{
		private static readonly Dictionary<string, Vector2D> BaseSize = new Dictionary<string, Vector2D>
		{
			["Rock"] = new Vector2D (1, 1),
			["Seesaw"] = new Vector2D (3, 0.25f),
			["Bird"] = new Vector2D (1, 0.5f),
			["Spike"] = new Vector2D (1, 0.5f),
			["Water"] = new Vector2D (1, 1),
			["Door"] = new Vector2D (1, 1.5f),
		};

		public string Kind { get; private set; }
		public string TextureName { get; private set; }
		public float Angle { get; internal set; }
		public int DrawingPriority { get; private set; }
		public Vector2D Scale { get; private set; }
		public bool TurnLR { get; internal set; }

		/// <summary>Half of the size (base size of the kind × Scale).</summary>
		internal Vector2D Half { get; private set; }

		/// <summary>Rock: moved this frame / was moving last frame. Seesaw: she stood on it last frame.</summary>
		internal bool Moved, Rolling, Occupied;

		private readonly float range, originX;
		private float offset;
		private int direction = 1;

		internal Obstacle (Stage stage, XmlElement e) : base (stage, e)
		{
			Kind = e.GetAttribute ("Kind");
			TextureName = e.GetAttribute ("TextureName");
			Angle = AttrF (e, "Angle", 0);
			DrawingPriority = (int) AttrF (e, "DrawingPriority", 0);
			Scale = Vector2D.Parse (Attr (e, "Scale", "1,1"));
			TurnLR = bool.Parse (Attr (e, "TurnLR", "false"));
			BaseSize.TryGetValue (Kind, out var size);
			Half = new Vector2D (size.X * Scale.X / 2, size.Y * Scale.Y / 2);
			range = AttrF (e, "Range", 0);
			originX = Position.X;
		}

		/// <summary>Moves the obstacle along x, keeping it inside 0..Length.</summary>
		internal void MoveX (float dx)
		{
			Position = new Vector2D (Stage.Wrap (Position.X + dx), Position.Y);
		}

		/// <summary>Bird: flies between originX and originX+Range, crying at each turn.</summary>
		internal void Fly (float dt)
		{
			if (range <= 0) return;
			offset += direction * Consts.BirdSpeed * dt;
			if (offset >= range || offset <= 0)
			{
				offset = Math.Max (0, Math.Min (range, offset));
				direction = -direction;
				Stage.Notify (Stage.Delta (Stage.Character.Position.X, originX + offset) < 0 ? "BirdL" : "BirdR");
			}
			Position = new Vector2D (Stage.Wrap (originX + offset), Position.Y);
			TurnLR = direction < 0;
		}

		/// <summary>Seesaw: tilts toward her while she stands on it, springs back when she leaves.</summary>
		internal void Tilt (float dt)
		{
			bool on = Stage.Character.Ground == this;
			if (on != Occupied) Stage.Notify (on ? "SeesawStart" : "SeesawStop");
			Occupied = on;
			float target = on ? Math.Sign (Stage.Delta (Position.X, Stage.Character.Position.X)) * Consts.SeesawTilt : 0;
			float step = Consts.SeesawTiltSpeed * dt;
			Angle = Math.Abs (target - Angle) <= step ? target : Angle + Math.Sign (target - Angle) * step;
		}

		/// <summary>Rock or seesaw: the y she stands at when her centre is at x, or null when x is off it.</summary>
		internal float? Surface (float x)
		{
			float dx = Stage.Delta (Position.X, x);
			if (Kind == "Rock")
			{
				return Math.Abs (dx) < Half.X + Consts.CharacterHalf.X ? Position.Y - Half.Y : (float?) null;
			}
			double a = Angle * Math.PI / 180;
			return Math.Abs (dx) < Half.X ? (float) (Position.Y + dx * Math.Tan (a) - Half.Y / Math.Cos (a)) : (float?) null;
		}
	}
}

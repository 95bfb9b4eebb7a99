using System;
using System.Linq;
using System.Xml;

namespace FairyScroll.Core.Model
{
	/// <summary>
	/// The fairy: walks, falls, jumps, pushes rocks and hangs under birds.
	/// </summary>
	public class Character : Object
	{
		/// <summary>Position with x not wrapped, so it grows past Length as she walks round.</summary>
		public Vector2D SequentialPosition { get; set; }

		/// <summary>Position with x wrapped into 0..Length.</summary>
		public override Vector2D Position
		{
			get { return new Vector2D (Stage.Wrap (SequentialPosition.X), SequentialPosition.Y); }
			internal set { SequentialPosition = value; }
		}

		/// <summary>Standing on the floor, a rock or a seesaw.</summary>
		public bool IsJumpable { get; internal set; }

		/// <summary>Still sliding on the ground with no direction held.</summary>
		public bool IsSlipping { get; internal set; }

		public bool IsVisible { get; internal set; } = true;

		/// <summary>Facing left.</summary>
		public bool TurnLR { get; internal set; }

		/// <summary>Rock or seesaw she stands on (null on the floor or in the air).</summary>
		internal Obstacle Ground { get; private set; }

		internal Obstacle HeldBird { get; private set; }

		private Vector2D velocity;

		internal Character (Stage stage, XmlElement e) : base (stage, e)
		{
		}

		private static bool IsDown (InputState s) => s == InputState.Push || s == InputState.Hold;

		/// <summary>Vertical overlap with an obstacle, less a margin so that standing on it does not count.</summary>
		private bool Beside (Obstacle o) => Math.Abs (Position.Y - o.Position.Y) < Consts.CharacterHalf.Y + o.Half.Y - 0.01f;

		/// <summary>Her box overlaps a box of the given half size centred at p.</summary>
		internal bool Touches (Vector2D p, Vector2D half) =>
			Math.Abs (Stage.Delta (Position.X, p.X)) < Consts.CharacterHalf.X + half.X && Math.Abs (Position.Y - p.Y) < Consts.CharacterHalf.Y + half.Y;

		internal bool InReach (Obstacle bird)
		{
			float dy = Position.Y - bird.Position.Y;
			return Math.Abs (Stage.Delta (Position.X, bird.Position.X)) <= Consts.BirdReach && dy >= 0 && dy <= Consts.BirdReachHeight;
		}

		internal bool AgainstRock => Stage.Obstacles ("Rock").Any (r => Beside (r) &&
			Math.Abs (Stage.Delta (Position.X, r.Position.X)) <= Consts.CharacterHalf.X + r.Half.X + 0.02f);

		/// <summary>One frame of movement under the input (birds have already flown).</summary>
		internal void Step (Input input, float dt)
		{
			if (!IsDown (input.Z)) HeldBird = null;
			else if (HeldBird == null) HeldBird = Stage.Obstacles ("Bird").FirstOrDefault (InReach);

			if (HeldBird != null)
			{
				var b = HeldBird.Position;
				SequentialPosition = new Vector2D (SequentialPosition.X + Stage.Delta (Position.X, b.X), b.Y + Consts.HangOffset);
				velocity = new Vector2D ();
				Ground = null;
				IsJumpable = IsSlipping = false;
				return;
			}

			int dir = (IsDown (input.Right) ? 1 : 0) - (IsDown (input.Left) ? 1 : 0);
			float vx = velocity.X, vy = velocity.Y;

			if (input.Space == InputState.Push && IsJumpable)
			{
				bool high = Ground?.Kind == "Seesaw";
				vy = -(float) Math.Sqrt (2 * Consts.Gravity * (high ? Consts.HighJumpHeight : Consts.JumpHeight));
				Stage.Notify (high ? "HighJump" : "Jump");
				IsJumpable = false;
			}

			if (dir != 0)
			{
				vx = Math.Max (-Consts.WalkSpeed, Math.Min (Consts.WalkSpeed, vx + dir * Consts.WalkAcceleration * dt));
				TurnLR = dir < 0;
			}
			else
			{
				vx = Math.Sign (vx) * Math.Max (0, Math.Abs (vx) - Consts.SlipDeceleration * dt);
			}

			// Horizontal: rocks are solid; pushed from the ground they roll ahead of her.
			float x = SequentialPosition.X;
			foreach (var r in Stage.Obstacles ("Rock").Where (Beside))
			{
				float d = Stage.Delta (x + vx * dt, r.Position.X), gap = Consts.CharacterHalf.X + r.Half.X;
				if (Math.Abs (d) >= gap || d * vx <= 0) continue;
				int side = Math.Sign (d);
				if (IsJumpable && dir == side)
				{
					vx = side * Math.Min (Math.Abs (vx), Consts.RockSpeed);
					float push = gap - Math.Abs (Stage.Delta (x + vx * dt, r.Position.X));
					if (push > 0 && Stage.Roll (r, side * push)) continue;
				}
				vx = (Stage.Delta (x, r.Position.X) - side * gap) / dt;
				if (vx * side < 0) vx = 0;
			}
			x += vx * dt;

			// Vertical: gravity, then the highest surface crossed by her feet.
			float feet0 = SequentialPosition.Y + Consts.CharacterHalf.Y;
			float y = SequentialPosition.Y + (vy + Consts.Gravity * dt / 2) * dt;
			vy += Consts.Gravity * dt;
			var was = Ground;
			Ground = null;
			IsJumpable = false;
			if (vy >= 0)
			{
				float feet = y + Consts.CharacterHalf.Y;
				float? top = null;
				bool overWater = Stage.Obstacles ("Water").Any (w => Math.Abs (Stage.Delta (w.Position.X, x)) < w.Half.X);
				if (!overWater && feet0 <= Consts.FloorY + 0.01f && feet >= Consts.FloorY) top = Consts.FloorY;
				foreach (var o in Stage.Obstacles ("Rock").Concat (Stage.Obstacles ("Seesaw")))
				{
					var s = o.Surface (x);
					float tolerance = o.Kind == "Seesaw" ? 0.25f : 0.01f;
					if (s == null || feet0 > s + tolerance || (feet < s && o != was) || (top != null && s >= top)) continue;
					top = s;
					Ground = o;
				}
				if (top != null)
				{
					y = top.Value - Consts.CharacterHalf.Y;
					vy = 0;
					IsJumpable = true;
				}
			}

			velocity = new Vector2D (vx, vy);
			SequentialPosition = new Vector2D (x, y);
			IsSlipping = IsJumpable && dir == 0 && Math.Abs (vx) > Consts.Epsilon;
		}
	}
}

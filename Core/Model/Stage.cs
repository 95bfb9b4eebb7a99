using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace FairyScroll.Core.Model
{
	/// <summary>
	/// One stage: its objects, the clock and the rules that run them, one frame per Update.
	/// </summary>
	public class Stage
	{
		public float Length { get; private set; }
		public string BGM { get; private set; }
		public string TextureSet { get; private set; }

		/// <summary>Objects in file order.</summary>
		public IEnumerable<Object> Objects => objects;

		public Character Character { get; private set; }

		/// <summary>Frames left.</summary>
		public int CurrentTime { get; private set; }

		/// <summary>Set by the GUI to run the goal sequence.</summary>
		public bool GoalMode { get; set; }

		public bool IsAtDoor { get; private set; }

		/// <summary>1 at the door, 2 against a rock, 3 with a bird in reach or held, 0 otherwise, -1 after the goal sequence.</summary>
		public int CommandHelperID { get; private set; }

		/// <summary>Sound and state events, named as the GUI switches on them.</summary>
		public event Action<string> NotifyEvent;

		private readonly List<Object> objects = new List<Object> ();
		private readonly int fps;
		private bool dead, warned;
		private int goalFrame = -1;
		private Obstacle goalDoor;

		public Stage (int id)
		{
			var root = Data.Files [$"Stage{id:D2}"];
			fps = Data.FPS;
			Length = float.Parse (root.GetAttribute ("Length"), CultureInfo.InvariantCulture);
			BGM = root.GetAttribute ("BGM");
			TextureSet = root.GetAttribute ("TextureSet");
			CurrentTime = (int) (float.Parse (root.GetAttribute ("TimeLimit"), CultureInfo.InvariantCulture) * fps);
			foreach (var e in root.ChildNodes.OfType<XmlElement> ())
			{
				Object o;
				switch (e.Name)
				{
					case "Background": o = new Background (this, e); break;
					case "Character": o = Character = new Character (this, e); break;
					case "Obstacle": o = new Obstacle (this, e); break;
					case "Scenery": o = new Scenery (this, e); break;
					case "Item": o = new Item (this, e); break;
					default: throw new NotSupportedException (e.Name);
				}
				objects.Add (o);
			}
		}

		/// <summary>Wraps x into 0..Length.</summary>
		public float Wrap (float x)
		{
			x %= Length;
			return x < 0 ? x + Length : x;
		}

		/// <summary>Signed distance from x to x2 the short way round the loop.</summary>
		public float Delta (float x, float x2)
		{
			float d = Wrap (x2 - x);
			return d > Length / 2 ? d - Length : d;
		}

		internal IEnumerable<Obstacle> Obstacles (string kind) => objects.OfType<Obstacle> ().Where (o => o.Kind == kind);

		internal void Notify (string name) => NotifyEvent?.Invoke (name);

		/// <summary>Rolls a rock by dx unless another rock is in the way.</summary>
		internal bool Roll (Obstacle rock, float dx)
		{
			float x = rock.Position.X + dx;
			if (Obstacles ("Rock").Any (r => r != rock && Math.Abs (Delta (x, r.Position.X)) < rock.Half.X + r.Half.X &&
				Math.Abs (rock.Position.Y - r.Position.Y) < rock.Half.Y + r.Half.Y - 0.01f)) return false;
			rock.MoveX (dx);
			rock.Angle += (float) (dx / rock.Half.Y * 180 / Math.PI);
			rock.Moved = true;
			return true;
		}

		public void Update (Input input)
		{
			if (!dead)
			{
				if (GoalMode) UpdateGoal ();
				else if (--CurrentTime <= 0) Die ("CharacterDead");
				else Step (input);
			}
			foreach (var o in objects) o.RaiseUpdate ();
		}

		private void Die (string name)
		{
			dead = true;
			Notify (name);
		}

		private void Step (Input input)
		{
			if (!warned && CurrentTime <= Consts.WarningSeconds * fps)
			{
				warned = true;
				Notify ("TimeLimitWarning");
			}

			float dt = 1f / fps;
			foreach (var b in Obstacles ("Bird")) b.Fly (dt);
			var ch = Character;
			ch.Step (input, dt);
			foreach (var s in Obstacles ("Seesaw")) s.Tilt (dt);
			foreach (var r in Obstacles ("Rock"))
			{
				if (r.Moved != r.Rolling) Notify (r.Moved ? "RollingStart" : "RollingStop");
				r.Rolling = r.Moved;
				r.Moved = false;
			}

			if (Obstacles ("Spike").Any (s => ch.Touches (s.Position, s.Half))) Die ("CharacterDead3");
			else if (ch.Position.Y + Consts.CharacterHalf.Y > Consts.FloorY + Consts.DrownDepth) Die ("CharacterDead2");

			foreach (var i in objects.OfType<Item> ().Where (i => i.IsExist && ch.Touches (i.Position, Consts.ItemHalf))) i.IsExist = false;

			IsAtDoor = ch.IsJumpable && Obstacles ("Door").Any (d => ch.Touches (d.Position, d.Half));
			CommandHelperID = ch.HeldBird != null ? 3 : IsAtDoor ? 1 : ch.AgainstRock ? 2 : Obstacles ("Bird").Any (ch.InReach) ? 3 : 0;
		}

		/// <summary>Return0, she walks in at the nearest door, Return1 as she vanishes, Return2, then helper -1.</summary>
		private void UpdateGoal ()
		{
			int w = Consts.GoalStepFrames;
			var ch = Character;
			if (++goalFrame == 0)
			{
				goalDoor = Obstacles ("Door").OrderBy (d => Math.Abs (Delta (ch.Position.X, d.Position.X))).FirstOrDefault ();
				Notify ("Return0");
			}
			if (goalFrame < w && goalDoor != null)
			{
				float dx = Delta (ch.Position.X, goalDoor.Position.X) / (w - goalFrame);
				ch.SequentialPosition += new Vector2D (dx, 0);
			}
			if (goalFrame == w)
			{
				ch.IsVisible = false;
				Notify ("Return1");
			}
			if (goalFrame == 2 * w) Notify ("Return2");
			if (goalFrame == 3 * w) CommandHelperID = -1;
		}
	}
}

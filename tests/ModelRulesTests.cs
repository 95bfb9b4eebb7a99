/*
 * Tests game-model rules in-process on a stage built from XML. Make registers that stage with
 * Data.Initalize and hooks the stage's events into a shared list. Each test then steps
 * Stage.Update frame by frame with chosen key states. The tests check positions, flags and the
 * order of event names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using FairyScroll.Core;
using FairyScroll.Core.Model;
using Xunit;

namespace FairyScroll.Tests
{
	/// <summary>
	/// Rules of the game model, each driven on a small stage built here with made-up input.
	/// Core.Data is static, so anything else that calls Data.Initalize in-process should join this collection.
	/// </summary>
	[Collection ("Core.Data")]
	public class ModelRulesTests
	{
		/// <summary>
		/// Push is the first frame of a press and Hold is a key kept down; jumps start only on
		/// Push.
		/// </summary>
		const InputState P = InputState.Push, H = InputState.Hold;

		/// <summary>
		/// Every event name raised so far, in order. Make adds to this list without clearing it, so
		/// a test that builds a second stage either clears the list first or checks only the newest
		/// entries.
		/// </summary>
		readonly List<string> events = new List<string> ();

		/// <summary>
		/// The stage is registered as Stage07 and opened as stage 7, so the key and number must
		/// agree. The 60 given to Initalize is frames per second: a timeLimit of 11 becomes a
		/// CurrentTime of 660.
		/// </summary>
		Stage Make (string children, int timeLimit = 90, float length = 40)
		{
			var doc = new XmlDocument ();
			doc.LoadXml ($"<Stage TextureSet=\"Forest\" UnlockBorder=\"0\" BGM=\"Stage1\" Length=\"{length}\" TimeLimit=\"{timeLimit}\">" +
				$"<Background Name=\"Forest\"/>{children}</Stage>");
			Data.Initalize (60, new ReadOnlyDictionary<string, XmlElement> (new Dictionary<string, XmlElement> { ["Stage07"] = doc.DocumentElement }));
			var stage = new Stage (7);
			stage.NotifyEvent += events.Add;
			return stage;
		}

		/// <summary>
		/// A y of 2.5 is where she stands on the floor of this stage; y grows downward, so passing
		/// 0 drops her from above.
		/// </summary>
		static string Ch (float x, float y = 2.5f) => $"<Character Position=\"{x},{y}\"/>";

		static string Ob (string kind, string pos, string more = "") => $"<Obstacle Kind=\"{kind}\" TextureName=\"{kind}\" Position=\"{pos}\" {more}/>";

		/// <summary>
		/// Keys left out keep the enum's zero value, which these tests treat as released.
		/// </summary>
		static Input In (InputState right = 0, InputState left = 0, InputState space = 0, InputState z = 0) =>
			new Input { Right = right, Left = left, Space = space, Z = z };

		static void Run (Stage s, int frames, Input input = null)
		{
			// A null input gives her a fresh empty input on every frame.
			for (int i = 0; i < frames; i ++) s.Update (input ?? In ());
		}

		/// <summary>Runs until the condition holds, at most max frames; returns the frames run.</summary>
		static int RunUntil (Stage s, Func<bool> done, Input input = null, int max = 600)
		{
			int n = 0;
			while (!done () && n < max) { s.Update (input ?? In ()); n ++; }
			Assert.True (done (), "condition not reached");
			return n;
		}

		[Fact]
		public void TimeRunsOut_WarnsAt10s_DiesAt0_ThenNothingMoves ()
		{
			var s = Make (Ch (2), timeLimit: 11);
			Assert.Equal (660, s.CurrentTime);
			// 660 frames minus 60 leaves 600, which is 10 s, so the warning comes on frame 60 and
			// not before. Another 600 frames reach 0 and death.
			Run (s, 59);
			Assert.Empty (events);
			Run (s, 1);
			Assert.Equal (new [] { "TimeLimitWarning" }, events);
			Run (s, 599);
			Assert.Single (events);
			Run (s, 1);
			Assert.Equal (new [] { "TimeLimitWarning", "CharacterDead" }, events);

			int updates = 0;
			s.Character.OnUpdate += () => updates ++;
			var p = s.Character.SequentialPosition;
			// After death, OnUpdate still fires on every frame, but held input no longer moves her
			// and the clock stays at 0.
			Run (s, 30, In (right: H));
			Assert.Equal (p, s.Character.SequentialPosition);
			Assert.Equal (0, s.CurrentTime);
			Assert.Equal (30, updates);
			Assert.Equal (2, events.Count);
		}

		[Fact]
		public void Walking_Accelerates_Slips_AndTurns ()
		{
			var s = Make (Ch (2));
			var c = s.Character;
			Run (s, 5);
			Assert.True (c.IsJumpable);
			Assert.Equal (2.5f, c.Position.Y);

			// Thirty held frames bring her to full speed, so one more frame moves her exactly
			// WalkSpeed divided by 60.
			Run (s, 30, In (right: H));
			float x = c.SequentialPosition.X;
			Run (s, 1, In (right: H));
			Assert.Equal (Consts.WalkSpeed / 60, c.SequentialPosition.X - x, 4);
			Assert.False (c.TurnLR);

			// Releasing the key starts a slide of 10 to 30 frames, after which she stays still. A
			// Push to the left turns her and moves her on that same frame.
			Run (s, 1);
			Assert.True (c.IsSlipping);
			int slide = RunUntil (s, () => !c.IsSlipping);
			Assert.InRange (slide, 10, 30);
			x = c.SequentialPosition.X;
			Run (s, 5);
			Assert.Equal (x, c.SequentialPosition.X);

			Run (s, 1, In (left: P));
			Assert.True (c.TurnLR);
			Assert.True (c.SequentialPosition.X < x);
		}

		[Fact]
		public void Falling_LandsOnFloor_AndSpacePushJumps ()
		{
			var s = Make (Ch (2, 0));
			var c = s.Character;
			Run (s, 1);
			Assert.False (c.IsJumpable);
			Assert.True (c.Position.Y > 0);
			RunUntil (s, () => c.IsJumpable);
			Assert.Equal (2.5f, c.Position.Y, 3);

			// A Hold left over from before counts as no jump; only a Push does. Because y grows
			// downward, the smallest y is the top of the jump.
			Run (s, 1, In (space: H));
			Assert.Empty (events);
			Run (s, 1, In (space: P));
			Assert.Equal (new [] { "Jump" }, events);
			float top = c.Position.Y;
			while (! c.IsJumpable) { s.Update (In (space: H)); top = Math.Min (top, c.Position.Y); }
			Assert.Equal (2.5f - Consts.JumpHeight, top, 1);
			// Holding Space after landing does not jump again.
			Run (s, 10, In (space: H));
			Assert.Single (events);
		}

		[Fact]
		public void Rock_RollsSlowerThanAWalk_WhilePushed_WithHelper2 ()
		{
			var s = Make (Ch (2) + Ob ("Rock", "4,2.5"));
			var c = s.Character;
			var rock = s.Objects.OfType<Obstacle> ().Single ();
			RunUntil (s, () => events.Contains ("RollingStart"), In (right: H));
			Assert.Equal (2, s.CommandHelperID);
			// Sixty frames of pushing move the rock RockSpeed, so that speed is per second. She
			// stays 0.75 behind the rock's x.
			Run (s, 60, In (right: H));
			Assert.Equal (Consts.RockSpeed, rock.Position.X - 4, 0);
			Assert.Equal (rock.Position.X - 0.75f, c.Position.X, 3);
			Assert.NotEqual (0, rock.Angle);
			Assert.True (c.IsJumpable);

			// One frame without input stops the roll, and the rock then keeps its place. The
			// helper id stays at 2.
			Run (s, 1);
			Assert.Equal (new [] { "RollingStart", "RollingStop" }, events);
			float rx = rock.Position.X;
			Run (s, 30);
			Assert.Equal (rx, rock.Position.X);
			Assert.Equal (2, s.CommandHelperID);
		}

		[Fact]
		public void Rock_IsSolidInTheAir_AndCarriesHerOnTop ()
		{
			var s = Make (Ch (2, 1.9f) + Ob ("Rock", "3.2,2.5"));
			var c = s.Character;
			var rock = s.Objects.OfType<Obstacle> ().Single ();
			// Coming in from the air, she is blocked at 3.2 minus 0.75 and the rock does not roll.
			RunUntil (s, () => c.IsJumpable, In (right: H));
			Assert.Equal (2.45f, c.Position.X, 3);
			Assert.Equal (3.2f, rock.Position.X);

			// This Make reuses the shared events list without clearing it, hence the checks on the
			// last entry only. Dropped onto the rock, she lands at 1.5, one unit above the floor.
			s = Make (Ch (3.5f, 0) + Ob ("Rock", "3.2,2.5"));
			c = s.Character;
			RunUntil (s, () => c.IsJumpable);
			Assert.Equal (1.5f, c.Position.Y, 3);
			Run (s, 1, In (space: P));
			Assert.Equal ("Jump", events.Last ());
			RunUntil (s, () => c.IsJumpable, In (left: H));
			Assert.Equal (2.5f, c.Position.Y, 3);
			Assert.DoesNotContain ("RollingStart", events);
		}

		[Fact]
		public void Seesaw_TiltsTowardHer_HighJumps_AndSpringsBack ()
		{
			// The seesaw is at x 6 and she drops at 7 onto its right side. Landing starts the
			// tilt, which reaches SeesawTilt within 20 frames.
			var s = Make (Ch (7, 0) + Ob ("Seesaw", "6,2.6"));
			var c = s.Character;
			var saw = s.Objects.OfType<Obstacle> ().Single ();
			RunUntil (s, () => c.IsJumpable);
			Assert.Equal (new [] { "SeesawStart" }, events);
			Run (s, 20);
			Assert.Equal (Consts.SeesawTilt, saw.Angle);
			Assert.True (c.IsJumpable);
			Assert.True (c.Position.Y > 2.6f - 0.125f - 0.5f);

			float start = c.Position.Y, top = start;
			// HighJump and SeesawStop come on the same frame as the Push. Landing on the seesaw
			// again raises SeesawStart.
			Run (s, 1, In (space: P));
			Assert.Equal (new [] { "SeesawStart", "HighJump", "SeesawStop" }, events);
			while (! c.IsJumpable) { s.Update (In ()); top = Math.Min (top, c.Position.Y); }
			Assert.Equal (start - Consts.HighJumpHeight, top, 1);
			Assert.Equal ("SeesawStart", events.Last ());

			// With her off it in the air, the seesaw springs back to 0 within 20 frames.
			Run (s, 1, In (space: P));
			Run (s, 20);
			Assert.Equal (0, saw.Angle);
		}

		[Fact]
		public void Bird_CriesAtTurns_AndCarriesHerWhileZIsHeld ()
		{
			var s = Make (Ch (12) + Ob ("Bird", "10,1.2", "Range=\"4\""));
			var c = s.Character;
			var bird = s.Objects.OfType<Obstacle> ().Single ();
			// Helper 3 appears once the bird flying between x 10 and 14 nears her at x 12, which
			// happens at about x 11.2.
			RunUntil (s, () => s.CommandHelperID == 3);
			Assert.InRange (bird.Position.X, 11.2f, 11.3f);
			Assert.False (bird.TurnLR);

			Run (s, 1, In (z: H));
			Assert.Equal (3, s.CommandHelperID);
			// Each turn of the bird raises a cry named after its new direction; here BirdR comes
			// with TurnLR turning true.
			RunUntil (s, () => events.Any (), In (z: H));
			Assert.Equal (new [] { "BirdR" }, events);
			Assert.True (bird.TurnLR);
			// While Z is held she rides at the bird's x, HangOffset below its y, and she is not
			// jumpable.
			Run (s, 30, In (z: H));
			Assert.Equal (bird.Position.X, c.Position.X, 3);
			Assert.Equal (1.2f + Consts.HangOffset, c.Position.Y, 3);
			Assert.Equal (3, s.CommandHelperID);
			Assert.False (c.IsJumpable);

			// Letting go of Z drops her straight down, so she keeps her x.
			float x = c.Position.X;
			Run (s, 1);
			RunUntil (s, () => c.IsJumpable);
			Assert.Equal (x, c.Position.X, 3);
			RunUntil (s, () => events.Count == 2);
			Assert.Equal ("BirdL", events [1]);
		}

		[Fact]
		public void SpikeAndWater_Kill ()
		{
			var s = Make (Ch (2) + Ob ("Spike", "4,2.75"));
			// Spikes raise CharacterDead3 and water raises CharacterDead2. In both cases she dies
			// before reaching the obstacle's centre, and afterwards held input no longer moves
			// her.
			RunUntil (s, () => events.Any (), In (right: H));
			Assert.Equal (new [] { "CharacterDead3" }, events);
			Assert.True (s.Character.Position.X < 3.3f);
			var p = s.Character.SequentialPosition;
			Run (s, 10, In (right: H));
			Assert.Equal (p, s.Character.SequentialPosition);

			events.Clear ();
			s = Make (Ch (2) + Ob ("Water", "4,3.5"));
			RunUntil (s, () => events.Any (), In (right: H));
			Assert.Equal (new [] { "CharacterDead2" }, events);
			Assert.InRange (s.Character.Position.X, 3.5f, 4.5f);
		}

		[Fact]
		public void Items_SheTouches_StopExisting ()
		{
			// Walking picks up the item at floor height near x 3.5, but the one at y 0 is above
			// her and stays.
			var s = Make (Ch (2) + "<Item Position=\"4,2.5\"/><Item Position=\"4,0\"/>");
			var items = s.Objects.OfType<Item> ().ToArray ();
			RunUntil (s, () => !items [0].IsExist, In (right: H));
			Assert.InRange (s.Character.Position.X, 3.4f, 3.6f);
			Run (s, 30, In (right: H));
			Assert.True (items [1].IsExist);
		}

		[Fact]
		public void Door_SetsIsAtDoor_AndGoalSequenceEndsAtMinus1 ()
		{
			var s = Make (Ch (2) + Ob ("Door", "5,2.25"));
			var c = s.Character;
			// Helper 1 marks the door. A pushed jump clears IsAtDoor while she is in the air, and
			// landing at the door sets it again.
			RunUntil (s, () => s.IsAtDoor, In (right: H));
			Assert.Equal (1, s.CommandHelperID);
			Run (s, 1);
			RunUntil (s, () => !c.IsSlipping);
			Assert.True (s.IsAtDoor);
			Run (s, 2, In (space: P));
			Assert.False (s.IsAtDoor);
			RunUntil (s, () => c.IsJumpable);
			Assert.True (s.IsAtDoor);

			// In goal mode, player input no longer steers her. Return0 comes on the first frame
			// and Return1 when she vanishes at the door's x of 5. Return2 comes when the helper
			// becomes -1, and the clock does not run during this sequence.
			s.GoalMode = true;
			int time = s.CurrentTime;
			events.Clear ();
			Run (s, 1, In (left: H));
			Assert.Equal (new [] { "Return0" }, events);
			int n = RunUntil (s, () => !c.IsVisible, In (left: H));
			Assert.Equal (5, c.Position.X, 3);
			Assert.Equal (new [] { "Return0", "Return1" }, events);
			RunUntil (s, () => s.CommandHelperID == -1, In (left: H));
			Assert.Equal (new [] { "Return0", "Return1", "Return2" }, events);
			Assert.Equal (time, s.CurrentTime);
			Assert.InRange (n, 20, 120);
		}

		[Fact]
		public void Stage_Loops_AndMeasuresTheShortWay ()
		{
			// With a length of 30, the item at 0.3 is taken while she is still past 29.5, because
			// distances are measured the short way across the seam. Position wraps back into the
			// stage while SequentialPosition keeps counting past 30, and walking left wraps it
			// back below 30.
			var s = Make (Ch (29) + "<Item Position=\"0.3,2.5\"/>", length: 30);
			var c = s.Character;
			var item = s.Objects.OfType<Item> ().Single ();
			RunUntil (s, () => !item.IsExist, In (right: H));
			Assert.True (c.Position.X > 29.5f);
			RunUntil (s, () => c.Position.X < 1, In (right: H));
			Assert.True (c.SequentialPosition.X > 30);
			Assert.Equal (c.SequentialPosition.X - 30, c.Position.X, 3);

			RunUntil (s, () => c.Position.X > 29, In (left: H));
			Assert.True (c.SequentialPosition.X < 30);
		}
	}
}

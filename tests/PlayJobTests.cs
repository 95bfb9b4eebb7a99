/*
 * Runs the built program through ProgramRun on scripts that go from the title through the stage
 * selector into stage 1. The tests check the sounds, scenes, texts and screen dumps logged during
 * play, and one reads the saved best score from fs0.sav. One test instead drives the
 * character-part updaters directly on a set of fresh parts.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FairyScroll.Tests
{
	/// <summary>The play jobs on stage 1, each run as its user runs it: the built program on an input script.</summary>
	public class PlayJobTests
	{
		/// <summary>
		/// At the title Space opens the stage selector, and there Space starts stage 1.
		/// </summary>
		const string ToStage1 = ProgramRun.ToTitle + "Space\n70\nSpace\n60\n";
		const string PlayScene = "scene FairyScroll.GUI.Game.Scene";

		[Fact]
		public void WalkingJumpingAndTakingAnItem()
		{
			// Walking right reaches the first item, and a score text starting with 1 shows that
			// she took it.
			var run = new ProgramRun().Start(ToStage1 + "Right 30\nSpace\n120\n");
			int play = run.Index(PlayScene);
			Assert.True(run.Index(@"sound BGM\Stage1", play) > play);
			Assert.True(run.Index(@"sound SE\ItemCapture", play) > play);
			Assert.True(run.Index(@"sound SE\CharacterJump.ogg", play) > play);
			Assert.NotNull(run.LastText("| 1"));
		}

		[Fact]
		public void StandingStillAtTheStartShowsTheIdlePose()
		{
			// Each screen dump holds both legs, so four lines come from two dumps taken 60 apart.
			// If the dumps are identical, the idle pose did not move.
			var run = new ProgramRun().Start(ToStage1 + "10\nscreen\n60\nscreen\n");
			var legs = run.Lines.Where(l => l.Contains(@"Character\Leg.png")).ToArray();
			Assert.Equal(4, legs.Length);
			Assert.Equal(legs.Take(2), legs.Skip(2));
			Assert.Equal(legs[0].Split(',')[1], legs[1].Split(',')[1]);
		}

		[Fact]
		public void HangingFacingLeftKeepsTheLegsWhereThePreviousPoseLeftThem()
		{
			// Ten parts, where the Skirt slot needs the animated kind. The Walk updater sets the
			// legs on frame 30, and the Hold updater, given the same flag on frame 31, must leave
			// them as they were.
			var parts = Enumerable.Range(0, 10).Select(i => i == GUI.Game.CharPart.Skirt ? new GUI.Game.CharacterAnimationPart() : new GUI.Game.CharacterPart()).ToArray();
			new GUI.Game.CharacterPartsUpdaterWalk(null, parts).OnUpdate(true, 30);
			var legs = new[] { parts[GUI.Game.CharPart.RLeg].Position, parts[GUI.Game.CharPart.LLeg].Position };
			var angles = new[] { parts[GUI.Game.CharPart.RLeg].Angle, parts[GUI.Game.CharPart.LLeg].Angle };
			new GUI.Game.CharacterPartsUpdaterHold(null, parts).OnUpdate(true, 31);
			Assert.Equal(legs, new[] { parts[GUI.Game.CharPart.RLeg].Position, parts[GUI.Game.CharPart.LLeg].Position });
			Assert.Equal(angles, new[] { parts[GUI.Game.CharPart.RLeg].Angle, parts[GUI.Game.CharPart.LLeg].Angle });
		}

		[Fact]
		public void PauseResumesAndRestartsAfterYes()
		{
			// Escape pauses and Space picks the first entry, もどる. The second Escape is followed by
			// Down and Space, which choose はじめから, then Up and Space, which answer はい.
			var run = new ProgramRun().Start(ToStage1 + "Escape\n5\nSpace\n5\nRight 10\nEscape\nDown\nSpace\nUp\nSpace\n10\n");
			int pause = run.Index(@"sound SE\Pause");
			Assert.True(pause > run.Index(PlayScene));
			Assert.NotNull(run.LastText("きゅうけい | もどる | はじめから | あきらめる"));
			Assert.NotNull(run.LastText("はじめから？ | はい | いいえ"));
			Assert.True(run.Index(@"sound SE\Pause", pause + 1) > pause);
			// A second play scene logged after the pause shows that the stage restarted.
			Assert.True(run.Index(PlayScene, run.Index(PlayScene) + 1) > pause);
		}

		[Fact]
		public void DeathOpensTheDeathMenuAndRestarts()
		{
			// Walking left round the loop from the start runs into the spikes.
			var run = new ProgramRun().Start(ToStage1 + "Left 240\n10\nSpace\n10\n");
			// CharacterDead3 is the spike death; the death menu then offers a restart, and Space
			// takes it.
			int dead = run.Index(@"sound SE\CharacterDead3");
			Assert.True(dead > run.Index(PlayScene));
			Assert.NotNull(run.LastText("トゲトゲは痛いっ | はじめから | あきらめる"));
			Assert.True(run.Index(PlayScene, dead) > dead);
		}

		[Fact]
		public void GoingHomeShowsTheResultAndSavesTheBest()
		{
			// Z opens the go-home prompt and Space answers はい. A later Space presses OK on the
			// result screen.
			var run = new ProgramRun().Start(ToStage1 + "Right 100\n20\nZ\n5\nSpace\n200\nSpace\n80\n");
			Assert.NotNull(run.LastText("Zキーでおうちに帰る | もう帰る？ | はい | いいえ"));
			int home = run.Index(@"sound SE\Return0");
			Assert.True(home > 0 && run.Index(@"sound SE\Return2", home) > home);
			Assert.NotNull(run.LastText("リザルト | ステージ 1 |          2 | OK"));
			// A bare text line at the end means the result screen left no text drawn after OK.
			Assert.Equal("text", run.Lines.Last(l => l.StartsWith("text")));
			var save = File.ReadAllBytes(Path.Combine(run.Dir, "fs0.sav")).Select(b => (byte)(b ^ 0xff)).ToArray();
			// Bytes 8 to 11, the int after the count and the first slot, hold the best score of 2
			// for stage 1.
			Assert.Equal(2, BitConverter.ToInt32(save, 8));
		}
	}
}

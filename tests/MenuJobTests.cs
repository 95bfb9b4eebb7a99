/*
 * Runs the built program the way a user would, feeding ProgramRun a script of key names and bare
 * numbers that starts from the title screen. Each test then checks the scenes and sounds the run
 * logged, the texts it showed, and the fs.cfg and fs0.sav files left in the run's directory. The
 * constants chain menu moves: ToSettings reaches the settings menu and SaveSettings leaves it by
 * saving.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FairyScroll.Tests
{
	/// <summary>The menus' jobs, each run as its user runs it: the built program on an input script.</summary>
	public class MenuJobTests
	{
		/// <summary>
		/// Down and Space pick the second title entry, which every settings test relies on being
		/// the settings menu.
		/// </summary>
		const string ToSettings = ProgramRun.ToTitle + "Down\nSpace\n70\n";
		/// <summary>
		/// Three Downs reach the row where a plain Space leaves without saving, as the second
		/// settings test does; the Left first moves to the saving choice beside it.
		/// </summary>
		const string SaveSettings = "Down\nDown\nDown\nLeft\nSpace\n70\n";

		[Fact]
		public void StartShowsTheLogoThenTheTitleAndQuitEndsTheProgram()
		{
			// A third title entry, reached with two Downs, quits the program.
			var run = new ProgramRun().Start(ProgramRun.ToTitle + "Down\nDown\nSpace\n100\n");

			int logo = run.Index("scene sollavex.LogoScene");
			int title = run.Index("scene FairyScroll.GUI.Scene.DialogCommon");
			Assert.True(logo >= 0 && title > logo);
			Assert.True(run.Index(@"sound BGM\Title", title) > title);
			Assert.True(run.Index("scene FairyScroll.GUI.Scene.TerminateBuffer", title) > title);
			Assert.Equal(0, run.ExitCode);
			// The config's first line is the version number; the older-config test shows that 3355
			// counts as too old and gets replaced.
			Assert.StartsWith("3356\n", run.File("fs.cfg").Replace("\r", ""));
		}

		[Fact]
		public void SettingsAreSavedAndReadBackAndBackRestoresTheVolumes()
		{
			var run = new ProgramRun().Start(ToSettings + "Left\nLeft\n" + SaveSettings);
			Assert.NotNull(run.LastText("| 090 |"));
			// Each Left takes 5 off the first volume, so two Lefts go 100, 95, 90, while the
			// second volume keeps its default of 100.
			Assert.Equal(new[] { "3356", "90", "100", "2" }, File.ReadAllLines(Path.Combine(run.Dir, "fs.cfg")));

			// Lowered to 85 and then left with "もどる": the next visit shows 90 again, the file is unchanged.
			run.Start(ToSettings + "Left\n" + "Down\nDown\nDown\nSpace\n70\n" + "Down\nSpace\n70\n");
			Assert.NotNull(run.LastText("| 085 |"));
			Assert.Contains("| 090 |", run.Lines.Last(l => l.StartsWith("text ")));
			Assert.Equal("90", File.ReadAllLines(Path.Combine(run.Dir, "fs.cfg"))[1]);
		}

		[Fact]
		public void AConfigOlderThanTheCompatibleVersionIsRewrittenWithDefaults()
		{
			var run = new ProgramRun();
			File.WriteAllLines(Path.Combine(run.Dir, "fs.cfg"), new[] { "3355", "50", "50", "1" });
			run.Start("1\n");
			Assert.Equal(new[] { "3356", "100", "100", "0" }, File.ReadAllLines(Path.Combine(run.Dir, "fs.cfg")));
		}

		[Fact]
		public void VolumesStayWithinZeroAndHundred()
		{
			// The Right from 100 must not give 105. Twenty Lefts then bring the volume down to 0,
			// and the twenty-first would give -05 if the value were not clamped.
			var run = new ProgramRun().Start(ToSettings + "Right\n" + string.Concat(Enumerable.Repeat("Left\n", 21)));
			Assert.DoesNotContain(run.Lines, l => l.Contains("| 105 |") || l.Contains("| -05 |"));
			Assert.NotNull(run.LastText("| 000 |"));
		}

		[Fact]
		public void LockedStagesStayClosedUntilTheSavedTotalReachesTheirBorder()
		{
			const string toSelector = ProgramRun.ToTitle + "Space\n70\n";
			var run = new ProgramRun().Start(toSelector + "Right\nSpace\n70\n");
			Assert.NotNull(run.LastText("ステージ 2"));
			Assert.Equal(-1, run.Index("scene FairyScroll.GUI.Game.Scene"));

			// fs0.sav: the count of stage slots, then one score a slot, every byte inverted.
			var scores = new[] { 7, 0, 50, 0, 0, 0, 0, 0 };
			// The count of 7 is followed by seven slots, and the second slot holds 50, so the
			// saved total reaches stage 2's border. BitConverter writes each int in the host's
			// byte order before every byte is inverted with 0xff.
			File.WriteAllBytes(Path.Combine(run.Dir, "fs0.sav"), scores.SelectMany(System.BitConverter.GetBytes).Select(b => (byte)(b ^ 0xff)).ToArray());
			run.Start(toSelector + "Right\nSpace\n70\n");
			Assert.True(run.Index("scene FairyScroll.GUI.Game.Scene") > 0);
		}

		[Fact]
		public void StageOneStartsThePlaySceneWithItsTimeRunning()
		{
			var run = new ProgramRun().Start(ProgramRun.ToTitle + "Space\n70\nSpace\n200\n");
			Assert.True(run.Index("scene FairyScroll.GUI.Game.Scene") > 0);
			// Keeps the field of each text line that is exactly three digits, taken as the shown
			// time. Two or more distinct values prove the clock changed during play.
			var times = run.Lines.Where(l => l.StartsWith("text ")).Select(l => l.Substring(5).Split('|').Select(t => t.Trim()).FirstOrDefault(t => t.Length == 3 && t.All(char.IsDigit))).Where(t => t != null).Distinct().ToList();
			Assert.True(times.Count >= 2);
		}

		[Fact]
		public void APs4PadIsDetectedAndDrivesTheMenus()
		{
			// The pad script mirrors the keyboard one: Button16 acts as Down, Button1 as Space and
			// Axis0=-1 as Left. One Left gives 95 before the save.
			var run = new ProgramRun().Start(ProgramRun.ToTitle + "Button16\nButton1\n70\nAxis0=-1\nButton16\nButton16\nButton16\nAxis0=-1\nButton1\n70\n", "Wireless Controller,6,18");
			Assert.Contains("Controller:PS4", run.Lines);
			Assert.NotNull(run.LastText("| 095 |"));
			Assert.Equal(new[] { "3356", "95", "100", "1" }, File.ReadAllLines(Path.Combine(run.Dir, "fs.cfg")));
		}
	}
}

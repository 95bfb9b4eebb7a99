using System.Linq;
using Xunit;

namespace FairyScroll.Tests
{
	public class EditorRunTests
	{
		[Fact]
		public void TheEditorPicksReloadsAndZoomsInStageZero()
		{
			var run = ProgramRun.EditorPart().Start("30\nClick=880,560\nClick=760,560\nClick=1040,520\nEnter\nRight 20\n30\nscreen\nJ\n5\nX\n5\nscreen\n", null, "0");

			Assert.Equal(new[] { "target Obstacle 5,2.5", "target Item 3.5,2.5", "target Scenery 7,2", "target Character 2,2.5" }, run.Lines.Where(l => l.StartsWith("target")));
			Assert.Contains(run.Lines, l => l.StartsWith("text 0 | 1 | 2 | 3"));
			// The camera follows her: the rock stands at the same place on screen before and after
			// the reload, and away from where it stood at the start.
			var rock = run.Lines.Where(l => l.StartsWith(@"draw Stage Obstacle Texture\Forest\Rock.png")).ToList();
			Assert.Equal(2, rock.Count);
			Assert.Equal(rock[0], rock[1]);
			Assert.DoesNotContain(" 880,", rock[0]);
			var hair = run.Lines.Where(l => l.StartsWith(@"draw Stage CharacterPart Texture\Character\Hair.png")).ToList();
			Assert.EndsWith("x0.5,0.5", hair[0]);
			Assert.EndsWith("x1,1", hair[1]);
			Assert.Equal("terminated True", run.Lines.Last(l => l.Length > 0));
		}
	}
}

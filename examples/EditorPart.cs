using System;
using FairyScroll.GUI;

/// <summary>
/// The stage editor's part in the stage editor run: prints each model object the game hands
/// back and opens the stage whose id is the first argument.
/// </summary>
static class EditorPart
{
	static void Main(string[] args)
	{
		StageEditRun.RefreshTarget = o => Console.WriteLine($"target {o.Type} {o.Position.X},{o.Position.Y}");
		StageEditRun.StartByEditor(int.Parse(args[0]));
		Console.WriteLine("terminated " + StageEditRun.IsTerminated);
	}
}

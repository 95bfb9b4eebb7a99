/*
 * Runs a single stage directly from the editor, reading assets from loose resource folders instead
 * of packages. The Conditional attribute drops calls to StartByEditor from builds without DEBUG.
 * Pressing Enter passes the model's second object to RefreshTarget. Clearing IsContinue from
 * outside ends the loop, and IsTerminated is set once the engine has shut down.
 */
using asd;
using FairyScroll.Core.Model;
using System;
using System.Linq;
using GUI = FairyScroll.GUI;

namespace FairyScroll.GUI
{
	public static class StageEditRun
	{
		public static Action<Core.Model.Object> RefreshTarget;
		public static bool IsContinue = true;
		public static bool IsTerminated = false;

		[System.Diagnostics.Conditional("DEBUG")]
		public static void StartByEditor(int stageID)
		{
			ConfigData.Load();

			var option = new EngineOption()
			{
				ColorSpace = ColorSpaceType.LinearSpace
			};

			asd.Engine.Initialize(Core.Consts.ProductTitle, Consts.ScreenSizeI.X, Consts.ScreenSizeI.Y, option);

			asd.Engine.File.AddRootDirectory(@"..\Resources\");
			asd.Engine.File.AddRootDirectory(@"..\Resources2\");
			asd.Engine.ProfilerIsVisible = true;

			Resources.Initialize();
			Core.Data.Initalize(asd.Engine.TargetFPS, Resources.Data);

			var scene = new Game.Scene(stageID);
			asd.Engine.ChangeScene(scene);

			while (asd.Engine.DoEvents() && GUI.StageEditRun.IsContinue)
			{
				if (asd.Engine.Keyboard.GetKeyState(Keys.Enter) == KeyState.Push)
					RefreshTarget(scene.Model.Objects.ElementAt(1));

				asd.Engine.Update();
			}

			asd.Engine.Terminate();
			IsTerminated = true;
		}
	}
}

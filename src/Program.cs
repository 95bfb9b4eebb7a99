/*
 * Loads settings, then runs the engine in a loop that repeats while Helper.RequireRestart is set,
 * so setting that flag restarts the game with a fresh engine. Each pass mounts the resource
 * packages, loads resources and core data, and shows a logo scene that leads to the title layer.
 */
namespace FairyScroll.GUI
{
	public class Program
	{
		static void Main(string[] args)
		{
			const string updateVer = " Update 1";
            ConfigData.Load();

            Helper.RequireRestart = true;
			while (Helper.RequireRestart)
			{
				Helper.RequireRestart = false;
				var option = new asd.EngineOption()
				{
					ColorSpace = asd.ColorSpaceType.LinearSpace
				};

				// If initialization fails, an error dialog is shown and the program exits without
				// retrying.
				if (!asd.Engine.Initialize(Core.Consts.ProductTitle + updateVer, Consts.ScreenSizeI.X, Consts.ScreenSizeI.Y, option))
				{
					System.Windows.Forms.MessageBox.Show(Texts.InitializeErrorText, Texts.InitializeErrorCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					asd.Engine.Terminate();
					return;
				}

				asd.Engine.File.AddRootPackageWithPassword("Resources.pack", "PACKAGE_PASSWORD");
				asd.Engine.File.AddRootPackageWithPassword("Resources2.pack", "PACKAGE_PASSWORD");

				Resources.Initialize();
				Core.Data.Initalize(asd.Engine.TargetFPS, Resources.Data);

				var initialScene = new Scene.DialogCommon();
				initialScene.ChangeLayer(new Layer.Title());

				asd.Engine.ChangeScene(new sollavex.LogoScene(initialScene, 1.0f));

				while (asd.Engine.DoEvents()) asd.Engine.Update();

				asd.Engine.Terminate();
			}
		}
	}
}

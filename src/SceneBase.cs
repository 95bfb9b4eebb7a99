/*
 * A scene base that starts at most one fade transition per instance, because IsTransiting is only
 * ever set to true.
 */
namespace FairyScroll.GUI
{
	internal class SceneBase : asd.Scene
	{
		public SceneBase()
		{
			
		}

		public bool IsTransiting { get; private set; } = false;

		public bool TransitTo(asd.Scene scene)
		{
			if (IsTransiting)
				return false;

			asd.Engine.ChangeSceneWithTransition(scene, Helper.GetDefaultTransition());
			IsTransiting = true;

			return true;
		}
	}
}

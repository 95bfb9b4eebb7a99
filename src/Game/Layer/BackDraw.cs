/*
 * Layer with its own camera that tracks the character horizontally: each frame the view is a
 * screen-sized rectangle centred on the character's sequential X position, with Y fixed at 0.
 */
using asd;
using FairyScroll.GUI.Game.Layer;

namespace FairyScroll.GUI.Game.Layer {
internal class BackDraw : Layer2D {
  public CameraObject2D Camera { get; private set; }
  protected override void OnAdded() {
    Camera = new CameraObject2D{ Dst = new RectI(new Vector2DI(0,0), Consts.ScreenSizeI), TextureFilterType = TextureFilterType.Nearest };
    AddObject(Camera);
  }

  protected override void OnUpdating() {
    var TargetPos = new Vector2DF( (Scene as Scene).Model.Character.SequentialPosition.RatioVector().X,0 );
    Camera.Src = new RectF(TargetPos - Consts.ScreenSizeF/2, Consts.ScreenSizeF).ToI();
  }
}
}

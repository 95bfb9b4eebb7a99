/*
 * Main play layer: a camera centred on the character's X with Y at 0, a looping stage, and an
 * IsActive switch that turns updating on or off for every texture object in the layer.
 */
using asd;
using FairyScroll.GUI.Game;
using System;
using System.Linq;

namespace FairyScroll.GUI.Game.Layer {
internal class Stage : Layer2D {
  private bool _isactive;
  public bool IsActive{
    get{return _isactive;}
    set{
      _isactive = value;
      foreach(var o in Objects.Where(x => x is TextureObject2D)) o.IsUpdated = value;
    }
  }
  public CameraObject2D Camera { get; private set; }

  protected override void OnAdded() {
    Camera = new CameraObject2D { Dst = new RectI(new Vector2DI(0, 0), Consts.ScreenSizeI), TextureFilterType = TextureFilterType.Nearest };
    AddObject(Camera);
  }

  protected override void OnUpdating() {
    var model = (Scene as Scene).Model;
    var ch    = (Scene as Scene).Character;
    var TargetPos = new Vector2DF(ch.Position.X,0);
    Camera.Src = new RectF(TargetPos - Consts.ScreenSizeF/2, Consts.ScreenSizeF).ToI();
    float Left  = Helper.RatioVector(12,0).X;
    float Right = Helper.RatioVector(model.Length - 12,0).X;
    var stageLength = Helper.RatioVector(model.Length, 0);
    foreach (var o in Objects.OfType<Object>()) {
      // Within 12 units of either end, objects near the other end are shifted by one stage length:
      // for Length 100, a character at 5 moves an object at 95 to -5, and a character past 88
      // moves objects under 12 forward by 100.
      if(ch.Position.X < Left && o.Position.X > Right) o.Position -= stageLength;
      else if(ch.Position.X > Right && o.Position.X < Left) o.Position += stageLength;
    }
  }
}
}

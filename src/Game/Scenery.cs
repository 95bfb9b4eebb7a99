/*
 * Decorative stage sprite that mirrors its model: every update it copies the model's position,
 * rounded to whole pixels, and refreshes its animated texture, angle, scale and drawing priority
 * from the model.
 */
using asd;
using FairyScroll.Core.Model;
namespace FairyScroll.GUI.Game {
internal class Scenery : Object {
  /// <summary>
  /// Random start keeps sprites out of step.
  /// </summary>
  private int AniCount = Helper.GetRand(0,1000);

  public FairyScroll.Core.Model.Scenery Model { get; private set; }
  public Scenery(FairyScroll.Core.Model.Scenery model) {
    Model   = model;
    TextureFilterType = TextureFilterType.Nearest;
  }

  public override void Update() {
    //Pixel perfect over update
    Position = Helper.PositionRound(Model.Position.RatioVector());
  }

  protected override void OnUpdate() {
    UpdateTexture();
  }

  private void UpdateTexture() {
    Texture = Helper.UpdateTexture(Model.Stage.TextureSet, Model.TextureName, AniCount++);
    CenterPosition = Texture.Size.To2DF()/2;
    Scale = Consts.Scale;
    Angle = Model.Angle;
    DrawingPriority = Model.DrawingPriority;
  }
}
}

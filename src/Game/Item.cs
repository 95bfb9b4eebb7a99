/*
 * Draws one collectible item and plays its pickup animation. While the model says the item exists,
 * the sprite follows the model's position and animates. Once the model drops the item, the sprite
 * moves from the stage layer into the scene's indicator layer, swells, then glides and shrinks
 * toward the gathered-item icon. On arrival it is hidden and stops updating. It stays in the
 * indicator layer, where the item counter counts it.
 */
using asd;
using FairyScroll.Core.Model;


using FairyScroll.GUI.Game.Layer;

namespace FairyScroll.GUI.Game {
internal enum ItemStatus { Exist, Effect, Absorb, Gathered };
internal class Item : Object{
  /// <summary>
  /// Random start so items do not animate in step.
  /// </summary>
  private int AniCount = Helper.GetRand(0,1000);

  public FairyScroll.Core.Model.Item Model { get; private set; }
  public ItemStatus Status { get; private set; }
  public Item(FairyScroll.Core.Model.Item model) {
    Model   = model;
    TextureFilterType = TextureFilterType.Nearest;
  }

  public override void Update() {
    //Cameraで設定しとるのでNext前にやると多分ずれる
    switch (Status) {
     case ItemStatus.Exist :
      Position = Model.Position.RatioVector();
      break;
     default :
      break;
    }
  }

  protected override void OnUpdate() {
    switch (Status) {
     case ItemStatus.Exist :
      UpdateTexture();
      if (!Model.IsExist) {
        Status = ItemStatus.Effect;
        // Removing the stage camera's offset keeps the item at the same on-screen spot once the
        // indicator layer draws it.
        Position -= (Layer as FairyScroll.GUI.Game.Layer.Stage).Camera.Src.Position.To2DF();
        var indicator = (Scene as Scene).LayerIndicator;
        Layer.RemoveObject(this);
        indicator.AddObject(this);
        SoundManager.PlaySE(Resources.SE["ItemCapture"]);
      }
      break;
     case ItemStatus.Effect :
      Scale += 0.01f * Consts.Scale;
      if (Scale.X > Consts.Scale.X * 1.3f) {
        Status = ItemStatus.Absorb;
      }
      break;
     case ItemStatus.Absorb :
      // Each frame covers a tenth of the remaining distance, so the glide slows as it nears the
      // icon; it ends once a step is under one pixel.
      var diff = (Consts.GatheredItemPos.RatioVector() - Position) / 10;
      Position += diff;
      if (Scale.X > Consts.Scale.X * 1.0f) {
        Scale -= 0.01f * Consts.Scale;
        CenterPosition = Texture.Size.To2DF() * (Scale.X - Consts.Scale.X * 1.0f) / 2;
      }
      if (diff.SquaredLength < 1) {
        Status = ItemStatus.Gathered;
        IsDrawn   = false;
        IsUpdated = false;
      }
      break;
    }
  }

  private void UpdateTexture() {
    Texture = Helper.UpdateTexture(Model.Stage.TextureSet,"Item",AniCount++);
    CenterPosition = Texture.Size.To2DF()/2;
    Scale = Consts.Scale;
    DrawingPriority = Model.DrawingPriority;
  }
}
}

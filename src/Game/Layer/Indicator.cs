/*
 * Heads-up display drawn over the stage, with a time counter, an item count and a line of command
 * help. OnAdded reads the scene's model for the item texture, so the layer must already belong to
 * a Scene when it is added. Each frame OnUpdating refreshes the three texts from the model and
 * from the items that have finished their pickup animation in this layer.
 */
using asd;
using FairyScroll.Core.Model;
using FairyScroll.GUI.Game;
using FairyScroll.GUI.Game.Layer;
using System.Linq;

namespace FairyScroll.GUI.Game.Layer {
  internal class Indicator : Layer2D {
    private TextureObject2D ItemIcon;
    private TextObject2D    ItemCount;
    private TextureObject2D TimeIcon;
    private TextObject2D    TimeCount;
    private TextObject2D    CommandHelper;

    protected override void OnAdded() {
      TimeIcon = new TextureObject2D() {
        Texture = Resources.Texture["TimeIcon"], TextureFilterType = TextureFilterType.Nearest,
        Position = Helper.RatioVector( 7  , 0.3f), Scale = Consts.Scale
      };
      AddObject(TimeIcon);
      TimeCount = new TextObject2D {
        Font = Resources.Font["himaji2"], TextureFilterType = TextureFilterType.Nearest,
        Color= Helper.Color(Consts.TextColors[0]), Position = Helper.RatioVector( 7.5f, 0.3f), Scale = Consts.Scale
      };
      AddObject(TimeCount);
      ItemIcon = new TextureObject2D() {
        Texture = Helper.UpdateTexture((Scene as Scene).Model.TextureSet,"Item",0), TextureFilterType = TextureFilterType.Nearest,
        Position = Helper.RatioVector( Consts.GatheredItemPos), Scale = Consts.Scale
      };
      AddObject(ItemIcon);
      ItemCount = new TextObject2D {
        Font = Resources.Font["himaji2"], TextureFilterType = TextureFilterType.Nearest,
        Color= Helper.Color(Consts.TextColors[0]), Position = Helper.RatioVector( Consts.GatheredItemPos + new Vector2DF(0.8f,0)), Scale = Consts.Scale
      };
      AddObject(ItemCount);
      CommandHelper = new TextObject2D {
        Font = Resources.Font["himaji2"], TextureFilterType = TextureFilterType.Nearest,
        Color = Helper.Color(Consts.TextColors[0]),
        Text = "123456789",
        Position = Helper.RatioVector(9f, 0.3f), Scale = Consts.Scale
      };
      AddObject(CommandHelper);
    }

    protected override void OnUpdating() {
      var model = (Scene as Scene).Model;
      var items = Objects.OfType<Item>();
      // Item sprites are moved into this layer when picked up; only those that reached Gathered
      // are counted.
      ItemCount.Text = items.Count(x => x.Status == ItemStatus.Gathered).ToString();
      var time = model.CurrentTime / Engine.TargetFPS;
      if (time > 0 && !model.GoalMode) {
        // D3 pads to three digits, e.g. 7 becomes 007; the timer stops changing once goal mode
        // starts or while time is 0.
        TimeCount.Text = $"{time:D3}";
      }
      string[] HelperText = { "", "Zキーでおうちに帰る", "", "Zキーでつかむ" };
      if (model.CommandHelperID >= 0) {
        // Valid IDs are 0 to 3; a negative ID leaves the previous help text in place.
        CommandHelper.Text = HelperText[model.CommandHelperID];
      }
      if (model.IsAtDoor) {
        // Being at a door overrides any other help with index 1.
        CommandHelper.Text = HelperText[1];
      }
    }
  }
}

/*
 * Game-over dialog that shows the reason passed in and offers the pause-menu commands from the
 * second one onward. Index 0 of the button array is left empty, so every loop and the cursor start
 * at 1. Space, unless the scene is already transiting, plays a sound and stops the music. It then
 * transits to a fresh Scene for the same stage when the cursor is 1, or to a DialogCommon showing
 * the title layer for any other cursor.
 */
using asd;
using FairyScroll.GUI.Game;
using FairyScroll.GUI.Game.Layer;
using FairyScroll.GUI.Scene;
namespace FairyScroll.GUI.Game.Layer {
  internal class Dead : Layer2D {
    private PopTextButton[] ButtonsCommand;
    /// <summary>
    /// Starts at 1 because slot 0 never gets a button.
    /// </summary>
    private int CursorCommand = 1;

    public Dead(string reason) {
      var backoutfilter = new TextureObject2D {
        Texture = Resources.Texture["BlackOutFilter"],
        TextureFilterType = TextureFilterType.Nearest,
        CenterPosition = Resources.Texture["BlackOutFilter"].Size.To2DF() / 2,
        Position = Helper.RatioVector(8f, 4.5f)
      };
      AddObject(backoutfilter);

      var backobj = new TextureObject2D {
        Texture = Resources.Texture["MenuBack2"],
        TextureFilterType = TextureFilterType.Nearest,
        CenterPosition = Resources.Texture["MenuBack2"].Size.To2DF() / 2,
        Position = Helper.RatioVector(8f, 4.5f)
      };
      AddObject(backobj);

      //キャプション
      var caption = new TextObject2D {
        Color = Helper.Color(Consts.TextColors[0]),
        Font  = Resources.Font["himaji"],
        Scale = Consts.Scale,
        Text  = reason,
        TextureFilterType = TextureFilterType.Nearest,
        Position = Helper.RatioVector(8f, 2.7f),
      };
      Helper.CenteringTextObject2D(caption);
      AddObject(caption);

      ButtonsCommand = new PopTextButton[Texts.PauseDialog.Length];
      for (int i = 1; i < ButtonsCommand.Length; i++) {
        // Rows start at 3.5 + 1.2 = 4.7 for i = 1, the same first-row height used by the yes/no
        // dialogs.
        ButtonsCommand[i] = new PopTextButton(Texts.PauseDialog[i], "himaji2", Helper.RatioVector(8f, 3.5f + 1.2f * i));
        AddObject(ButtonsCommand[i]);
      }
    }

    protected override void OnUpdated() {
      var cin = (Scene as Scene).CurrentInput;
      if (cin.Up == 1 && CursorCommand > 1) {
        CursorCommand--;
        ButtonsCommand[CursorCommand].Effect();
        SoundManager.PlaySE(Resources.SE["CursorMove"]);
      }
      if (cin.Down == 1 && CursorCommand < ButtonsCommand.Length - 1) {
        CursorCommand++;
        ButtonsCommand[CursorCommand].Effect();
        SoundManager.PlaySE(Resources.SE["CursorMove"]);
      }
      for (int i = 1; i < ButtonsCommand.Length; i++) {
        ButtonsCommand[i].IsSelected = i == CursorCommand;
      }
      // The IsTransiting check keeps repeated presses from starting a second transition.
      if (cin.Space == 1 && (Scene as Scene).IsTransiting == false) {
        asd.Scene to;
        if (CursorCommand == 1) {
          to = new Scene((Scene as Scene).StageID);
        }
        else {
          to = new DialogCommon();
          (to as DialogCommon).ChangeLayer(new FairyScroll.GUI.Layer.Title());
        }
        SoundManager.PlaySE(Resources.SE["MenuOK2"]);
        SoundManager.StopBGM(-1.0f);
        (Scene as Scene).TransitTo(to);
      }
    }
  }
}

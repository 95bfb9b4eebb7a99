/*
 * Pause menu with two modes that share one caption. In command mode the cursor moves over the
 * PauseDialog buttons. Space on the first one closes the layer by stopping its update and draw,
 * while any other opens confirm mode. Confirm mode hides the command buttons, shows the YesNo
 * buttons and retitles the caption to match the chosen command. The first YesNo button carries out
 * the command, transiting to a new Scene for the same stage (command 1) or to a DialogCommon with
 * the title layer (others); the second returns to command mode.
 */
using asd;
using FairyScroll.GUI.Game;
using FairyScroll.GUI.Game.Layer;
using FairyScroll.GUI.Scene;

namespace FairyScroll.GUI.Game.Layer {
internal class Pause : Layer2D {
  private int CursorCommand   = 0;
  private PopTextButton[] ButtonsCommand;
  /// <summary>
  /// Chooses which button set OnUpdated drives; change it only through SetConfirm so visibility and
  /// caption stay in step.
  /// </summary>
  private bool IsConfirm = false;
  /// <summary>
  /// Defaults to 1, the second YesNo button, so confirming first needs a move up to index 0.
  /// </summary>
  private int CursorConfirm = 1;
  private PopTextButton[] ButtonsConfirm;
  private TextObject2D Caption;

  public Pause() {
    var backoutfilter = new TextureObject2D {
      Texture = Resources.Texture["BlackOutFilter"],
      TextureFilterType = TextureFilterType.Nearest,
      CenterPosition = Resources.Texture["BlackOutFilter"].Size.To2DF()/2,
      Position = Helper.RatioVector(8f,4.5f)
    };
    AddObject(backoutfilter);

    var backobj = new TextureObject2D {
      Texture = Resources.Texture["MenuBack2"],
      TextureFilterType = TextureFilterType.Nearest,
      CenterPosition = Resources.Texture["MenuBack2"].Size.To2DF()/2,
      Position = Helper.RatioVector(8f,4.5f)
    };
    AddObject(backobj);

    //キャプション
    Caption = new TextObject2D {
      Color = Helper.Color(127,69,0),
      Font = Resources.Font["himaji"],
      Scale = Consts.Scale,
      Text  = "きゅうけい",
      TextureFilterType = TextureFilterType.Nearest,
      Position = Helper.RatioVector(8f,2.7f),
    };
    Helper.CenteringTextObject2D(Caption);
    AddObject(Caption);

    ButtonsCommand  = new PopTextButton[Texts.PauseDialog.Length];
    for (int i = 0; i < ButtonsCommand.Length; i++) {
      ButtonsCommand[i] = new PopTextButton(Texts.PauseDialog[i], "himaji2", Helper.RatioVector(8f, 4.5f + 0.9f*i));
      AddObject(ButtonsCommand[i]);
    }
    ButtonsConfirm = new PopTextButton[Texts.YesNo.Length];
    for (int i = 0; i < ButtonsConfirm.Length; i++) {
      ButtonsConfirm[i] = new PopTextButton(Texts.YesNo[i], "himaji2", Helper.RatioVector(8f, 4.7f + 1.2f*i));
      AddObject(ButtonsConfirm[i]);
    }
    // Starts in command mode, which also hides the confirm buttons.
    SetConfirm(false);
  }
  protected override void OnUpdated() {
    var cin = (Scene as Scene).CurrentInput;
    if (IsConfirm) {//確認しとる最中
      if (cin.Up == 1 && CursorConfirm > 0) {
        CursorConfirm--;
        ButtonsConfirm[CursorConfirm].Effect();
        SoundManager.PlaySE(Resources.SE["CursorMove"]);
      }
      if (cin.Down == 1 && CursorConfirm < ButtonsConfirm.Length - 1) {
        CursorConfirm++;
        ButtonsConfirm[CursorConfirm].Effect();
        SoundManager.PlaySE(Resources.SE["CursorMove"]);
      }
      for (int i = 0; i < ButtonsConfirm.Length; i++) {
        ButtonsConfirm[i].IsSelected = i == CursorConfirm;
      }
      // IsTransiting blocks a second transition from repeated presses.
      if (cin.Space == 1 && (Scene as Scene).IsTransiting == false) {
        if (CursorConfirm == 0){
          asd.Scene to;
          // CursorCommand keeps its value during confirm mode, so it still names the chosen
          // command here.
          if(CursorCommand == 1){
            to = new Scene((Scene as Scene).StageID);
          }else{
            to = new DialogCommon();
            (to as DialogCommon).ChangeLayer(new FairyScroll.GUI.Layer.Title());
          }
          SoundManager.PlaySE(Resources.SE["MenuOK2"]);
          SoundManager.StopBGM(-1.0f);
          (Scene as Scene).TransitTo(to);
        } else {
          SetConfirm(false);
          SoundManager.PlaySE(Resources.SE["MenuOK"]);
        }
      }
    } else {
      if (cin.Up == 1 && CursorCommand > 0) {
        CursorCommand--;
        ButtonsCommand[CursorCommand].Effect();
        SoundManager.PlaySE(Resources.SE["CursorMove"]);
      }
      if (cin.Down == 1 && CursorCommand < ButtonsCommand.Length - 1) {
        CursorCommand++;
        ButtonsCommand[CursorCommand].Effect();
        SoundManager.PlaySE(Resources.SE["CursorMove"]);
      }
      for (int i = 0; i < ButtonsCommand.Length; i++) {
        ButtonsCommand[i].IsSelected = i == CursorCommand;
      }
      if (cin.Space == 1) {
        if (CursorCommand == 0) { //戻る
          IsUpdated = false;
          IsDrawn = false;
        } else {
          SetConfirm(true);
          // The confirm cursor is reset to 1 each time the dialog opens; SetConfirm does not read
          // it, so the order of these two lines is free.
          CursorConfirm = 1;
        }
        SoundManager.PlaySE(Resources.SE["MenuOK"]);
      }
    }
  }

  private void SetConfirm(bool value) {
    for (int i = 0; i < ButtonsCommand.Length;  i++) {
      ButtonsCommand[i].IsDrawn = !value;
    }
    for (int i = 0; i < ButtonsConfirm.Length; i++) {
      ButtonsConfirm[i].IsDrawn = value;
    }
    IsConfirm = value;
    // Caption text is chosen after IsConfirm is updated, and it is re-centred because the text has
    // changed.
    Caption.Text = IsConfirm == false ? "きゅうけい" : CursorCommand == 1 ? "はじめから？" : "あきらめる？";
    Helper.CenteringTextObject2D(Caption);
  }
}
}

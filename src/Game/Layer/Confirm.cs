/*
 * Yes/no dialog over a darkening filter. Up and Down move a cursor across buttons built from the
 * YesNo texts, playing a sound and a pop effect. Space closes the layer by stopping its update and
 * draw; choosing the first button also switches the scene's model into goal mode.
 */
using asd;
using FairyScroll.GUI.Game.Layer;

namespace FairyScroll.GUI.Game.Layer {
internal class Confirm : Layer2D {
  private PopTextButton[] Buttons;
  /// <summary>
  /// Starts on the first YesNo button and stays within 0 to Buttons.Length - 1.
  /// </summary>
  private int Cursor = 0;

  public Confirm() {
    //背景フィルターとバックグラウンド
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
      Font = Resources.Font["himaji"],
      Scale = Consts.Scale,
      Text = "もう帰る？",
      TextureFilterType = TextureFilterType.Nearest,
      Position = Helper.RatioVector(8f,2.7f),
    };
    Helper.CenteringTextObject2D(caption);
    AddObject(caption);

    Buttons = new PopTextButton[Texts.YesNo.Length];
    for (int i = 0; i < Texts.YesNo.Length; i++) {
      // Buttons stack downward 1.2 ratio units apart, starting at 4.7.
      Buttons[i] = new PopTextButton(Texts.YesNo[i], "himaji2", Helper.RatioVector(8f, 4.7f + 1.2f * i));
      AddObject(Buttons[i]);
    }
  }

  protected override void OnUpdated() {
    var cin = (Scene as Scene).CurrentInput;
    if (cin.Up == 1 && Cursor > 0) {
      Cursor--;
      Buttons[Cursor].Effect();
      SoundManager.PlaySE(Resources.SE["CursorMove"]);
    }
    if (cin.Down == 1 && Cursor < Buttons.Length - 1) {
      Cursor++;
      Buttons[Cursor].Effect();
      SoundManager.PlaySE(Resources.SE["CursorMove"]);
    }
    for (int i = 0; i < Buttons.Length; i++) {
      // Every frame, only the cursor's button is flagged selected.
      Buttons[i].IsSelected = i == Cursor;
    }
    if (cin.Space == 1) {
      if (Cursor == 0) {
        // Hiding and stopping the layer is how the dialog closes; the layer itself is not removed.
        IsUpdated = false;
        IsDrawn = false;
        (Scene as Scene).Model.GoalMode = true; //ケイさんおうちに帰る
      }
      else {
        IsUpdated = false;
        IsDrawn = false;
      }
      SoundManager.PlaySE(Resources.SE["MenuOK2"]);
    }
  }
}
}

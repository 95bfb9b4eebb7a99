/*
 * Lets the player pick a stage with Left/Right or return to Title from the cancel row. Stages
 * whose unlock border exceeds the total items collected are locked. The constructor counts stages
 * from the resource data, caches each stage's item icon and unlock border, and sums the saved
 * scores from slot 0 once. OnUpdate refreshes the stage label, score, icon and lock each frame
 * from the 0-based Selected, then reads input after the fade-in: Cursor 0 is the stage row and
 * Cursor 1 the cancel row. Starting an unlocked stage asks DialogCommon to fade out and switch to
 * a Game.Scene for that stage number.
 */
using FairyScroll.GUI.Scene;
using System;
using System.Linq;
using asd;

namespace FairyScroll.GUI.Layer
{
    class Selector : DialogLayerBase
    {
        /// <summary>
        /// Row index: 0 is the stage picker and 1 is the cancel button.
        /// </summary>
        int Cursor;
        /// <summary>
        /// 0-based stage index; the shown stage number and all array lookups use Selected + 1.
        /// </summary>
        int Selected;
        int StageCount;

        TextureObject2D ItemIcon;
        PopTextButton Stage;
        PopTextButton[] Buttons;
        TextObject2D StatgeInfo;

        TextureObject2D IconLocked;

        PopTextButton CancelButton;

        Texture2D[] IconItemCollection;
        /// <summary>
        /// Indexed by stage number from 1 to StageCount; element 0 stays unused.
        /// </summary>
        int[] UnlockBorderCollection;
        /// <summary>
        /// Sum of saved scores over all stages, fixed at construction. It is compared with each
        /// stage's border to decide the lock.
        /// </summary>
        int TotalItemCollect;

        SaveData Save;

        /// <summary>
        /// Frame counter that drives the lock icon's scale animation.
        /// </summary>
        uint Count;

        public Selector(bool fromResult = false)
        {
            // Valid stage numbers are 1 to StageCount, so Selected ranges over 0 to StageCount -
            // 1.
            StageCount =
                Resources.Data
                .Count(kvp => kvp.Key.StartsWith("Stage")) - 1;

            var back = new TextureObject2D
            {
                Texture = Resources.Texture["MenuBack2"],
                TextureFilterType = TextureFilterType.Linear,
                CenterPosition = Resources.Texture["MenuBack2"].Size.To2DF() / 2,
                Position = Helper.RatioVector(8, 4.5f)
            };
            this.AddObject(back);

            var title = new TextObject2D
            {
                Color = Helper.Color(Consts.TextColors[0]),
                Text = "ステージ選択",
                Font = Resources.Font["himaji"],
                Scale = Consts.Scale,
                Position = Helper.RatioVector(8, 2.5f)
            };
            Helper.CenteringTextObject2D(title);
            this.AddObject(title);

            this.Buttons = new PopTextButton[2];
            for (int i = 0; i < this.Buttons.Length; i++)
            {
                this.Buttons[i] = new PopTextButton(Texts.ConfigArrows[i], "himaji2", Helper.RatioVector(6 + (i * 4), 4));
                this.Buttons[i].IsEnabled = true;
                Helper.CenteringTextObject2D(this.Buttons[i]);
                this.AddObject(this.Buttons[i]);
            }

            Stage = new PopTextButton("ステージ 0", "himaji2", Helper.RatioVector(8, 4))
            {
                IsEnabled = true,
                IsSelected = true
            };
            Helper.CenteringTextObject2D(Stage);
            this.AddObject(Stage);

            ItemIcon = new TextureObject2D
            {
                Position = Helper.RatioVector(8.6f, 4.8f),
                Scale = Consts.Scale,
                TextureFilterType = TextureFilterType.Linear,
            };
            this.AddObject(ItemIcon);

            StatgeInfo = new TextObject2D
            {
                Color = Helper.Color(Consts.TextColors[0]),
                Text = "",
                Font = Resources.Font["himaji2"],
                Scale = Consts.Scale,
                Position = Helper.RatioVector(5.8f, 4.8f),
                TextureFilterType = TextureFilterType.Linear
            };
            this.AddObject(StatgeInfo);

            this.IconLocked = new TextureObject2D
            {
                Texture = Resources.Texture["Lock"],
                Position = Helper.RatioVector(8, 5),
                TextureFilterType = TextureFilterType.Linear,
            };
            this.IconLocked.CenterPosition = this.IconLocked.Texture.Size.To2DF() / 2;
            this.AddObject(this.IconLocked);

            this.CancelButton = new PopTextButton(Texts.SelectorCancel, "himaji2", Helper.RatioVector(8, 6.7f))
            {
                IsEnabled = false,
                IsSelected = true
            };
            Helper.CenteringTextObject2D(CancelButton);
            this.AddObject(CancelButton);

            Save = new SaveData();
            this.Save.Load(0);

            // Sized StageCount + 1 so stage numbers index the arrays directly.
            IconItemCollection = new Texture2D[StageCount + 1];
            UnlockBorderCollection = new int[StageCount + 1];
            TotalItemCollect = 0;

            for (int i = 1; i <= StageCount; i++)
            {
                var data = Resources.Data[$"Stage{i:D2}"];
                var sceneset = data.Attributes["TextureSet"].Value;
                IconItemCollection[i] = Resources.Texture[$"{sceneset}\\Item"];
                // UnlockBorder must be an integer string; int.Parse throws a FormatException on
                // anything else.
                UnlockBorderCollection[i] = int.Parse(data.Attributes["UnlockBorder"].Value);
                TotalItemCollect += Save.GetScore(i);
            }
            // The current BGM is stopped and the Title track started only when this layer is
            // opened after a result.
            if (fromResult)
            {
                SoundManager.StopBGM(1);
                SoundManager.StartBGM(Resources.BGM["Title"],1);
            }
        }
        protected override void OnUpdate()
        {
            Count++;
            Stage.Text = $"ステージ {Selected + 1}";
            Helper.CenteringTextObject2D(Stage);
            StatgeInfo.Text = "あつめた       " + this.Save.GetScore(Selected + 1).ToString();
            this.ItemIcon.Texture = IconItemCollection[Selected + 1];
            // The stage is locked when the total is below its border. With a border of 10 and a
            // total of 7 the lock shows, and Space is ignored below.
            IconLocked.IsDrawn = TotalItemCollect < UnlockBorderCollection[Selected + 1];
            // Sin sweeps the X scale between -1 and 1, so the lock narrows, mirrors and widens
            // again over about 314 frames (2π × 50).
            IconLocked.Scale = new Vector2DF((float)Math.Sin(Count / 50d), 1f);
            if (this.Status == this.MaxStatus)
            {
                var input = Input.GetCurentState();
                if (input.Up == Input.Push && this.Cursor > 0)
                {
                    this.Cursor--;
                    SoundManager.PlaySE(Resources.SE["CursorMove"]);
                }
                if (input.Down == Input.Push && this.Cursor < 1)
                {
                    this.Cursor++;
                    SoundManager.PlaySE(Resources.SE["CursorMove"]);
                }
                // Enabled flags follow the row each frame, so only the active row's buttons are
                // shown as active.
                if (this.Cursor == 0)
                {
                    Buttons[0].IsEnabled = true;
                    Buttons[1].IsEnabled = true;
                    Stage.IsEnabled = true;
                    CancelButton.IsEnabled = false;

                    if (input.Left == Input.Push && this.Selected > 0)
                    {
                        this.Selected--;
                        this.Buttons[0].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                    // Arrows are dimmed at the ends: the left one at stage 1 and the right one at
                    // the last stage.
                    Buttons[0].IsSelected = Selected > 0;

                    if (input.Right == Input.Push && this.Selected < StageCount - 1)
                    {
                        this.Selected++;
                        this.Buttons[1].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                    Buttons[1].IsSelected = Selected < StageCount - 1;

                    // The lock's IsDrawn flag, computed above, doubles as the lock test, so a
                    // locked stage cannot start. ChangeScene fades this layer out before the scene
                    // transit.
                    if (input.Space == Input.Push && !IconLocked.IsDrawn)
                    {
                        ((DialogCommon)Scene).ChangeScene(new Game.Scene(this.Selected + 1));
                        SoundManager.PlaySE(Resources.SE["MenuOK2"]);
                    }
                }
                else
                {
                    Buttons[0].IsEnabled = false;
                    Buttons[1].IsEnabled = false;
                    Stage.IsEnabled = false;
                    CancelButton.IsEnabled = true;
                    if (input.Space == Input.Push)
                    {
                        ((DialogCommon)Scene).ChangeLayer(new Title());
                        SoundManager.PlaySE(Resources.SE["MenuCancel"]);
                    }
                }
            }
        }
    }
}

/*
 * Builds a settings dialog with rows for BGM volume, SE volume, controller type and a confirm
 * pair. It edits the shared ConfigData values live as the user moves left and right. OnUpdate
 * first refreshes every button's text and highlight from ConfigData and the current row. Only
 * after the fade-in has finished does it read input: Up/Down move between rows 0 to 3, and
 * Left/Right change the value on the current row. Volume changes call SoundManager.VolumeUpdate at
 * once, so they can be heard before saving. On the confirm row, Space either saves through
 * ConfigData.Save or restores the values captured at construction, then hands control back to
 * Title through DialogCommon.
 */
using FairyScroll.GUI.Scene;
using System.Diagnostics.CodeAnalysis;
using asd;

namespace FairyScroll.GUI.Layer
{
    class Config : DialogLayerBase
    {
        /// <summary>
        /// Current row: 0 is BGM volume, 1 is SE volume, 2 is controller and 3 is confirm. Only
        /// that row's buttons are enabled each frame.
        /// </summary>
        int Selected;
        /// <summary>
        /// Index into ButtonsConfirm; 0 saves and any other index reverts. It is reset to 1 on
        /// every downward move, so arriving at the confirm row lands on index 1.
        /// </summary>
        int ConfirmCursor;

        /// <summary>
        /// Values at open. Cancel restores the two volumes and the controller from these.
        /// </summary>
        int OrigVolumeBGM;
        int OrigVolumeSE;
        int OrigCtrl;

        /// <summary>
        /// Each volume row holds four buttons: label, left arrow, value text (index 2, rewritten
        /// every frame) and right arrow. Index 1 and index 3 are the ones dimmed at the bounds and
        /// given Effect on a step.
        /// </summary>
        PopTextButton[] ButtonsVolumeBGM;
        PopTextButton[] ButtonsVolumeSE;
        /// <summary>
        /// A label followed by one button per controller setting. Index i is highlighted when
        /// ConfigData.Controller equals i.
        /// </summary>
        PopTextButton[] ButtonsCtrl;
        PopTextButton[] ButtonsConfirm;

        public Config()
        {
            var back = new TextureObject2D
            {
                Texture = Resources.Texture["MenuBack"],
                TextureFilterType = TextureFilterType.Linear,
                CenterPosition = Resources.Texture["MenuBack"].Size.To2DF() / 2,
                Position = Helper.RatioVector(8,4.5f)
            };
            this.AddObject(back);

            var title = new TextObject2D
            {
                Color = Helper.Color(Consts.TextColors[ 0]),
                Text = "せってい",
                Font = Resources.Font["himaji"],
                Scale = Consts.Scale,
                Position = Helper.RatioVector(8,2)
            };
            Helper.CenteringTextObject2D(title);
            this.AddObject(title);

            this.OrigVolumeBGM = ConfigData.VolumeBGM;
            this.ButtonsVolumeBGM = new PopTextButton[4];
            // The third entry is blank text that OnUpdate replaces with the zero-padded volume
            // each frame. The same array is reused for the SE row with only entry 0 swapped.
            var label = new[] { Texts.ConfigContent[0], Texts.ConfigArrows[0], "       ", Texts.ConfigArrows[1] };
            var posbgm = new[] { 7f, 8f, 9.5f, 11f };
            for (int i = 0; i < this.ButtonsVolumeBGM.Length; i++)
            {
                var pos = Helper.RatioVector(posbgm[i], 3.5f);
                this.ButtonsVolumeBGM[i] = new PopTextButton(label[i], "himaji2", pos);
                this.ButtonsVolumeBGM[i].IsSelected = true;
                Helper.CenteringTextObject2D(this.ButtonsVolumeBGM[i]);
                this.AddObject(this.ButtonsVolumeBGM[i]);
            }
            Helper.RightAdjustTextObject2D(ButtonsVolumeBGM[0]);

            this.OrigVolumeSE = ConfigData.VolumeSE;
            this.ButtonsVolumeSE = new PopTextButton[4];
            label[0] = Texts.ConfigContent[1];
            var posse = new[] { 7f, 8f, 9.5f, 11f };
            for (int i = 0; i < this.ButtonsVolumeSE.Length; i++)
            {
                var pos = Helper.RatioVector(posse[i], 4.5f);
                this.ButtonsVolumeSE[i] = new PopTextButton(label[i], "himaji2", pos);
                this.ButtonsVolumeSE[i].IsSelected = true;
                Helper.CenteringTextObject2D(this.ButtonsVolumeSE[i]);
                this.AddObject(this.ButtonsVolumeSE[i]);
            }
            Helper.RightAdjustTextObject2D(ButtonsVolumeSE[0]);

            this.OrigCtrl = ConfigData.Controller;
            this.ButtonsCtrl = new PopTextButton[3];
            var label2 = new[] { Texts.ConfigContent[2], Texts.ConfigCtrl[0], Texts.ConfigCtrl[1] };
            var ctrpos = new[] { 7f, 8.75f, 10.25f };
            for (int i = 0; i < this.ButtonsCtrl.Length; i++)
            {
                var pos = Helper.RatioVector(ctrpos[i], 5.5f);
                this.ButtonsCtrl[i] = new PopTextButton(label2[i], "himaji2", pos);
                this.ButtonsCtrl[i].IsSelected = true;
                Helper.CenteringTextObject2D(this.ButtonsCtrl[i]);
                this.AddObject(this.ButtonsCtrl[i]);
            }
            Helper.RightAdjustTextObject2D(ButtonsCtrl[0]);

            // Confirm buttons sit 3 units apart starting at x 6.5, so two entries land at 6.5 and
            // 9.5. They are left unselected here until OnUpdate compares each index with
            // ConfirmCursor.
            this.ButtonsConfirm = new PopTextButton[Texts.ConfigConfirm.Length];
            for (int i = 0; i < this.ButtonsConfirm.Length; i++)
            {
                var pos = Helper.RatioVector(6.5f + (i * 3), 7);
                this.ButtonsConfirm[i] = new PopTextButton(Texts.ConfigConfirm[i], "himaji2", pos);
                Helper.CenteringTextObject2D(this.ButtonsConfirm[i]);
                this.AddObject(this.ButtonsConfirm[i]);
            }
        }

        protected override void OnUpdate()
        {
            // D3 pads to three digits, so 5 shows as 005 and 100 as 100. The text is re-centered
            // because its width can change.
            this.ButtonsVolumeBGM[2].Text = string.Format("{0:D3}", ConfigData.VolumeBGM);
            Helper.CenteringTextObject2D(this.ButtonsVolumeBGM[2]);
            for (int i = 0; i < this.ButtonsVolumeBGM.Length; i++)
            {
                // Every button in the row is reset to selected, then the arrow pointing past a
                // bound is dimmed: the left arrow at 0 and the right arrow at 100.
                this.ButtonsVolumeBGM[i].IsEnabled = this.Selected == 0;
                this.ButtonsVolumeBGM[i].IsSelected = true;
            }
            if(ConfigData.VolumeBGM == 0)
                this.ButtonsVolumeBGM[1].IsSelected = false;

            if(ConfigData.VolumeBGM == 100)
                this.ButtonsVolumeBGM[3].IsSelected = false;

            this.ButtonsVolumeSE[2].Text = string.Format("{0:D3}", ConfigData.VolumeSE);
            Helper.CenteringTextObject2D(this.ButtonsVolumeSE[2]);
            for (int i = 0; i < this.ButtonsVolumeSE.Length; i++)
            {
                this.ButtonsVolumeSE[i].IsEnabled = this.Selected == 1;
                this.ButtonsVolumeSE[i].IsSelected = true;
            }
            if (ConfigData.VolumeSE == 0)
                this.ButtonsVolumeSE[1].IsSelected = false;

            if (ConfigData.VolumeSE == 100)
                this.ButtonsVolumeSE[3].IsSelected = false;

            for (int i = 0; i < this.ButtonsCtrl.Length; i++)
            {
                this.ButtonsCtrl[i].IsEnabled = this.Selected == 2;
                // Index 0 is the row label, so it is highlighted only while Controller is 0.
                this.ButtonsCtrl[i].IsSelected = ConfigData.Controller == i;
            }

            for (int i = 0; i < this.ButtonsConfirm.Length; i++)
            {
                this.ButtonsConfirm[i].IsEnabled = this.Selected == 3;
                this.ButtonsConfirm[i].IsSelected = i == this.ConfirmCursor;
            }

            // Input is read only while Status equals MaxStatus. During fade-in Status is below it,
            // and End makes the next OnUpdate see MaxStatus - 1, so input is also ignored for the
            // whole fade-out.
            if (this.Status == this.MaxStatus)
            {
                var input = Input.GetCurentState();
                if (input.Up == Input.Push && this.Selected > 0)
                {
                    this.Selected--;
                    SoundManager.PlaySE(Resources.SE["CursorMove"]);
                }
                // Up/Down are handled before the row checks below, so a Left/Right in the same
                // frame acts on the row just moved to.
                if (input.Down == Input.Push && this.Selected < 3)
                {
                    this.Selected++;
                    this.ConfirmCursor = 1;
                    SoundManager.PlaySE(Resources.SE["CursorMove"]);
                }
                if(this.Selected == 0)
                {
                    // Volume moves in steps of 5 within 0 to 100, and else-if lets only one
                    // direction act per frame. VolumeUpdate applies the level at once, so 50
                    // becomes 45 on Left and is heard immediately.
                    if (input.Left == Input.Push && ConfigData.VolumeBGM > 0)
                    {
                        ConfigData.VolumeBGM -= 5;
                        SoundManager.VolumeUpdate();
                        this.ButtonsVolumeBGM[1].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);

                    }  
                    else if (input.Right == Input.Push && ConfigData.VolumeBGM < 100)
                    {
                        ConfigData.VolumeBGM += 5;
                        SoundManager.VolumeUpdate();
                        this.ButtonsVolumeBGM[3].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                }
                if(this.Selected == 1)
                {
                    if(input.Left == Input.Push && ConfigData.VolumeSE > 0)
                    {
                        ConfigData.VolumeSE -= 5;
                        SoundManager.VolumeUpdate();
                        this.ButtonsVolumeSE[1].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                    else if(input.Right == Input.Push && ConfigData.VolumeSE < 100)
                    {
                        ConfigData.VolumeSE += 5;
                        SoundManager.VolumeUpdate();
                        this.ButtonsVolumeSE[3].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                }
                if(this.Selected == 2)
                {
                    // Left only acts from 2 and Right only from 1, so the setting toggles between
                    // 1 and 2. A Controller of 0 cannot be changed from this row.
                    if (input.Left == Input.Push && ConfigData.Controller == 2)
                    {
                        ConfigData.Controller = 1;
                        this.ButtonsCtrl[1].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                    if (input.Right == Input.Push && ConfigData.Controller == 1)
                    {
                        ConfigData.Controller = 2;
                        this.ButtonsCtrl[2].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                }
                if(this.Selected == 3)
                {
                    // ConfirmCursor stays within 0 to ButtonsConfirm.Length - 1, and the button
                    // moved onto plays its effect.
                    if (input.Left == Input.Push && this.ConfirmCursor > 0)
                    {
                        this.ConfirmCursor--;
                        this.ButtonsConfirm[this.ConfirmCursor].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                    if (input.Right == Input.Push && this.ConfirmCursor < this.ButtonsConfirm.Length - 1)
                    {
                        this.ConfirmCursor++;
                        this.ButtonsConfirm[this.ConfirmCursor].Effect();
                        SoundManager.PlaySE(Resources.SE["CursorMove"]);
                    }
                    if(input.Space == Input.Push)
                    {
                        // Cursor 0 saves the settings. Any other cursor reverts the volumes and the
                        // controller to their values at open. Both paths return to Title.
                        if(this.ConfirmCursor == 0)
                        {
                            this.UpdateConfig();
                            SoundManager.PlaySE(Resources.SE["MenuOK"]);
                        }
                        else
                        {
                            SoundManager.PlaySE(Resources.SE["MenuCancel"]);
                            // The settings are restored, then VolumeUpdate makes the audible
                            // levels match them again. Save is not called on this path.
                            ConfigData.VolumeBGM = this.OrigVolumeBGM;
                            ConfigData.VolumeSE = this.OrigVolumeSE;
                            ConfigData.Controller = this.OrigCtrl;
                            SoundManager.VolumeUpdate();
                        }
                        ((DialogCommon)Scene).ChangeLayer(new Title());
                    }
                }
            }
        }

        /// <summary>
        /// Persists the current ConfigData; the values were already applied in memory while the
        /// user edited them.
        /// </summary>
        private void UpdateConfig()
        {
            ConfigData.Save();
        }
    }
}

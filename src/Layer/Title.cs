/*
 * Main menu with three sliding buttons that lead to stage select, settings and quit. After the
 * fade-in, OnUpdate moves Selected between 0 and 2 and, on Space, asks the owning DialogCommon to
 * switch layer or scene. Each button reads Selected through a predicate to know whether it is the
 * highlighted one. OnUpdated fills in the controller setting while it is still 0.
 */
using asd;
using FairyScroll.GUI.Scene;

namespace FairyScroll.GUI.Layer
{
    class Title : DialogLayerBase
    {
        int Selected;

        SlideButton[] Buttons;
        public Title()
        {
            this.Buttons = new SlideButton[3];
            for (int i = 0; i < this.Buttons.Length; i++)
            {
                // Copy of the loop variable for the closure. Capturing i directly would make every
                // predicate see its final value, 3, so no button would ever match.
                int ii = i;
                // Buttons stack 1.3 units apart from y 4.4, at 4.4, 5.7 and 7.0, with textures
                // TitleButton0 to TitleButton2.
                this.Buttons[i] = new SlideButton(
                    () => ii == this.Selected,
                    new Vector2DF(3, 4.4f + (1.3f * i)),
                    Resources.Texture["Title\\TitleButton" + i + ""]);
                this.AddObject(this.Buttons[i]);
            }

            #region Decolations

            var TitleLogo = new TextureObject2D
            {
                Texture = Resources.Texture["Title\\Logo"],
                Scale = Consts.Scale,
                TextureFilterType = TextureFilterType.Linear,
                Position = Helper.RatioVector(1.8f, 0.5f)
            };
            this.AddObject(TitleLogo);

            var Fairy = new TextureObject2D
            {
                Texture = Resources.Texture["Title\\BorderedCharacter"],
                Scale = Consts.Scale,
                TextureFilterType = TextureFilterType.Linear,
                Position = Helper.RatioVector(9.5f, 0.8f)
            };
            this.AddObject(Fairy);

            var Copyright = new TextureObject2D
            {
                Texture = Resources.Texture["Title\\CopyRight"],
                TextureFilterType = TextureFilterType.Linear,
                Position = Helper.RatioVector(10, 8.4f)
            };
            this.AddObject(Copyright);

            var Sollavex = new TextureObject2D
            {
                Texture = Resources.Texture["Title\\sollavexLogo"],
                TextureFilterType = TextureFilterType.Linear,
                Position = Helper.RatioVector(13, 6.5f)
            };
            this.AddObject(Sollavex);

            #endregion Decolations
        }
        protected override void OnUpdated()
        {
            // Runs after every update. While Controller is 0 it is set from Input.CtrlIdentify:
            // one recognised type gives 1 and every other result gives 2, so the value leaves 0
            // after the first Title update and the type is written to the console.
            if (ConfigData.Controller == 0)
            {
                var ctrtype = Input.CtrlIdentify();
                System.Console.WriteLine("Controller:" + ctrtype);
                if (ctrtype == CtrlType.PS4)
                    ConfigData.Controller = 1;
                else if (ctrtype == CtrlType.XBox)
                    ConfigData.Controller = 2;
                else
                    ConfigData.Controller = 2;
            }
        }
        protected override void OnUpdate()
        {
            if (this.Status == this.MaxStatus)
            {
                var input = Input.GetCurentState();
                if (input.Up == Input.Push && this.Selected > 0)
                {
                    this.Selected--;
                    SoundManager.PlaySE(Resources.SE["CursorMove"]);
                }
                if (input.Down == Input.Push && this.Selected < 2)
                {
                    this.Selected++;
                    SoundManager.PlaySE(Resources.SE["CursorMove"]);
                }

                var scene = this.Scene as DialogCommon;
                if (input.Space == Input.Push)
                {
                    // Selector and Config replace this layer through a cross-fade. TerminateBuffer
                    // replaces the whole scene once this layer has faded out.
                    switch (Selected)
                    {

                        case 0:
                            scene.ChangeLayer(new Selector());
                            SoundManager.PlaySE(Resources.SE["MenuOK"]);
                            break;
                        case 1:
                            scene.ChangeLayer(new Config());
                            SoundManager.PlaySE(Resources.SE["MenuOK"]);
                            break;
                        case 2:
                            scene.ChangeScene(new TerminateBuffer());
                            SoundManager.PlaySE(Resources.SE["MenuOK"]);
                            break;
                        default:
                            // Selected is kept within 0 to 2 above, so this branch marks a state
                            // the input handling cannot produce.
                            throw new System.InvalidOperationException();
                    }
                }
            }
        }
    }
}

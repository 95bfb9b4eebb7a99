/*
 * Hosts one dialog layer at a time over a scrolling decorative background and cross-fades between
 * layers. Each dialog renders offscreen. OnUpdating copies the active layer's camera texture onto
 * a single Drawing object whose alpha follows that layer's Status. ChangeLayer and ChangeScene
 * only start the current layer's fade-out; the swap or scene transit happens in OnUpdating once
 * Status reaches 0.
 */
using asd;
using FairyScroll.GUI.Layer;
using System;

namespace FairyScroll.GUI.Scene
{
    /// <summary>
    /// 各ダイアログ共通処理・演出担当シーン
    /// </summary>
    class DialogCommon : SceneBase
    {
        /// <summary>
        /// 描画を担当するオブジェクト
        /// </summary>
        TextureObject2D Drawing;

        public DialogLayerBase LayerCurrent { get; set; }
        /// <summary>
        /// The layer whose texture is drawn. It is set as soon as a layer is added, including the
        /// first one before LayerCurrent is assigned.
        /// </summary>
        DialogLayerBase LayerActual;
        DialogLayerBase LayerNext;

        asd.Scene SceneNext;

        public DialogCommon()
        {
            // The background layer is added first and given DrawingPriority -1, so it stays
            // beneath the dialog texture.
            CreateBackLayer();
            var layer = new Layer2D();
            this.AddLayer(layer);

            Drawing = new TextureObject2D();
            layer.AddObject(Drawing);
        }

        void CreateBackLayer()
        {
            var layer = new Layer2D();
            this.AddLayer(layer);

            var affectedObject = new TextureObject2D
            {
                Texture = Resources.Texture["Title\\TitleBack"]
            };
            layer.AddObject(affectedObject);

            // 24 items in 4 rows of 6: i/6 is the row, i%6 the column and i%3 the texture. For
            // example, i = 7 is row 1, column 1, uses TitleItem1 and moves left. xgap spreads each
            // row over the screen width plus one item width, which matches the wrap span in
            // DialogDecolation.
            var itemTextures = new DialogDecolation[6 * 4];
            for (int i = 0; i < itemTextures.Length; i++)
            {
                var xgap = (Resources.Texture["Title\\TitleItem0"].Size.X + Consts.ScreenSizeI.X) / 6;
                itemTextures[i] = new DialogDecolation
                {
                    Texture = Resources.Texture["Title\\TitleItem" + (i % 3)],
                    TextureFilterType = TextureFilterType.Linear,
                    Velocity = new Vector2DF((i / 6) % 2 == 0 ? 1 : -1, 0),
                    Position = new Vector2DF((i % 6) * xgap, (i / 6) * (Consts.ScreenSizeI.Y / 4))

                };
                layer.AddObject(itemTextures[i]);
            }

            layer.DrawingPriority = -1;
        }

        public void ChangeLayer(DialogLayerBase next)
        {
            if (next == null)
                throw new ArgumentNullException();
            LayerNext = next;

            LayerCurrent?.End();
            // On the first call the layer begins fading in immediately, while LayerCurrent stays
            // null until OnUpdating promotes it.
            if (LayerCurrent == null)
            {
                next.Begin();
                this.AddLayer(next);
                LayerActual = next;
            }
        }

        public void ChangeScene(asd.Scene next)
        {
            SceneNext = next;

            LayerCurrent.End();
        }

        protected override void OnUpdating()
        {
            // Promotes the first layer one step before its fade-in ends (Status 29 when MaxStatus
            // is 30) and starts the Title BGM at that moment.
            if (LayerCurrent == null && LayerNext.Status == LayerNext.MaxStatus - 1)
            {
                SoundManager.StopBGM(Consts.FadeDuration);
                SoundManager.StartBGM(Resources.BGM["Title"], -1f);

                LayerCurrent = LayerNext;
                LayerNext = null;
                LayerActual = LayerCurrent;
            }

            if (LayerNext != null)
            {
                if (LayerCurrent?.Status == 0)
                {
                    RemoveLayer(LayerCurrent);

                    AddLayer(LayerNext);
                    LayerNext.Begin();
                    LayerCurrent = LayerNext;
                    LayerNext = null;
                    LayerActual = LayerCurrent;
                }
            }

            Drawing.Texture = LayerActual.Camera.Texture;
            // Multiplying before dividing keeps the integer math useful: Status 15 of 30 gives
            // alpha 127 rather than 0.
            Drawing.Color = new Color(255, 255, 255, 255 * LayerActual.Status / LayerActual.MaxStatus);

            if (SceneNext != null && LayerCurrent.Status == 0)
                TransitTo(SceneNext);
        }
    }
}

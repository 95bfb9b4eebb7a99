/*
 * Shows the result dialog for a finished stage along with its item count. On Space it records the
 * count in save slot 0 and returns to Title. The stage's TextureSet attribute, read from its data
 * entry, picks the item icon.
 */
using FairyScroll.GUI.Scene;
using asd;

namespace FairyScroll.GUI.Layer
{
    class Result : DialogLayerBase
    {
        public int StageID { get; private set; }
        public int ItemCount { get; private set; }
        public int RestTime { get; private set; }

        public Result(int stageID, int itemCount, int restTime)
        {
            StageID = stageID;
            ItemCount = itemCount;
            RestTime = restTime;
            var back = new TextureObject2D
            {
                Texture = Resources.Texture["MenuBack"],
                TextureFilterType = TextureFilterType.Linear,
                CenterPosition = Resources.Texture["MenuBack"].Size.To2DF() / 2,
                Position = Helper.RatioVector(8, 4.5f)
            };
            this.AddObject(back);

            // D2 pads the id, so stage 3 reads the data entry Stage03.
            var textureSet = Resources.Data["Stage" + string.Format("{0:D2}", stageID)].Attributes["TextureSet"].Value;
            var ItemIcon = new TextureObject2D
            {
                Texture = Resources.Texture["" + textureSet + "\\Item"],
                Position = Helper.RatioVector(7.5f, 5),
                CenterPosition = Resources.Texture["" + textureSet + "\\Item"].Size.To2DF() / 2,
                Scale = Consts.Scale,
                TextureFilterType = TextureFilterType.Linear
            };
            this.AddObject(ItemIcon);

            var title = new PopTextButton("リザルト", "himaji", Helper.RatioVector(8, 2.5f));
            Helper.CenteringTextObject2D(title);
            this.AddObject(title);

            var stage = new PopTextButton("ステージ " + stageID, "himaji2", Helper.RatioVector(8, 4));
            Helper.CenteringTextObject2D(stage);
            this.AddObject(stage);

            // The leading spaces push the number to the right of the centre point, onto the same
            // row as the item icon at x 7.5.
            var score = new PopTextButton("         " + ItemCount, "himaji2", Helper.RatioVector(8, 5));
            Helper.CenteringTextObject2D(score);
            this.AddObject(score);

            #region Congratles for all Levels complete

            if (stageID == 6 && ItemCount > 25)
            {
                var star = new PopTextButton("全ステージクリアおめでとう！", "himaji2", Helper.RatioVector(8, 6));
                Helper.CenteringTextObject2D(star);
                this.AddObject(star);
            }
            #endregion Congratles for all Levels complete
            var ok = new PopTextButton("OK", "himaji2", Helper.RatioVector(8, 7.7f))
            {
                IsEnabled = true,
                IsSelected = true,
            };
            Helper.CenteringTextObject2D(ok);
            this.AddObject(ok);
        }
        int Count;
        protected override void OnUpdate()
        {
            // Post-increment compares the old value, so the clear sound plays once, on the 31st
            // update after construction.
            if(Count++ == 30)
            {
                SoundManager.PlaySE(Resources.SE["GameClear2"]);
            }
            // Space is ignored until the fade-in has completed and during the fade-out.
            if (this.Status == this.MaxStatus)
            {
                var input = Input.GetCurentState();
                if (input.Space == Input.Push)
                {
                    // Slot 0 is loaded, this stage's count is passed to UpdateScore and the slot
                    // is saved. All of this happens before the dialog switches to Title.
                    var save = new SaveData();
                    save.Load(0);
                    save.UpdateScore(StageID,ItemCount);
                    save.Save();
                    SoundManager.PlaySE(Resources.SE["MenuOK"]);
                    ((DialogCommon)Scene).ChangeLayer(new Title());
                }
            }
        }
    }
}

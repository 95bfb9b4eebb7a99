/*
 * Poses the character parts while pushing. The arms ease up to a fixed 50 degrees over 20 frames,
 * while the legs step on a 100-frame cycle counted from the first update. Skirt, hair and wing
 * sway on a 180-frame sine from that same start, and CharPart.StonePushAfter is set to 0 each
 * frame. The pose is written facing right and mirrored in x and angle when turnLR is set.
 */
using asd;
using System;

namespace FairyScroll.GUI.Game
{
    /// <summary>
    /// 押し
    /// </summary>
    class CharacterPartsUpdaterPush : CharacterPartsUpdater
    {
        #region 初回判定

        /// <summary>
        /// Cleared on the first OnUpdate, which stores that frame's count so every cycle below
        /// starts at mCount 0.
        /// </summary>
        bool IsFirstCount;
        uint FirstCount;

        #endregion

        public CharacterPartsUpdaterPush(Character owner, TextureObject2D[] characterParts) : base(owner, characterParts)
        {
            // フレームの合計数の設定
            var skirt = characterParts[5] as CharacterAnimationPart;
            skirt.Length = 7;
            // アニメーションの速度を設定
            skirt.Speed = 5;
            // テクスチャの名前を設定
            skirt.TextureName = "Character\\Skirt";
            skirt.Digit = 1;
            IsFirstCount = true;
        }

        public override void OnUpdate(bool turnLR, uint count)
        {
            if (IsFirstCount)
            {
                FirstCount = count;
                IsFirstCount = false;
            }
            uint mCount = count - FirstCount;

            float Y_Bransi = (float)Math.Sin(mCount * Math.PI / 90);

            // MichiOffset has a 50-frame period and Move a 100-frame period. Move sets how far the
            // legs spread in x, from -10 to 0.
            float MichiOffset = (float)Math.Sin(mCount * Math.PI / 25);
            float Move = (float)Math.Sin(mCount * Math.PI / 50);

            #region 立ちポーズ

            // 左腕
            Arm_L.Position = new Vector2DF(-6f, -8f);
            // Eases from 0 at mCount 0 to 50 degrees at mCount 20, then holds 50.
            if(mCount < 20U)
            {
                Arm_L.Angle = (float)(25F * -Math.Cos(mCount * Math.PI / 20) + 25F);
               
            }
            else
            {
                Arm_L.Angle = 50F;
            }

            // 右腕
            Arm_R.Position = new Vector2DF(-6f, -8f);
            if (mCount < 20U)
            {
                Arm_R.Angle = (float)(25F * -Math.Cos(mCount * Math.PI / 20) + 25F);

            }
            else
            {
                Arm_R.Angle = 50F;
            }

            // 靴
            Shoes.Position = new Vector2DF(2f, 34f);
            Shoes2.Position = new Vector2DF(2f, 34f);
            Shoes.Angle = 0;
            Shoes2.Angle = 0;

            // 左足
            var left = 55f - MichiOffset;
            // left equals rightBefore and right equals leftBefore, so there are only two heights.
            // At mCount 0 they are 55 and 48, and at mCount 25 both are 55.
            var right = 55f + MichiOffset + (float)(Math.Pow(Move, 4) * 7f) - 7f;
            var rightBefore = 55f - MichiOffset;
            var leftBefore = 55f + MichiOffset + (float)(Math.Pow(Move, 4) * 7f) - 7f;
            bool LeftJudge = mCount % 100 < 25;
            bool RightJudge = 25 <= (mCount % 100) && mCount % 100 < 75;
            // In the first and last quarters of each 100 frames, Leg_L gets the lower height and
            // Leg_R the plain one. The middle half swaps them, so the legs trade at mCount 25 and
            // 75, when both heights are 55.
            if (LeftJudge)
            {
                Leg_L.Position = new Vector2DF(-5f - 5f * Move, leftBefore);
                Leg_R.Position = new Vector2DF(-5f + 5f * Move, left);
            }
            else if (RightJudge)
            {
                Leg_L.Position = new Vector2DF(-5f - 5f * Move, rightBefore);
                Leg_R.Position = new Vector2DF(-5f + 5f * Move, right);
            }
            else
            {
                Leg_L.Position = new Vector2DF(-5f - 5f * Move, right);
                Leg_R.Position = new Vector2DF(-5f + 5f * Move, rightBefore);
            }

            // |sin|³ on a 100-frame cycle. At mCount 0 both legs are about -5.6 degrees; at 25,
            // Leg_L is 5 and Leg_R is -25.
            var LegR2 = (float)Math.Sin((mCount + 75U) * Math.PI / 100);
            var LegL2 = (float)Math.Sin((mCount + 25U) * Math.PI / 100);
            float LegRot = -30F * (float)Math.Abs(Math.Pow(LegR2, 3)) + 5F;
            float LegLot = -30F * (float)Math.Abs(Math.Pow(LegL2, 3)) + 5F;
            Leg_L.Angle = LegRot;
            Leg_R.Angle = LegLot;
            #endregion

            // スカートの座標・角度
            Skirt.Position = new Vector2DF(-5f, Y_Bransi + 5f);

            // 髪の毛の座標・角度
            Hair.Position = new Vector2DF(-10f, Y_Bransi - 14f);

            // カバンの座標・角度
            Bag.Position = new Vector2DF(4f, 8f);

            // 翼の座標・角度
            Wing.Position = new Vector2DF(8f, -78f);
            Wing.Angle = 15f * (float)(Math.Pow(Y_Bransi, 7) + 1f * Y_Bransi);

            // Written directly here instead of through ProcessStonePushAfter, as in the hold pose.
            CharPart.StonePushAfter = 0;

            // 左右反転
            if (turnLR)
            {
                foreach (TextureObject2D obj in Parts)
                {
                    Object2D castObj = obj as Object2D;
                    // 座標
                    castObj.Position *= new Vector2DF(-1f, 1f);

                    // 角度
                    castObj.Angle *= -1f;
                }
            }
        }
    }
}

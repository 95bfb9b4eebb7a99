/*
 * Poses the character parts for walking on a 100-frame cycle counted from the first update. The
 * arms swing in opposition on triangle waves, and the legs alternate using the same stepping
 * formulas as the push pose. The wing flaps on a 60-frame triangle wave, and skirt and hair bob on
 * a 180-frame sine. After ProcessStonePushAfter runs, the pose is mirrored in x and angle when
 * turnLR is set.
 */
using asd;
using System;

namespace FairyScroll.GUI.Game
{
    /// <summary>
    /// 歩き
    /// </summary>
    class CharacterPartsUpdaterWalk : CharacterPartsUpdater
    {
        #region 初回判定

        /// <summary>
        /// Cleared on the first OnUpdate so the walk cycle starts at mCount 0 whenever the state is
        /// entered.
        /// </summary>
        bool IsFirstCount;
        uint FirstCount;

        #endregion

        public CharacterPartsUpdaterWalk(Character owner, TextureObject2D[] characterParts) : base(owner, characterParts)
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

            float MichiOffset = (float)Math.Sin(mCount * Math.PI / 25);
            float Move = (float)Math.Sin(mCount * Math.PI / 50);

            #region 立ちポーズ
            // 左腕
            float PhaseStep = (mCount+25f) % 100f - 50f;
            Arm_L.Angle = (float)(Math.Abs(PhaseStep) - 25f);
            Arm_L.Position = new Vector2DF(-6f, -8f);

            // Offset 50 frames from Arm_L, which makes Arm_R always equal to -Arm_L. For example,
            // mCount 25 gives 25.
            PhaseStep = (mCount + 75f) % 100f - 50f;
            // 右腕
            Arm_R.Angle = (float)(Math.Abs(PhaseStep) - 25f);
            Arm_R.Position = new Vector2DF(-6f, -8f);

            // 靴
            Shoes.Position = new Vector2DF(2f, 34f);
            Shoes2.Position = new Vector2DF(2f, 34f);
            Shoes.Angle = 0;
            Shoes2.Angle = 0;

            // 左足
            var left = 55f - MichiOffset;
            // left equals rightBefore and right equals leftBefore. At mCount 0 they give 55 and
            // 48, and at mCount 25 both give 55.
            var right = 55f + MichiOffset + (float)(Math.Pow(Move, 4) * 7f) - 7f;
            var rightBefore = 55f - MichiOffset;
            var leftBefore = 55f + MichiOffset + (float)(Math.Pow(Move, 4) * 7f) - 7f;
            bool LeftJudge = mCount % 100 < 25;
            bool RightJudge = 25 <= (mCount % 100) && mCount % 100 < 75;
            // The first and last quarters of each 100 frames lower Leg_L, and the middle half
            // lowers Leg_R. The swap happens at mCount 25 and 75, where both heights meet at 55.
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

            // At mCount 0 both angles are about -5.6 degrees. At 25, Leg_L is 5 and Leg_R is -25,
            // repeating every 100 frames.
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
            // 60-frame triangle wave between -15 and 15 degrees. mCount 0 gives 0, and mCount 15
            // gives 15.
            Wing.Angle = (float)(Math.Abs((int)(mCount + 45U) % 60 - 30) - 15);

            ProcessStonePushAfter();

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

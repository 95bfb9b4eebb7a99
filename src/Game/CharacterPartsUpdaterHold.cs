/*
 * Poses the shared character part sprites each frame for the hold state. The arms ease up to a
 * fixed 50-degree raise, and the legs stay frozen in whatever pose was on screen when the state
 * began. Skirt, hair and wing sway on a slow sine. The first OnUpdate call latches the start frame
 * and copies the current leg transforms, so later frames count from that start and reuse the copy.
 * Parts are posed facing right, and when turnLR is set every entry of Parts has its x position and
 * angle negated.
 */
using asd;
using System;

namespace FairyScroll.GUI.Game
{
    /// <summary>
    /// 保持
    /// </summary>
    class CharacterPartsUpdaterHold : CharacterPartsUpdater
    {
        #region 初回判定

        /// <summary>
        /// Set true by the constructor and cleared on the first OnUpdate, so the start frame and
        /// leg pose are captured once per instance.
        /// </summary>
        bool IsFirstCount;
        uint FirstCount;

        #endregion


        #region 座標・角度保存変数

        /// <summary>
        /// Leg transforms copied on the first frame and written back every frame, which holds the
        /// legs still for the whole state.
        /// </summary>
        Vector2DF LegLPos;
        Vector2DF LegRPos;

        float LegLAgl;
        float LegRAgl;

        #endregion

        public CharacterPartsUpdaterHold(Character owner, TextureObject2D[] characterParts) : base(owner, characterParts)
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

                LegLPos = Leg_L.Position;
                LegRPos = Leg_R.Position;

                LegLAgl = Leg_L.Angle;
                LegRAgl = Leg_R.Angle;

                // Facing left, the previous pose left the legs mirrored; they are stored unmirrored
                // because the mirror step below mirrors them again each frame.
                if (turnLR)
                {
                    LegLPos *= new Vector2DF(-1f, 1f);
                    LegRPos *= new Vector2DF(-1f, 1f);
                    LegLAgl *= -1f;
                    LegRAgl *= -1f;
                }
            }
            // Frames since the state began, so count must not drop below FirstCount or the
            // unsigned subtraction wraps.
            uint mCount = count - FirstCount;

            // The sine has a 180-frame period and amplitude 1. It bobs skirt and hair by at most
            // one unit and drives the wing.
            float Y_Bransi = (float)Math.Sin(mCount * Math.PI / 90);

            #region 立ちポーズ

            // 左腕
            Arm_L.Position = new Vector2DF(-6f, -8f);
            if(mCount < 20U)
            {
                // Eases from 0 to 50 degrees over 20 frames. mCount 0 gives 0, 10 gives 25, and 20
                // would give 50, matching the else branch.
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
            Leg_L.Position = LegLPos;

            // 右足
            Leg_R.Position = LegRPos;

            Leg_L.Angle = LegLAgl;
            Leg_R.Angle = LegRAgl;
            #endregion

            // スカートの座標・角度
            Skirt.Position = new Vector2DF(-5f, Y_Bransi + 5f);

            // 髪の毛の座標・角度
            Hair.Position = new Vector2DF(-10f, Y_Bransi - 14f);

            // カバンの座標・角度
            Bag.Position = new Vector2DF(4f, 8f);

            // 翼の座標・角度
            Wing.Position = new Vector2DF(8f, -78f);
            // Stays within -30 to 30 degrees. The seventh power only adds weight near the peaks of
            // Y_Bransi.
            Wing.Angle = 15f * (float)(Math.Pow(Y_Bransi, 7) + 1f * Y_Bransi);

            CharPart.StonePushAfter = 0;

            // 左右反転
            if (turnLR)
            {
                // Runs after every part is set, so the flip applies once to the finished
                // right-facing pose.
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

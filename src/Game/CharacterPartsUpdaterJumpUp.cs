/*
 * Poses the character parts while rising in a jump. The first update latches the start frame. Over
 * the next 40 frames the arms lift to ±50 degrees and the shoes tilt to -30, then hold there.
 * Legs, wing, skirt and hair run on the raw frame count with the same formulas as
 * CharacterPartsUpdaterJumpDown. CharacterPartsUpdaterJumpDown also uses this class in place of
 * its own pose when a fall did not follow JumpingUp. The pose is mirrored when turnLR is set.
 */
using System;
using asd;

namespace FairyScroll.GUI.Game
{
    /// <summary>
    /// ジャンプ：上昇中
    /// </summary>
    class CharacterPartsUpdaterJumpUp : CharacterPartsUpdater
    {
        #region 初回判定

        /// <summary>
        /// Latched on the first OnUpdate so the arm lift always starts at UpCount 0, whatever the
        /// global count.
        /// </summary>
        bool IsFirstCount;
        uint FirstCount;

        #endregion

        public CharacterPartsUpdaterJumpUp(Character owner, TextureObject2D[] characterParts) : base(owner, characterParts)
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
            float Y_Bransi = (float)Math.Sin(count * Math.PI / 90);

            // MichiOffset has a 60-frame period and ArmLeftChange a 120-frame period. RotL and
            // RotR, on a 240-frame period, set the leg angles.
            float MichiOffset = (float)Math.Sin(count * Math.PI / 30);
            float ArmLeftChange = (float)Math.Cos(count * Math.PI / 60);

            float RotL = (float)Math.Sin(count * Math.PI / 120);
            float RotR = (float)Math.Cos(count * Math.PI / 120);

            // 左腕
            Arm_L.Position = new Vector2DF(-6f, -8f);

            // 右腕
            Arm_R.Position = new Vector2DF(-6f, -8f);

            // 靴
            Shoes.Position = new Vector2DF(2f, 34f);
            Shoes2.Position = new Vector2DF(2f, 34f);

            if (IsFirstCount)
            {
                FirstCount = count;
                IsFirstCount = false;
            }
            uint UpCount = count - FirstCount;

            // UpCount 0 gives 0 for arms and shoes. UpCount 20 gives Arm_L 25, Arm_R -25 and shoes
            // -15. From 40 on, the else branch holds 50, -50 and -30, the values the falling pose
            // eases back from.
            if (UpCount < 40U)
            {
                Arm_L.Angle = (float)(25F * -Math.Cos(UpCount * Math.PI / 40) + 25F);

                Arm_R.Angle = (float)(25F * Math.Cos(UpCount * Math.PI / 40) - 25F);

                Shoes.Angle = (float)(15F * Math.Cos(UpCount * Math.PI / 40) - 15F);
                Shoes2.Angle = (float)(15F * Math.Cos(UpCount * Math.PI / 40) - 15F);
            }
            else
            {
                Arm_L.Angle = 50F;

                Arm_R.Angle = -50F;

                Shoes.Angle = -30f;
                Shoes2.Angle = -30f;
            }
            Console.WriteLine($"{UpCount} {Arm_L.Angle} {Arm_R.Angle}");

            // 左足
            Leg_L.Position = new Vector2DF(-5f - 5f * ArmLeftChange, (count % 120 < 60) ? (55f - MichiOffset + (Math.Abs((count % 120) / 60f - 1f) * 5f)) : (55f + MichiOffset + (Math.Abs(((count % 120) / 60f) - 1f) * 5f) + ((float)(7f * Math.Pow(Math.Sin(((count + 30U) * Math.PI) / 60), 4) - 7f))));
            if ((count % 120) < 60)
            {
                Leg_L.Angle = -30f * (float)Math.Abs(Math.Pow(RotL, 3)) + 5f;
            }
            else
            {
                Leg_L.Angle = -30f * (float)Math.Abs(Math.Pow(RotL, 3)) + 5f;
            }

            // 右足
            Leg_R.Position = new Vector2DF(-5f + 5f * ArmLeftChange, (count % 120 < 60) ? (55f + MichiOffset + (Math.Abs(((count + 60) % 120) / 60f - 1f) * 5f) + ((float)(7f * Math.Pow(Math.Sin(((count + 30U) * Math.PI) / 60), 4) - 7f))) : ((55f - MichiOffset) + (Math.Abs((((((count + 60) % 120)) / 60f) - 1) * 5f))));
            if ((count % 120) < 60)
            {
                Leg_R.Angle = -30f * (float)Math.Abs(Math.Pow(RotR, 3)) + 5f;
            }
            else
            {
                Leg_R.Angle = -30f * (float)Math.Abs(Math.Pow(RotR, 3)) + 5f;
            }

            // スカートの座標・角度
            Skirt.Position = new Vector2DF(-5f, Y_Bransi + 5f);

            // 髪の毛の座標・角度
            Hair.Position = new Vector2DF(-10f, Y_Bransi - 14f);

            // カバンの座標・角度
            Bag.Position = new Vector2DF(4f, 8f);

            // 翼の座標・角度
            Wing.Position = new Vector2DF(8f, -78f);
            // Triangle wave between -15 and 15 degrees over 60 frames. Count 0 gives -15 and count
            // 30 gives 15.
            Wing.Angle = (float)(Math.Abs((int)(count + 30U) % 60 - 30) - 15);
            ProcessStonePushAfter();

            // 左右反転
            if (turnLR)
            {
                // Flips the finished right-facing pose by negating each part's x position and
                // angle.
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

/*
 * Poses the character parts while falling. If the previous status was not JumpingUp, every frame
 * goes to a CharacterPartsUpdaterJumpUp sharing the same parts, so such a fall uses the rising
 * pose. Otherwise it counts frames from its first update and eases arms and shoes from the raised
 * jump pose back to zero over 50 frames. Legs, wing, skirt and hair run on cycles of the raw frame
 * count. The finished pose is mirrored when turnLR is set.
 */
using System;
using asd;

namespace FairyScroll.GUI.Game
{
    /// <summary>
    /// ジャンプ：落下中
    /// </summary>
    class CharacterPartsUpdaterJumpDown : CharacterPartsUpdater
    {
        #region 初回判定

        bool IsFirstCount;
        uint FirstCount;

        #endregion

        /// <summary>
        /// Set in the constructor only when Owner.StatusBefore is not JumpingUp.
        /// </summary>
        CharacterPartsUpdater UpdaterFreeFall;

        public CharacterPartsUpdaterJumpDown(Character owner, TextureObject2D[] characterParts) : base(owner, characterParts)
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

            // The delegate's own constructor sets the same skirt values again on the shared part.
            if(Owner.StatusBefore != CharacterStatus.JumpingUp)
            {
                UpdaterFreeFall = new CharacterPartsUpdaterJumpUp(Owner, Parts);
            }
        }

        public override void OnUpdate(bool turnLR, uint count)
        {
            if(Owner.StatusBefore != CharacterStatus.JumpingUp)
            {
                // Passes the same turnLR and count, so the JumpUp updater does its own first-frame
                // latch and mirroring; returning skips this class's pose entirely.
                UpdaterFreeFall.OnUpdate(turnLR, count);
                return;
            }
            
            float Y_Bransi = (float)Math.Sin(count * Math.PI / 90);

            // MichiOffset has a 60-frame period and ArmLeftChange a 120-frame period. RotL and
            // RotR are a quarter-cycle apart on a 240-frame period and set the leg angles.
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

            // Only the arm and shoe easing uses UpCount. The cycles above use raw count, so their
            // order relative to this latch does not matter.
            if (IsFirstCount)
            {
                FirstCount = count;
                IsFirstCount = false;
            }
            uint UpCount = count - FirstCount;

            // Over 50 frames arms and shoes go from the raised pose to rest. UpCount 0 gives Arm_L
            // 50, Arm_R -50 and shoes -30; UpCount 25 gives 25, -25 and -15; from 50 on, all are
            // 0.
            if (UpCount < 50U)
            {
                Arm_L.Angle = (float)(25F * Math.Cos(UpCount * Math.PI / 50) + 25F);

                Arm_R.Angle = (float)(25F * -Math.Cos(UpCount * Math.PI / 50) - 25F);

                Shoes.Angle = (float)(15F * -Math.Cos(UpCount * Math.PI / 50) - 15F);
                Shoes2.Angle = (float)(15F * -Math.Cos(UpCount * Math.PI / 50) - 15F);
            }
            else
            {
                Arm_L.Angle = 0F;

                Arm_R.Angle = 0F;

                Shoes.Angle = 0F;
                Shoes2.Angle = 0F;
            }
            Console.WriteLine($"{UpCount} {Arm_L.Angle} {Arm_R.Angle}");

            #region ジャンプ時の足の動きを分けたら防ぎそうだが、今回は断念

            // 左足
            Leg_L.Position = new Vector2DF(-5f - 5f * ArmLeftChange, (count % 120 < 60) ? (55f - MichiOffset + (Math.Abs((count % 120) / 60f - 1f) * 5f)) : (55f + MichiOffset + (Math.Abs(((count % 120) / 60f) - 1f) * 5f) + ((float)(7f * Math.Pow(Math.Sin(((count + 30U) * Math.PI) / 60), 4) - 7f))));
            if ((count % 120) < 60)
            {
                // Goes from 5 degrees at count 0 to -25 at count 60 and back; both branches
                // compute the same expression.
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
                // RotR is a cosine, so Leg_R is at -25 degrees when Leg_L is at 5.
                Leg_R.Angle = -30f * (float)Math.Abs(Math.Pow(RotR, 3)) + 5f;
            }
            else
            {
                Leg_R.Angle = -30f * (float)Math.Abs(Math.Pow(RotR, 3)) + 5f;
            }
            #endregion

            // スカートの座標・角度
            Skirt.Position = new Vector2DF(-5f, Y_Bransi + 5f);

            // 髪の毛の座標・角度
            Hair.Position = new Vector2DF(-10f, Y_Bransi - 14f);

            // カバンの座標・角度
            Bag.Position = new Vector2DF(4f, 8f);

            // 翼の座標・角度
            Wing.Position = new Vector2DF(8f, -78f);
            // Triangle wave from -15 to 15 degrees with a 60-frame period. Count 0 gives -15 and
            // count 30 gives 15.
            Wing.Angle = (float)(Math.Abs((int)(count + 30U) % 60 - 30) - 15);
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

            Console.WriteLine($"{count % 120}");
        }
    }
}

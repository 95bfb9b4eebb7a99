/*
 * Poses the character parts for standing still. Legs and shoes sit at fixed positions with zero
 * angle, the arms sway in opposite directions, and skirt, hair and wing follow one 180-frame sine.
 * It keeps no state and uses the raw frame count, so the sway phase follows the global counter and
 * does not restart when the state is entered. When turnLR is set, every entry of Parts is mirrored
 * by negating x position and angle.
 */
using asd;
using System;

namespace FairyScroll.GUI.Game
{
    /// <summary>
    /// 立ち
    /// </summary>
    class CharacterPartsUpdaterIdle : CharacterPartsUpdater
    {
        public CharacterPartsUpdaterIdle(Character owner, TextureObject2D[] characterParts) : base(owner, characterParts)
        {
            // フレームの合計数の設定
            var skirt = characterParts[5] as CharacterAnimationPart;
            skirt.Length = 7;
            // アニメーションの速度を設定
            skirt.Speed = 5;
            // テクスチャの名前を設定
            skirt.TextureName = "Character\\Skirt";
            skirt.Digit = 1;
        }

        public override void OnUpdate(bool turnLR, uint count)
        {
            float Y_Bransi = (float)Math.Sin(count * Math.PI / 90);

            #region 立ちポーズ

            // 左腕
            Arm_L.Angle = 5F * Y_Bransi;
            Arm_L.Position = new Vector2DF(-6f, -8f);

            // 右腕
            Arm_R.Angle = -5F * Y_Bransi;
            Arm_R.Position = new Vector2DF(-6f, -8f);

            // 靴
            Shoes.Position = new Vector2DF(2f, 34f);
            Shoes2.Position = new Vector2DF(2f, 34f);
            Shoes.Angle = 0;
            Shoes2.Angle = 0;

            // 左足
            Leg_L.Position = new Vector2DF(-7f, 55f);

            // 右足
            Leg_R.Position = new Vector2DF(-2f, 55f);

            Leg_L.Angle = 0;
            Leg_R.Angle = 0;
            #endregion

            // スカートの座標・角度
            Skirt.Position = new Vector2DF(-5f, Y_Bransi + 5f);

            // 髪の毛の座標・角度
            Hair.Position = new Vector2DF(-10f, Y_Bransi - 14f);

            // カバンの座標・角度
            Bag.Position = new Vector2DF(4f, 8f);

            // 翼の座標・角度
            Wing.Position = new Vector2DF(8f, -78f);
            // Ranges from -30 to 30 degrees, peaking when Y_Bransi is ±1.
            Wing.Angle = 15f * (float)(Math.Pow(Y_Bransi, 7) + 1f * Y_Bransi);

            ProcessStonePushAfter();

            // 左右反転
            if (turnLR)
            {
                // Poses are written facing right, and negating x and angle mirrors them about the
                // character's vertical axis.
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

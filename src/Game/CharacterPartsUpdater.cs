/*
 * Holds the part slot indices and the base class for the status-specific animators of the
 * character's parts. Each updater holds the owner and the shared parts array, and it receives the
 * facing and the animation count on each OnUpdate call.
 */
using asd;
using ModelCharacter = FairyScroll.Core.Model.Character;
using System;

namespace FairyScroll.GUI.Game
{
	static class CharPart
	{
		public const int LArm = 6;
		public const int RArm = 2;
		public const int LShoe = 4;
		public const int LLeg = 3;
		public const int RShoe = 1;
		public const int RLeg = 0;
		public const int Skirt = 5;
		public const int Face = 7;
		public const int Hair = 8;
		public const int Ribbon = 9;

		/// <summary>
		/// 岩押すアニメーションの後の方
		/// 描画側で押し出し
		/// 現在はholdに使用中
		/// </summary>
		public static int StonePushAfter;
	}

	internal abstract class CharacterPartsUpdater
	{
		protected TextureObject2D[] Parts;
		protected Character Owner;

		/// <summary>
		/// The aliases read slots exactly as written: Bag reads the Face slot and Wing reads the
		/// Ribbon slot.
		/// </summary>
		protected TextureObject2D Arm_L => Parts [CharPart.LArm];
		protected TextureObject2D Arm_R => Parts [CharPart.RArm];
		protected TextureObject2D Shoes => Parts [CharPart.LShoe];
		protected TextureObject2D Shoes2 => Parts [CharPart.RShoe];
		protected TextureObject2D Leg_L => Parts [CharPart.LLeg];
		protected TextureObject2D Leg_R => Parts [CharPart.RLeg];
		protected TextureObject2D Skirt => Parts [CharPart.Skirt];
		protected TextureObject2D Hair => Parts [CharPart.Hair];
		protected TextureObject2D Bag => Parts [CharPart.Face];
		protected TextureObject2D Wing => Parts [CharPart.Ribbon];

		public CharacterPartsUpdater (Character owner, TextureObject2D[] characterParts)
		{
			this.Owner = owner;
			this.Parts = characterParts;
		}

		public abstract void OnUpdate (bool turnLR, uint count);

		/// <summary>
		/// For counter values 0 through 9, both arms follow 25·cos(n·π/10) + 25. That is 50 at n =
		/// 0, 25 at n = 5 and about 1.2 at n = 9. After that the angles are left as they were while
		/// the counter keeps climbing.
		/// </summary>
		protected void ProcessStonePushAfter ()
		{
			//extra process
			//現状holdのみ

			if (CharPart.StonePushAfter < 10)
			{
				Parts [CharPart.LArm].Angle = 25 * (float) System.Math.Cos (CharPart.StonePushAfter * System.Math.PI / 10) + 25;
				Parts [CharPart.RArm].Angle = Parts [CharPart.LArm].Angle;
			}
			++CharPart.StonePushAfter;
		}
	}
}

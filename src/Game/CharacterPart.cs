/*
 * Defines character sprite parts that mirror their rotation center when flipped horizontally, plus
 * an animated part that cycles numbered textures at a fixed frame rate.
 */
using asd;

namespace FairyScroll.GUI.Game
{
	class CharacterPart : TextureObject2D
	{
		public Vector2DF CenterPositionBase { get; set; }

		public void UpdateTurnLR (bool turnLR)
		{
			if (Texture != null)
			{
				// When flipped, the center X is measured from the right edge. For example, a width
				// of 60 and a base X of 6 give 54.
				CenterPosition = new Vector2DF (turnLR ?
					this.Texture.Size.X - CenterPositionBase.X :
					CenterPositionBase.X, this.CenterPositionBase.Y);
			}

			this.TurnLR = turnLR;
		}

		public CharacterPart ()
		{
			this.TextureFilterType = TextureFilterType.Linear;
		}
	}

	class CharacterAnimationPart : CharacterPart
	{
		/// <summary>
		/// 数え上げ変数
		/// </summary>
		private uint Count;

		/// <summary>
		/// 何フレームで切り替わるか
		/// FPS依存
		/// </summary>
		public uint Speed { get; set; } = 1;

		/// <summary>
		/// 全何枚か
		/// </summary>
		public uint Length { get; set; }

		/// <summary>
		/// 素材名
		/// </summary>
		public string TextureName { get; set; }

		public int Digit { get; set; }

		/// <summary>
		/// 画像番号
		/// </summary>
		public uint Current
		{
			get
			{
				// The frame is the count divided by Speed, wrapped by Length. For example, Speed
				// 3, Length 4 and Count 14 give 4 % 4 = 0.
				return (Count / Speed) % Length;
			}
			set
			{
				// The sub-frame remainder is kept, so the next frame change keeps its timing.
				Count = (Count % Speed) + value * Speed;
			}
		}

		protected override void OnUpdate ()
		{
			// Zero Length or Speed would divide by zero, and a zero Digit leaves the texture
			// unchanged.
			if (Length > 0 && Speed > 0 && Digit > 0)
			{
				++Count;

				// The frame number is zero-padded to Digit digits. For example, Digit 2 and frame
				// 3 give the suffix "03".
				this.Texture = Resources.Texture [TextureName + this.Current.ToString ("D" + Digit)];
			}
		}
	}
}

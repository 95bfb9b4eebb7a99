/*
 * Shows the player character as a tree of sprite parts driven by the core character model. OnAdded
 * builds the parts once the object is on a layer, and it installs an idle parts updater. Update is
 * driven by the model's update event. It copies the position and infers a movement status from
 * position change, input and the scene's command helper ID. Setting Status swaps in a new parts
 * updater, and OnUpdate advances the animation counter that this updater consumes each frame.
 */
using asd;
using ModelCharacter = FairyScroll.Core.Model.Character;
using System;
using System.Linq;
using System.Diagnostics;

namespace FairyScroll.GUI.Game
{
	internal class Character : Object
	{
		/// <summary>
		/// Indexed by the CharPart constants, which cover slots 0 through 9 of the ten-element
		/// array.
		/// </summary>
		private CharacterPart[] Parts;

		private CharacterPartsUpdater CurrentPartsUpdater;

		private bool PartsUpdaterLocked;

		/// <summary>
		/// Position from the previous UpdateStatus, used to get this frame's movement.
		/// </summary>
		private Core.Vector2D OldPosition;

		public ModelCharacter Model
		{
			get;
			private set;
		}

		public float CurrentAnimationCount
		{
			get;
			set;
		}

		CharacterStatus _status = CharacterStatus.Idle;

		public CharacterStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				// Assigning the same status again does nothing, so the running updater keeps its
				// own animation state.
				if (_status != value)
				{
					//アップデーター切り替え可能ならパーツ切替更新
					if (!PartsUpdaterLocked)
					{
						// A change creates a fresh updater for the new status; any status without
						// a case falls back to the idle updater.
						StatusBefore = _status;

						bool jump = Model.IsJumpable;

						switch (value)
						{
							case CharacterStatus.Idle:
								CurrentPartsUpdater = new CharacterPartsUpdaterIdle (this, this.Parts);
								break;

							case CharacterStatus.Walking:
								CurrentPartsUpdater = new CharacterPartsUpdaterWalk (this, this.Parts);
								break;

							case CharacterStatus.JumpingUp:
								CurrentPartsUpdater = new CharacterPartsUpdaterJumpUp (this, this.Parts);
								break;

							case CharacterStatus.JumpingDown:
								CurrentPartsUpdater = new CharacterPartsUpdaterJumpDown (this, this.Parts);
								break;

							case CharacterStatus.Push:
								CurrentPartsUpdater = new CharacterPartsUpdaterPush (this, this.Parts);
								break;

							case CharacterStatus.Hold:
								CurrentPartsUpdater = new CharacterPartsUpdaterHold (this, this.Parts);
								break;

							default:
								CurrentPartsUpdater = new CharacterPartsUpdaterIdle (this, this.Parts);
								break;
						}
					}
					// The status is stored even while the updater is locked; the previous updater
					// then keeps running.
					_status = value;
				}
			}
		}

		/// <summary>
		/// アップデータを変更していいかどうか
		/// </summary>
		public bool IsUpdaterReplaceable
		{
			get;
			set;
		}

		public CharacterStatus StatusBefore { get; private set; } = CharacterStatus.Idle;

		public Character (ModelCharacter model)
		{
			this.Model = model;
			Scale = Consts.Scale;

			// Seeding with the current position makes the first movement delta zero.
			OldPosition = Model.SequentialPosition;
		}

		public override void Update ()
		{
			this.Position = Helper.RatioVector (Model.Position);

			UpdateStatus ();
		}

		/// <summary>
		/// Parts are built here rather than in the constructor, because RegistrationToLayer needs
		/// the object to already be on a layer.
		/// </summary>
		protected override void OnAdded ()
		{
			Parts = new CharacterPart [10];

			// ChildTransformingMode.All makes each part follow its parent's transform.
			Action<TextureObject2D, CharacterPart> addPart = (p, c) => p.AddChild (c, ChildManagementMode.RegistrationToLayer | ChildManagementMode.Disposal | ChildManagementMode.IsUpdated | ChildManagementMode.IsDrawn, ChildTransformingMode.All);

			Func<string, Vector2DF, CharacterPart> createPart = (t, cp) =>
				new CharacterPart ()
				{
					Texture = Resources.Texture [@"Character\" + t],
					CenterPositionBase = cp,
					CenterPosition = cp,
				};

			// The skirt gets no texture here; as an animation part, it picks its frame texture
			// itself.
			Func<Vector2DF, CharacterAnimationPart> createPartAnimation = cp =>
				new CharacterAnimationPart ()
				{
					CenterPositionBase = cp,
					CenterPosition = cp,
				};

			Parts [CharPart.LArm] = createPart ("Arm", new Vector2DF (6, 6));
			Parts [CharPart.RArm] = createPart ("Arm", new Vector2DF (6, 6));
			Parts [CharPart.LShoe] = createPart ("Shoe", new Vector2DF (23, 3));
			Parts [CharPart.RShoe] = createPart ("Shoe", new Vector2DF (23, 3));
			Parts [CharPart.LLeg] = createPart ("Leg", new Vector2DF (5, 0));
			Parts [CharPart.RLeg] = createPart ("Leg", new Vector2DF (5, 0));
			Parts [CharPart.Skirt] = createPartAnimation (new Vector2DF (36, 23));
			Parts [CharPart.Face] = createPart ("Face", new Vector2DF (30, 58));
			Parts [CharPart.Hair] = createPart ("Hair", new Vector2DF (38, 80));
			Parts [CharPart.Ribbon] = createPart ("Ribbon", new Vector2DF (20, 20));

			// The hierarchy is as follows: shoes hang under legs, hair under the face and the
			// ribbon under the hair, so each moves with its parent.
			addPart (this, Parts [CharPart.RLeg]);
			addPart (Parts [CharPart.RLeg], Parts [CharPart.RShoe]);

			addPart (this, Parts [CharPart.RArm]);

			addPart (this, Parts [CharPart.LLeg]);
			addPart (Parts [CharPart.LLeg], Parts [CharPart.LShoe]);

			addPart (this, Parts [CharPart.Skirt]);

			addPart (this, Parts [CharPart.LArm]);

			addPart (this, Parts [CharPart.Face]);
			addPart (Parts [CharPart.Face], Parts [CharPart.Hair]);
			addPart (Parts [CharPart.Hair], Parts [CharPart.Ribbon]);


			PartsUpdaterLocked = false;
			CurrentPartsUpdater = new CharacterPartsUpdaterIdle (this, Parts);
		}

		protected override void OnUpdate ()
		{
			// Visibility and facing come from the model every frame, and each part mirrors its
			// rotation center to match.
			this.IsDrawn = Model.IsVisible;
			this.TurnLR = Model.TurnLR;

			foreach (var part in Parts)
			{
				part.UpdateTurnLR (this.TurnLR);
			}

			// Truncating to uint makes the count advance by 1 and 2 alternately. For example, 1.5,
			// 3.0, 4.5 and 6.0 become 1, 3, 4 and 6.
			CurrentAnimationCount += 1.5f;
			CurrentPartsUpdater.OnUpdate (this.TurnLR, (uint) CurrentAnimationCount);

			EnableZoom ();
		}

		/// <summary>
		/// Statuses are checked in order of precedence. Hold comes first, if command helper 3 is
		/// active and Z reads 3. On the ground, Push needs helper 2 and a horizontal key held, and
		/// Walking needs movement beyond epsilon in the held key's direction; otherwise the status
		/// stays Idle. In the air, a Y delta above -epsilon means JumpingDown, and a larger
		/// negative delta means JumpingUp.
		/// </summary>
		private void UpdateStatus ()
		{
			var delta = (Model.SequentialPosition - OldPosition);

			var keys = ((Scene) Layer.Scene).CurrentInput;

			bool isPushOrHoldColumn = Input.PushOrHold (keys.Left) || Input.PushOrHold (keys.Right);

			//挙動パターンを照合して現在のステータスを決める
			CharacterStatus s = CharacterStatus.Idle;

			var sc = ((Scene) Layer.Scene);

			int chid = sc.Model.CommandHelperID;

			if (chid == 3 && keys.Z == 3)
			{
				s = CharacterStatus.Hold;
			}
			else if (Model.IsJumpable)
			{
				if (chid == 2 && isPushOrHoldColumn)
				{
					s = CharacterStatus.Push;
				}
				else if ((delta.X > Core.Consts.Epsilon && Input.PushOrHold (keys.Right)) ||//移動量0で入力してるけど
					(delta.X < -Core.Consts.Epsilon && Input.PushOrHold (keys.Left)))
				{
					s = CharacterStatus.Walking;
				}
				else if (Model.IsSlipping)
				{
					s = CharacterStatus.Idle;
				}

			}
			else if (delta.Y > -Core.Consts.Epsilon)
			{
				s = CharacterStatus.JumpingDown;
			}
			else
			{
				s = CharacterStatus.JumpingUp;
			}

			Status = s;

			// Updated last, so the next call measures only one frame of movement.
			OldPosition = Model.SequentialPosition;
		}

		/// <summary>
		/// Debug builds only; when X reads 1 it toggles the scale between 1 and Consts.Scale.
		/// </summary>
		[Conditional ("DEBUG")]
		private void EnableZoom ()
		{
			if (Layer == null) return;

			if (((Scene) Layer.Scene).CurrentInput.X == 1)
			{
				if (Scale.X < 1)
				{
					Scale = new Vector2DF (1, 1);
				}
				else
				{
					Scale = Consts.Scale;
				}
			}
		}
	}
}

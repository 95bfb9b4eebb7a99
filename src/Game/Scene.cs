/*
 * Runs one playable stage. On registration it builds the background, stage and indicator layers,
 * creates the stage model, and wraps each model object in a matching sprite that is refreshed from
 * the model's update event. Each frame it reads input, advances the model only while no pause,
 * confirm or death overlay is open, handles those overlays, and moves to the result dialog when
 * the model signals completion. Model notifications are mapped to sound effects and death
 * overlays. Debug builds add a measuring grid, click-to-edit selection and stage reloading.
 */
using System;
using System.Linq;
using asd;
using FairyScroll.Core;
using FairyScroll.GUI.Scene;
using FairyScroll.GUI.Game.Layer;
using System.Diagnostics;

using ModelStage = FairyScroll.Core.Model.Stage;
using ModelObject = FairyScroll.Core.Model.Object;

namespace FairyScroll.GUI.Game
{
	internal class Scene : SceneBase
	{
		/// <summary>
		/// エディットモードか否か
		/// </summary>
		private bool IsEditMode
		{
			get
			{
				// Edit mode is on whenever an edit callback has been registered.
				return StageEditRun.RefreshTarget != null;
			}
		}

		/// <summary>
		/// ステージ設置位置測量装置
		/// </summary>
		[Conditional ("DEBUG")]
		private void _InitalizeMeasure ()
		{
			// Draws a labelled vertical tick for each stage unit, then horizontal lines every 5
			// units for y from -6 to 5, labelled except at y = 0.
			int x = (int) Model.Length;

			var font = Engine.Graphics.CreateDynamicFont (string.Empty, 15, new Color (255, 255, 255), 0, new Color ());

			for (int i = 0; i < x; i ++)
			{
				var l = new GeometryObject2D
				{
					Shape = new LineShape
					{
						StartingPosition = Helper.RatioVector (i, -6),
						EndingPosition = Helper.RatioVector (i, 6),
						Thickness = 1
					},
					Color = new Color (0, 50, 150),
					DrawingPriority = 100
				};

				LayerStage.AddObject (l);

				var t = new TextObject2D
				{
					Font = font,
					Position = Helper.RatioVector (i, 0),
					Color = new Color (0, 50, 150),
					Text = i.ToString ()
				};

				LayerStage.AddObject (t);
			}

			for (int y = -6; y < 6; y ++)
			{
				for (int i = 0; i < x; i += 5)
				{
					var l = new GeometryObject2D
					{
						Shape = new LineShape
						{
							StartingPosition = Helper.RatioVector (i, y),
							EndingPosition = Helper.RatioVector (i + 5, y),
							Thickness = 1
						},
						Color = new Color (150, 50, 0),
						DrawingPriority = 100
					};

					LayerStage.AddObject (l);

					if (y != 0)
					{

						var t = new TextObject2D
						{
							Font = font,
							Position = Helper.RatioVector (i, y),
							Color = new Color (150, 50, 0),
							Text = y.ToString ()
						};

						LayerStage.AddObject (t);
					}
				}
			}
		}

		/// <summary>
		/// ステージエディット対象を更新
		/// </summary>
		[Conditional ("DEBUG")]
		private void _UpdateEditTarget ()
		{
			// Runs only while the left button state is Release.
			if (Engine.Mouse.LeftButton.ButtonState != MouseButtonState.Release) return;

			// Adding the camera source offset turns screen coordinates into stage coordinates.
			var mPos = Engine.Mouse.Position + LayerStage.Camera.Src.Position.To2DF ();

			// Each object's box spans its position ± its center times Consts.Scale, and the first
			// box containing the mouse wins.
			var target = LayerStage.Objects
				.OfType<TextureObject2D> ()
				.Where (x =>
					x is Obstacle ||
					x is Item ||
					x is Scenery
				)
				.Select (x => new { x, p0 = x.Position - x.CenterPosition * Consts.Scale })
				.Select (x => new { x, p1 = x.x.Position + x.x.CenterPosition * Consts.Scale })
				.Where (x => x.x.p0.X < mPos.X && x.x.p0.Y < mPos.Y && mPos.X < x.p1.X && mPos.Y < x.p1.Y)
				.Select (x => x.x.x)
				.FirstOrDefault ();

			if (target == null) return;

			ModelObject targetObject = null;

			if (target is Obstacle)
			{
				targetObject = ((Obstacle) target).Model;
			}
			else if (target is Item)
			{
				targetObject = ((Item) target).Model;
			}
			else if (target is Scenery)
			{
				targetObject = ((Scenery) target).Model;
			}

			StageEditRun.RefreshTarget (targetObject);
		}

		/// <summary>
		/// 指定キーで現在表示中の2Dオブジェクトを削除して、ステージを読み直す
		/// </summary>
		[Conditional ("DEBUG")]
		private void _ReloadStageModel ()
		{
			// On a J press, every sprite and background layer is cleared, resources and data are
			// reloaded, and the stage is rebuilt.
			if (Engine.Keyboard.GetKeyState (Keys.J) != KeyState.Push) return;

			float character_x = Model.Character.Position.X;//次のステージでのキャラクターの位置を控えておく


			foreach (var x in LayerStage.Objects.OfType<TextureObject2D> ().ToArray ())
			{
				LayerStage.RemoveObject (x);
			}

			foreach (var x in LayerBack.Objects.OfType<TextureObject2D> ().ToArray ())
			{
				LayerBack.RemoveObject (x);
			}

			foreach (var layer in Layers.OfType<BackGenerate> ().ToArray ())
			{
				RemoveLayer (layer);
			}

			Resources.Initialize ();
			Data.Initalize (Engine.TargetFPS, Resources.Data);

			InitalizeStageModel ();

			// Restores the remembered X at y = -0.5 so play continues where it was.
			Model.Character.SequentialPosition = new Vector2D (character_x, -0.5f);
		}

		public ModelStage Model
		{
			get;
			private set;
		}

		public int StageID
		{
			get;
			private set;
		}

		public Character Character
		{
			get;
			private set;
		}

		public Input CurrentInput
		{
			get;
			private set;
		}
		
		public BackDraw LayerBack
		{
			get;
			private set;
		}

		public Layer.Stage LayerStage
		{
			get;
			private set;
		}

		public Indicator LayerIndicator
		{
			get;
			private set;
		}

		/// <summary>
		/// ポーズ用のレイヤー
		/// </summary>
		private Pause LayerPause;

		/// <summary>
		/// 確認用のレイヤー
		/// </summary>
		private Confirm LayerConfirm;

		public Dead LayerDead
		{
			get;
			private set;
		}

		/// <summary>転がりSEの再生ID</summary>
		int? SEPlayingIDRolling;

		/// <summary>シーソーSEの再生ID</summary>
		int? SEPlayingIDSeesaw;

		public Scene (int stageID)
		{
			StageID = stageID;
		}

		protected override void OnRegistered ()
		{
			// The layers must exist before InitalizeStageModel adds objects to them.
			InitalizeLayer ();
			InitalizeStageModel ();

			if (IsEditMode) _InitalizeMeasure ();

			SoundManager.StopBGM (Consts.FadeDuration);
			SoundManager.StartBGM (Resources.BGM [Model.BGM], Consts.FadeDuration);
		}

		private void InitalizeLayer ()
		{
			LayerBack = new BackDraw ();
			AddLayer (LayerBack);

			LayerStage = new Layer.Stage ();
			AddLayer (LayerStage);

			LayerIndicator = new Indicator ();
			AddLayer (LayerIndicator);
		}

		private void InitalizeStageModel ()
		{
			Model = new ModelStage (StageID);

			foreach (ModelObject x in Model.Objects)
			{
				Object obj;

				// The model's Type string picks the sprite class, and any unknown type throws.
				switch (x.Type)
				{
					case "Character":
						obj = new Character (x as FairyScroll.Core.Model.Character);
						LayerStage.AddObject (obj);
						break;

					case "Obstacle":
						obj = new Obstacle (x as FairyScroll.Core.Model.Obstacle);
						LayerStage.AddObject (obj);
						break;

					case "Scenery":
						obj = new Scenery (x as FairyScroll.Core.Model.Scenery);
						LayerStage.AddObject (obj);
						break;

					case "Background":
						obj = new Background (x as FairyScroll.Core.Model.Background);
						LayerBack.AddObject (obj);
						// The background's texture generator also runs as a scene layer.
						AddLayer ((obj as Background).BackGen);
						break;

					case "Item":
						obj = new Item (x as FairyScroll.Core.Model.Item);
						LayerStage.AddObject (obj);
						break;

					default:
						throw new NotImplementedException (x.Type);
				}

				// The sprite now follows the model: each model update calls the sprite's Update.
				x.OnUpdate += obj.Update;

				if (obj is Character)
				{
					this.Character = obj as Character;
				}
			}

			// Event names map to sound effects, and unknown names are ignored. Looping rolling and
			// seesaw sounds keep their play IDs so the matching stop event can end them. Death
			// events stop the stage layer and open a Dead layer. Once that layer is set,
			// OnUpdating stops advancing the model.
			Model.NotifyEvent += str =>
			{
				Console.WriteLine ($"SE start:{str}");

				switch (str)
				{
					case "Jump":
						SoundManager.PlaySE (Resources.SE ["CharacterJump"]);
						break;
					case "HighJump":
						SoundManager.PlaySE (Resources.SE ["CharacterJump2"]);
						break;
					case "RollingStart":
						SEPlayingIDRolling = SoundManager.PlaySE (Resources.SE ["Rolling"]);
						break;
					case "RollingStop":
						if (SEPlayingIDRolling.HasValue)
						{
							SoundManager.StopSE (SEPlayingIDRolling.Value);
						}

						SEPlayingIDRolling = null;
						break;
					case "SeesawStart":
						SEPlayingIDSeesaw = SoundManager.PlaySE (Resources.SE ["Seesaw1"]);
						break;
					case "SeesawStop":
						if (SEPlayingIDSeesaw.HasValue)
						{
							SoundManager.StopSE (SEPlayingIDSeesaw.Value);
						}

						SEPlayingIDSeesaw = null;
						SoundManager.PlaySE (Resources.SE ["Seesaw2"]);
						break;
					case "BirdL":
						SoundManager.PlaySE (Resources.SE ["Bird2L"]);
						break;
					case "BirdR":
						SoundManager.PlaySE (Resources.SE ["Bird2R"]);
						break;

					case "TimeLimitWarning":
						SoundManager.PlaySE (Resources.SE ["crow1"]);
						break;

					case "CharacterDead":
						SoundManager.PlaySE (Resources.SE ["CharacterDead"]);
						LayerStage.IsActive = false;
						LayerDead = new Dead ("時間切れ");
						this.AddLayer (LayerDead);
						break;

					case "CharacterDead2":
						SoundManager.PlaySE (Resources.SE ["CharacterDead2"]);
						LayerStage.IsActive = false;
						LayerDead = new Dead ("水に落ちた");
						this.AddLayer (LayerDead);
						break;

					case "CharacterDead3":
						SoundManager.PlaySE (Resources.SE ["CharacterDead3"]);
						LayerStage.IsActive = false;
						LayerDead = new Dead ("トゲトゲは痛いっ");
						this.AddLayer (LayerDead);
						break;

					case "Return0":
						SoundManager.PlaySE (Resources.SE ["Return0"]);
						break;
					case "Return1":
						SoundManager.PlaySE (Resources.SE ["Return1"]);
						break;
					case "Return2":
						SoundManager.PlaySE (Resources.SE ["Return2"]);
						break;
				}
			};
		}

		protected override void OnUpdating ()
		{
			// In goal mode the model gets an input with nothing held, so the player can no longer
			// steer.
			if (!Model.GoalMode)
			{
				CurrentInput = Input.GetCurentState ();
			}
			else
			{
				CurrentInput = Input.AllFree ();
			}

			// The model is frozen while any overlay layer is open.
			if (LayerPause == null && LayerConfirm == null && LayerDead == null)
			{
				Engine.Profiler.Start ((int) ProfilerIndex.Logic);
				Model.Update (CurrentInput.ToCoreInput ());
				Engine.Profiler.End ((int) ProfilerIndex.Logic);
			}

			ProcessPause ();
			ProcessGoal ();

			// A command helper ID of -1 marks the stage as finished. The collected count is the
			// number of items that no longer exist. IsTransiting stops the dialog from being
			// created again on later frames.
			if (Model.CommandHelperID == -1 && !IsTransiting)
			{
				int itemsCollected = Model.Objects.OfType<Core.Model.Item> ().Count (x => !x.IsExist);
				DialogCommon dialog = new DialogCommon ();
				dialog.ChangeLayer (new FairyScroll.GUI.Layer.Result (StageID, itemsCollected, Model.CurrentTime));
				TransitTo (dialog);
			}

			if (IsEditMode) { _UpdateEditTarget (); _ReloadStageModel (); }
		}

		private void ProcessPause ()
		{
			// Pause cannot open over the confirm or death layers.
			if (LayerConfirm != null || LayerDead != null) return;

			if (LayerPause == null)
			{
				if (CurrentInput.Esc == 1)
				{
					//ポーズメニュー起動
					LayerPause = new Pause ();
					// Stage, background and indicator layers are suspended together and later
					// resumed together.
					LayerStage.IsActive = false;
					this.AddLayer (LayerPause);

					LayerBack.IsUpdated = false;
					LayerIndicator.IsUpdated = false;

					SoundManager.PlaySE (Resources.SE ["Pause"]);
				}
			}
			else
			{
				// The pause layer signals that it is closing by clearing its own IsUpdated; the
				// scene then restores the layers and disposes it.
				if (!LayerPause.IsUpdated)
				{
					//ポーズメニュー終了
					LayerStage.IsActive = true;

					LayerBack.IsUpdated = true;
					LayerIndicator.IsUpdated = true;

					this.RemoveLayer (LayerPause);
					LayerPause.Dispose ();
					LayerPause = null;
				}
			}
		}

		private void ProcessGoal ()
		{
			// Only at the door, and with no pause or death layer open, does Z open the confirm
			// layer. The confirm layer closes the same way the pause layer does.
			if (Model.IsAtDoor)
			{
				if (LayerPause != null || LayerDead != null) return;

				if (LayerConfirm == null)
				{
					if (CurrentInput.Z == 1)
					{
						LayerConfirm = new Confirm ();
						LayerStage.IsActive = false;
						this.AddLayer (LayerConfirm);

						LayerBack.IsUpdated = false;
						LayerIndicator.IsUpdated = false;
					}
				}
				else
				{
					if (!LayerConfirm.IsUpdated)
					{
						LayerStage.IsActive = true;

						LayerBack.IsUpdated = true;
						LayerIndicator.IsUpdated = true;

						this.RemoveLayer (LayerConfirm);
						LayerConfirm.Dispose ();
						LayerConfirm = null;
					}
				}
			}
		}
	}
}

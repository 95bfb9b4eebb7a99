/*
 * Samples the keyboard and the first joystick into a code for each button. The constants set bit 0
 * for down now and bit 1 for down in the previous sample. GetCurentState picks a button map from
 * ConfigData.Controller and finds stick directions from the axis values kept in AxesRaw between
 * calls. It then merges the keyboard, button and stick codes with bitwise OR.
 */
using asd;
using System;

namespace FairyScroll.GUI
{
	public class Input
	{
		public const uint Free = 0;
		public const uint Push = 1;
		public const uint Hold = 3;
		public const uint Release = 2;
		public UInt32 Up { get; private set; }
		public UInt32 Down { get; private set; }
		public UInt32 Left { get; private set; }
		public UInt32 Right { get; private set; }
		public UInt32 Z { get; private set; }
		public UInt32 X { get; private set; }
		public UInt32 Esc { get; private set; }
		public UInt32 Space { get; private set; }

		public static bool PushOrHold(UInt32 i)
		{
			// Tests bit 0, which is true for Push (1) and Hold (3).
			return (i % 2) == 1;
		}

		private Input()
		{
		}

		/// <summary>
		/// Clears Left, Right and Space on the given instance and returns that same instance.
		/// </summary>
		public static Input MaskedControl(Input s)
		{
			s.Left = 0;
			s.Right = 0;
			s.Space = 0;

			return s;
		}

		public static Input AllFree()
		{
			return new Input();
		}

		/// <summary>
		/// Holds the axis values from the previous call. They are compared before being
		/// overwritten, so bit 1 reflects the last frame.
		/// </summary>
		private static float[] AxesRaw = new float[2];

		private static UInt32 Convert(Keys key, Joystick joystick, int button, uint analog)
		{
			// The key state is shifted by one and wrapped modulo 4 into the 0–3 code range.
			uint key_input = ((uint)Engine.Keyboard.GetKeyState(key) + 1) % 4;
			if (joystick != null)
			{
				uint button_input = (uint)joystick.GetButtonState(button);
				// Button values 0, 1 and 2 become 1, 2 and 0, and 3 stays 3.
				button_input = button_input == 3 ? 3 : (button_input + 1) % 3;
				// OR-ing lets any source press the button: a key Push (1) with a stick Release (2)
				// gives Hold (3).
				return key_input | button_input | analog;
			}
			return key_input;
		}

		private static PadButtonSet ForPS4Ctrl = new PadButtonSet
		{
			Up = 14, Down = 16, Left = 17, Right = 15, Z = 2, X = 0, Esc = 9, Space = 1,
			AnalogX = 0, AnalogY = 1, AnalogYInv = false,
		};

		private static PadButtonSet ForXBox = new PadButtonSet
		{
			Up = 10, Down = 12, Left = 13, Right = 11, Z = 1, X = 2, Esc = 7, Space = 0,
			AnalogX = 0, AnalogY = 1, AnalogYInv = true
		};

		private static PadButtonSet CurrentSet = ForXBox;

		public static Input GetCurentState()
		{
			CurrentSet = ConfigData.Controller == 1 ? ForPS4Ctrl : ForXBox;

			var result = new Input();

			UInt32 analogV = 0;
			UInt32 analogA = 0;
			UInt32 analogV_2 = 0;
			UInt32 analogA_2 = 0;

			asd.Joystick joy0 = null;
			if (asd.Engine.JoystickContainer.GetIsPresentAt(0))
			{
				joy0 = asd.Engine.JoystickContainer.GetJoystickAt(0);
				if(joy0.AxesCount >= 2)
				{
					// Bit 1 comes from last frame's stick position, compared with the ±0.5
					// threshold.
					analogA = AxesRaw[CurrentSet.AnalogX] < -Consts.AnalogInputThreshold ? (uint)2 : 0;
					analogA_2 = AxesRaw[CurrentSet.AnalogX] > Consts.AnalogInputThreshold ? (uint)2 : 0;
					analogV = AxesRaw[CurrentSet.AnalogY] < -Consts.AnalogInputThreshold ? (uint)2 : 0;
					analogV_2 = AxesRaw[CurrentSet.AnalogY] > Consts.AnalogInputThreshold ? (uint)2 : 0;

					for (int i = 0; i < 2; ++i)
					{
						AxesRaw[i] = joy0.GetAxisState(i);
					}

					analogA |= AxesRaw[CurrentSet.AnalogX] < -Consts.AnalogInputThreshold ? (uint)1 : 0;
					analogA_2 |= AxesRaw[CurrentSet.AnalogX] > Consts.AnalogInputThreshold ? (uint)1 : 0;
					analogV |= AxesRaw[CurrentSet.AnalogY] < -Consts.AnalogInputThreshold ? (uint)1 : 0;
					analogV_2 |= AxesRaw[CurrentSet.AnalogY] > Consts.AnalogInputThreshold ? (uint)1 : 0;

					// Swaps up and down when the map marks the Y axis as inverted.
					if (CurrentSet.AnalogYInv)
					{
						var tmp = analogV;
						analogV = analogV_2;
						analogV_2 = tmp;
					}
				}
			}

			result.Up = Convert(Keys.Up, joy0, CurrentSet.Up, analogV );
			result.Down = Convert(Keys.Down, joy0, CurrentSet.Down, analogV_2);
			result.Left = Convert(Keys.Left, joy0, CurrentSet.Left, analogA );
			result.Right = Convert(Keys.Right, joy0, CurrentSet.Right, analogA_2);
			result.Z = Convert(Keys.Z, joy0, CurrentSet.Z, 0);
			result.X = Convert(Keys.X, joy0, CurrentSet.X, 0);
			result.Esc = Convert(Keys.Escape, joy0, CurrentSet.Esc, 0);
			result.Space = Convert(Keys.Space, joy0, CurrentSet.Space, 0);

			return result;
		}

		public Core.Input ToCoreInput()
		{
			// Casts each code straight to Core.InputState. X and Esc are not carried over.
			return new Core.Input()
			{
				Up = (Core.InputState)Up,
				Down = (Core.InputState)Down,
				Space = (Core.InputState)Space,
				Left = (Core.InputState)Left,
				Right = (Core.InputState)Right,
				Z = (Core.InputState)Z,
			};
		}

		public static CtrlType CtrlIdentify()
		{
			// A pad is recognized only by exact name, axis count and button count. Any other pad
			// is UnknownCtrl, and no pad at slot 0 means keyboard.
			if (asd.Engine.JoystickContainer.GetIsPresentAt(0))
			{
				var joy = asd.Engine.JoystickContainer.GetJoystickAt(0);

				if (joy.JoystickName == "Wireless Controller" && joy.AxesCount == 6 && joy.ButtonsCount == 18)
					return CtrlType.PS4;

				if (joy.JoystickName == "Xbox 360 Controller" && joy.AxesCount == 6 && joy.ButtonsCount == 14)
					return CtrlType.XBox;

				return CtrlType.UnknownCtrl;
			}
			else
			{
				return CtrlType.KeyBoard;
			}
		}
	}
}

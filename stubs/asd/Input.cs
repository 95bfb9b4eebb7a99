// Stand-in for the engine (namespace asd): keyboard, mouse and pad, driven by the input script on
// standard input (see DESIGN.md, "Driving the program").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace asd
{
	public enum Keys { Up, Down, Left, Right, Z, X, J, Escape, Space, Enter }

	public enum KeyState { Push = 0, Release = 1, Hold = 2, Free = 3 }

	public enum ButtonState { Push = 0, Release = 1, Free = 2, Hold = 3 }

	public enum MouseButtonState { Push = 0, Release = 1, Hold = 2, Free = 3 }

	public class Keyboard
	{
		public KeyState GetKeyState(Keys key) => (KeyState)Script.Phase("K" + key);
	}

	public class MouseButton
	{
		public MouseButtonState ButtonState => (MouseButtonState)Script.Phase("Click");
	}

	public class Mouse
	{
		public Vector2DF Position => Script.MousePosition;
		public MouseButton LeftButton { get; } = new MouseButton();
	}

	public class Joystick
	{
		internal Joystick(string name, int axes, int buttons)
		{
			JoystickName = name;
			AxesCount = axes;
			ButtonsCount = buttons;
		}

		public string JoystickName { get; }
		public int AxesCount { get; }
		public int ButtonsCount { get; }

		public ButtonState GetButtonState(int index)
		{
			if (index >= ButtonsCount) return ButtonState.Free;
			var p = (KeyState)Script.Phase("Button" + index);
			return p == KeyState.Hold ? ButtonState.Hold : p == KeyState.Free ? ButtonState.Free : (ButtonState)p;
		}

		public float GetAxisState(int index) => index < AxesCount && Script.Axes.TryGetValue(index, out var v) ? v : 0;
	}

	public class JoystickContainer
	{
		readonly Joystick pad;

		// ASD_JOYSTICK="<name>,<axes>,<buttons>" plugs in pad 0.
		internal JoystickContainer()
		{
			var p = Environment.GetEnvironmentVariable("ASD_JOYSTICK")?.Split(',');
			if (p != null && p.Length >= 3 && int.TryParse(p[p.Length - 2], out var axes) && int.TryParse(p[p.Length - 1], out var buttons))
				pad = new Joystick(string.Join(",", p.Take(p.Length - 2)), axes, buttons);
		}

		/// <summary>
		/// Only index 0 can hold a pad here, and only when the variable is set, whereas the
		/// engine's container reports every connected joystick.
		/// </summary>
		public bool GetIsPresentAt(int at) => at == 0 && pad != null;
		public Joystick GetJoystickAt(int at) => at == 0 ? pad : null;
	}

	// The input script: each line holds its inputs for N frames (default 1), then releases them
	// for one frame; a line without inputs waits N frames (default 0).
	static class Script
	{
		static HashSet<string> now, before, line;
		static Dictionary<int, float> lineAxes;
		static int holdFrames, frames;
		static bool screen;

		internal static Dictionary<int, float> Axes { get; private set; }
		internal static Vector2DF MousePosition { get; private set; }

		internal static void Reset()
		{
			now = before = line = new HashSet<string>();
			Axes = lineAxes = new Dictionary<int, float>();
			holdFrames = frames = 0;
			screen = false;
			MousePosition = default(Vector2DF);
		}

		// Push 0, Release 1, Hold 2, Free 3 (the KeyState codes).
		internal static int Phase(string input)
		{
			bool n = now.Contains(input), b = before.Contains(input);
			return n ? (b ? 2 : 0) : (b ? 1 : 3);
		}

		// Moves to the next input frame; false once the script has ended.
		internal static bool Next()
		{
			while (frames == 0)
			{
				if (screen)
				{
					screen = false;
					Engine.PrintScreen();
				}
				var text = Console.In.ReadLine();
				if (text == null) return false;
				Parse(text);
			}
			before = now;
			now = holdFrames > 0 ? line : new HashSet<string>();
			Axes = holdFrames > 0 ? lineAxes : new Dictionary<int, float>();
			holdFrames--;
			frames--;
			return true;
		}

		static void Parse(string text)
		{
			var tokens = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
			int n = -1;
			if (tokens.Count > 0 && int.TryParse(tokens[tokens.Count - 1], out n))
				tokens.RemoveAt(tokens.Count - 1);
			else
				n = -1;

			line = new HashSet<string>();
			lineAxes = new Dictionary<int, float>();
			foreach (var t in tokens)
			{
				var eq = t.IndexOf('=');
				var value = eq < 0 ? "" : t.Substring(eq + 1);
				var xy = value.Split(',');
				if (t == "screen")
					screen = true;
				else if (t.StartsWith("Click=") && xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
					&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
				{
					MousePosition = new Vector2DF(x, y);
					line.Add("Click");
				}
				else if (t.StartsWith("Button") && int.TryParse(t.Substring(6), out var b))
					line.Add("Button" + b);
				else if (t.StartsWith("Axis") && eq > 4 && int.TryParse(t.Substring(4, eq - 4), out var a)
					&& float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
					lineAxes[a] = v;
				else if (Enum.IsDefined(typeof(Keys), t))
					line.Add("K" + t);
			}

			if (line.Count > 0 || lineAxes.Count > 0)
			{
				holdFrames = n < 0 ? 1 : n;
				frames = holdFrames + 1;
			}
			else
			{
				holdFrames = 0;
				frames = Math.Max(n, 0);
			}
		}
	}
}

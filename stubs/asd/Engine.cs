// Stand-in for the engine (namespace asd): the frame loop. No window; what would be on screen is
// printed on standard output (`scene`, `text`, `sound` and, on request, `draw` lines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace asd
{
	public enum ColorSpaceType { LinearSpace }

	public class EngineOption
	{
		public ColorSpaceType ColorSpace { get; set; }
	}

	public static class Engine
	{
		static Scene current, next;
		static bool closed;
		static string lastText;

		public static FileSystem File { get; private set; }
		public static Graphics Graphics { get; private set; }
		public static Sound Sound { get; private set; }
		public static Keyboard Keyboard { get; private set; }
		public static Mouse Mouse { get; private set; }
		public static JoystickContainer JoystickContainer { get; private set; }
		public static Profiler Profiler { get; private set; }
		public static bool ProfilerIsVisible { get; set; }
		public static int TargetFPS => 60;
		public static Vector2DI WindowSize { get; private set; }

		/// <summary>
		/// Always returns true and ignores the title and the option; the engine's own Initialize
		/// opens a window and returns false when it cannot start.
		/// </summary>
		public static bool Initialize(string title, int width, int height, EngineOption option)
		{
			current = next = null;
			closed = false;
			lastText = "text";
			File = new FileSystem();
			Graphics = new Graphics();
			Sound = new Sound();
			Keyboard = new Keyboard();
			Mouse = new Mouse();
			JoystickContainer = new JoystickContainer();
			Profiler = new Profiler();
			ProfilerIsVisible = false;
			WindowSize = new Vector2DI(width, height);
			Script.Reset();
			return true;
		}

		public static void Terminate() => current = next = null;

		public static void Close() => closed = true;

		/// <summary>
		/// Reads the next input frame from the script instead of window messages, and gives false
		/// once Close was called or standard input ends.
		/// </summary>
		public static bool DoEvents() => !closed && Script.Next();

		public static void ChangeScene(Scene scene) => next = scene;

		// No fade is drawn: the scene changes on the next frame.
		public static void ChangeSceneWithTransition(Scene scene, Transition transition, bool doAutoDispose = false) => next = scene;

		public static void Update()
		{
			if (next != null)
			{
				current = next;
				next = null;
				Console.WriteLine("scene " + current.GetType().FullName);
				current.Registered();
			}
			if (current == null) return;
			while (current.Commit()) { }
			current.Update();
			Sound.Tick();

			var texts = Drawn().Select(d => d.obj).OfType<TextObject2D>().Where(t => !string.IsNullOrEmpty(t.Text)).Select(t => t.Text).ToList();
			var line = texts.Count == 0 ? "text" : "text " + string.Join(" | ", texts);
			if (line != lastText) Console.WriteLine(line);
			lastText = line;
		}

		static IEnumerable<(Layer2D layer, Object2D obj)> Drawn() =>
			current == null ? Enumerable.Empty<(Layer2D, Object2D)>() :
			current.DrawnLayers.OfType<Layer2D>().SelectMany(l => l.DrawnObjects.Select(o => (l, o)));

		static string F(float v) => v.ToString("0.#", CultureInfo.InvariantCulture);
		static string F(Vector2DF v) => F(v.X) + "," + F(v.Y);

		// One line per drawn object: layer, type, texture file or text, position on screen, scale.
		internal static void PrintScreen()
		{
			foreach (var (layer, obj) in Drawn())
			{
				string what =
					obj is TextureObject2D t && t.Texture != null ? t.Texture.Name :
					obj is TextObject2D x && !string.IsNullOrEmpty(x.Text) ? "\"" + x.Text + "\"" :
					obj is GeometryObject2D g && g.Shape is LineShape s ? "line " + F(s.StartingPosition) + " " + F(s.EndingPosition) :
					null;
				if (what != null)
					Console.WriteLine($"draw {layer.GetType().Name} {obj.GetType().Name} {what} {F(layer.ToScreen(obj.GlobalPosition))} x{F(obj.GlobalScale)}");
			}
		}
	}
}

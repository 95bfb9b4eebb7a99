// Stand-in for the engine (namespace asd): files, textures, fonts and sound. Nothing is decoded
// or played; a texture knows its PNG size, a sound prints its file when played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace asd
{
	public class StaticFile
	{
		internal StaticFile(byte[] buffer) { Buffer = buffer; }

		public byte[] Buffer { get; }
		public int Size => Buffer.Length;
	}

	public class FileSystem
	{
		// Each root answers a normalised path ("a/b.png") with its bytes, or null.
		readonly List<Func<string, byte[]>> roots = new List<Func<string, byte[]>>();

		static string Normalise(string path) => path.Replace('\\', '/');

		public void AddRootDirectory(string path)
		{
			var dir = Path.GetFullPath(Normalise(path));
			roots.Add(p =>
			{
				var f = Path.Combine(dir, p);
				return System.IO.File.Exists(f) ? System.IO.File.ReadAllBytes(f) : null;
			});
		}

		// A package is a plain zip; the password is not used.
		public void AddRootPackageWithPassword(string path, string password)
		{
			path = Normalise(path);
			if (!System.IO.File.Exists(path)) return;
			var entries = new Dictionary<string, byte[]>();
			using (var zip = new ZipArchive(System.IO.File.OpenRead(path), ZipArchiveMode.Read))
				foreach (var e in zip.Entries)
				{
					if (e.Name.Length == 0) continue;
					using (var s = e.Open())
					{
						var m = new MemoryStream();
						s.CopyTo(m);
						entries[Normalise(e.FullName).TrimStart('/')] = m.ToArray();
					}
				}
			roots.Add(p => entries.TryGetValue(p, out var b) ? b : null);
		}

		internal byte[] Read(string path)
		{
			var p = Normalise(path).TrimStart('/');
			foreach (var r in roots)
			{
				var b = r(p);
				if (b != null) return b;
			}
			return null;
		}

		public StaticFile CreateStaticFile(string path)
		{
			var b = Read(path);
			return b == null ? null : new StaticFile(b);
		}
	}

	public class Texture2D
	{
		readonly string path;
		readonly CameraObject2D camera;

		internal Texture2D(Vector2DI size, string path, CameraObject2D camera)
		{
			Size = size;
			this.path = path;
			this.camera = camera;
		}

		public Vector2DI Size { get; }

		// What the screen dump shows: the file, or the layer whose camera renders into it.
		internal string Name => camera == null ? path : "[" + camera.Layer?.GetType().Name + "]";
	}

	public enum WritingDirection { Horizontal }

	public class Font
	{
		readonly int glyph;

		internal Font(int glyph) { this.glyph = glyph; }

		/// <summary>
		/// Every character counts as one square of the font's size here, so the width is the text's
		/// length times that size, and null text gives 0. A real engine font measures each glyph it
		/// draws.
		/// </summary>
		public Vector2DI CalcTextureSize(string text, WritingDirection writingDirection) => new Vector2DI((text?.Length ?? 0) * glyph, glyph);
	}

	public class Graphics
	{
		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

		public Texture2D CreateTexture2D(string path)
		{
			var b = Engine.File.Read(path);
			if (b == null) return null;
			// PNG: 8-byte signature, IHDR length and type, then width and height.
			var png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
			return new Texture2D(png ? new Vector2DI(BigEndian(b, 16), BigEndian(b, 20)) : default(Vector2DI), path, null);
		}

		/// <summary>
		/// The font file is only checked for existence and never read, and every such font gets a
		/// size of 32 whatever the file holds.
		/// </summary>
		public Font CreateFont(string path) => Engine.File.Read(path) == null ? null : new Font(32);

		public Font CreateDynamicFont(string font, int fontSize, Color color, int outlineSize, Color outlineColor) => new Font(fontSize);
	}

	public class SoundSource
	{
		internal SoundSource(string path) { Path = path; }

		internal string Path { get; }
		public float LoopStartingPoint { get; set; }
		public float LoopEndPoint { get; set; }
		public bool IsLoopingMode { get; set; }
	}

	public class Sound
	{
		class Channel
		{
			public bool Playing = true;
			public float Volume = 1, Gain = 1, GainStep;
		}

		readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
		int nextId = 1;

		Channel Get(int id) => channels.TryGetValue(id, out var c) ? c : new Channel { Playing = false };

		public SoundSource CreateSoundSource(string path, bool isDecompressed) => Engine.File.Read(path) == null ? null : new SoundSource(path);

		public int Play(SoundSource source)
		{
			Console.WriteLine("sound " + source.Path);
			channels[nextId] = new Channel();
			return nextId++;
		}

		public void SetVolume(int id, float volume) => Get(id).Volume = volume;

		public void FadeIn(int id, float second)
		{
			var c = Get(id);
			c.Gain = 0;
			c.GainStep = 1 / Math.Max(second * Engine.TargetFPS, 1);
		}

		// The sound counts as stopped from the start of its fade.
		public void FadeOut(int id, float second)
		{
			var c = Get(id);
			c.GainStep = -c.Gain / Math.Max(second * Engine.TargetFPS, 1);
			c.Playing = false;
		}

		public void Stop(int id) => Get(id).Playing = false;

		public bool GetIsPlaying(int id) => Get(id).Playing;

		internal void Tick()
		{
			foreach (var c in channels.Values)
				c.Gain = Math.Min(1, Math.Max(0, c.Gain + c.GainStep));
		}
	}

	public class Profiler
	{
		/// <summary>
		/// The profiler records no timings in this stub; both calls do nothing.
		/// </summary>
		public void Start(int id) { }
		public void End(int id) { }
	}
}

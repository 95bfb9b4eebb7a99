/*
 * Loads every asset once at startup into read-only dictionaries keyed by file name without its
 * extension. Each category's folder is listed in a matching .txt file of names, and a missing list
 * or asset throws FileNotFoundException. Animations and BGM loop points are read from Data
 * entries, so Data must be filled before those two steps and BGM before the loop points are
 * applied.
 */
using asd;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace FairyScroll.GUI
{
	internal static class Resources
	{
		public static ReadOnlyDictionary<string, Texture2D> Texture { get; private set; }
		
		public static ReadOnlyDictionary<string, SoundSource> BGM { get; private set; }
		public static ReadOnlyDictionary<string, SoundSource> SE { get; private set; }

		public static ReadOnlyDictionary<string, XmlElement> Data { get; private set; }

		public static ReadOnlyDictionary<string, Font> Font { get; private set; }

		public static ReadOnlyDictionary<string, Animation> Animations{ get; private set; }


		public static void Initialize()
		{

			Func<string, IEnumerable<string>> GetResourceList = l =>
			{
				string name = l + ".txt";
				var s = asd.Engine.File.CreateStaticFile(name);
				if (s == null) throw new FileNotFoundException();

				// Splitting on CR and LF with empty entries removed means blank lines and
				// two-character line endings are ignored.
				return s.Size == 0 ? new string[] { } : Encoding.UTF8.GetString(s.Buffer).Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			};

			Action<Dictionary<string, Texture2D>, string> LoadTexture = (dic, name) =>
			{
				string file = "Texture\\" + name;
				var t = asd.Engine.Graphics.CreateTexture2D(file);
				if (t == null) throw new FileNotFoundException(file);

				// Replace removes every ".png" in the name, not only the suffix. A repeated key
				// overwrites the earlier entry.
				dic[name.Replace(".png", "")] = t;
			};

			Action<Dictionary<string, SoundSource>, string> LoadSE = (dic, name) =>
			{
				string file = "SE\\" + name;
				// SE and BGM loading differ only in folder and in the second argument to
				// CreateSoundSource.
				var s = asd.Engine.Sound.CreateSoundSource(file, true);
				if (s == null) throw new FileNotFoundException(file);

				dic[name.Replace(".ogg", "")] = s;
			};

			Action<Dictionary<string, SoundSource>, string> LoadBGM = (dic, name) =>
			{
				string file = "BGM\\" + name;
				var s = asd.Engine.Sound.CreateSoundSource(file, false);
				if (s == null) throw new FileNotFoundException(file);

				dic[name.Replace(".ogg", "")] = s;
			};

			Action<Dictionary<string, XmlElement>, string> LoadData = (dic, name) =>
			{
				string file = "Data\\" + name;

				var s = asd.Engine.File.CreateStaticFile(file);
				if (s == null) throw new FileNotFoundException(file);

				string str = Encoding.UTF8.GetString(s.Buffer);
				XmlDocument xml = new XmlDocument();
				xml.LoadXml(str);

				// Stores the document's first element, which is its root.
				dic[name.Replace(".xml", "")] = xml.ChildNodes.OfType<XmlElement>().First();
			};

			Action<Dictionary<string, Font>, string> LoadFont = (dic, name) =>
			{
				string file = "Font\\" + name;
				var t = asd.Engine.Graphics.CreateFont(file);
				if (t == null) throw new FileNotFoundException(file);

				dic[name.Replace(".aff", "")] = t;
			};

			var rl = GetResourceList("Texture");
			var texture = new Dictionary<string, Texture2D>();
			foreach (var n in rl)
			{
				LoadTexture(texture, n);
			}
			Texture = new ReadOnlyDictionary<string, Texture2D>(texture);

			rl = GetResourceList("BGM");
			var bgm = new Dictionary<string, SoundSource>();
			foreach (var n in rl)
			{
				LoadBGM(bgm, n);
			}
			BGM = new ReadOnlyDictionary<string, SoundSource>(bgm);

			rl = GetResourceList("SE");
			var se = new Dictionary<string, SoundSource>();
			foreach (var n in rl)
			{
				LoadSE(se, n);
			}
			SE = new ReadOnlyDictionary<string, SoundSource>(se);

			rl = GetResourceList("Data");
			var data = new Dictionary<string, XmlElement>();
			foreach (var n in rl)
			{
				LoadData(data, n);
			}
			Data = new ReadOnlyDictionary<string, XmlElement>(data);

			rl = GetResourceList("Font");
			var font = new Dictionary<string, Font>();
			foreach (var n in rl)
			{
				LoadFont(font, n);
			}
			Font = new ReadOnlyDictionary<string, Font>(font);

			// Must follow the Data load, because both remaining steps read Data entries.
			Animations = LoadAnimations();

			AppendBGMLoopPoint(BGM);
		}

		private static ReadOnlyDictionary<string, Animation> LoadAnimations()
		{
			var result = new Dictionary<string, Animation>();

			var elems = Data["Animations"];

			foreach (var ch in elems)
			{
				var node = ch as XmlNode;

				if (node is XmlComment) continue;

				// Each non-comment child needs the Name, TexturePrefix, Digit, Length, Interval
				// and Invert attributes. A duplicate Name makes Add throw.
				string name = node.Attributes["Name"].Value;

				string textureName = node.Attributes["TexturePrefix"].Value;
				int digit = int.Parse(node.Attributes["Digit"].Value);
				int len = int.Parse(node.Attributes["Length"].Value);

				int interval = int.Parse(node.Attributes["Interval"].Value);
				bool invert = bool.Parse(node.Attributes["Invert"].Value);

				var animation = new Animation();
				animation.Interval = interval;
				animation.Invert = invert;

				var l = new List<string>();
				for (int i = 0; i < len; i++)
				{
					// Builds zero-padded frame names: prefix "run" with Digit 2 and Length 3 gives
					// run00, run01 and run02.
					l.Add(textureName + i.ToString("D" + digit));
				}
				animation.Textures = l.ToArray();

				result.Add(name, animation);
			}

			return new ReadOnlyDictionary<string, Animation>(result);
		}

		private static void AppendBGMLoopPoint(IDictionary<string, asd.SoundSource> bgms)
		{
			// Each child names a loaded BGM and its loop start and end points. An unknown name
			// throws KeyNotFoundException.
			foreach (var ch in Data["BGM"])
			{
				string name = (ch as XmlElement).Attributes["Name"].Value;

				float start = float.Parse((ch as XmlElement).Attributes["Start"].Value);
				float end = float.Parse((ch as XmlElement).Attributes["End"].Value);
				bgms[name].LoopStartingPoint = start;
				bgms[name].LoopEndPoint = end;
				bgms[name].IsLoopingMode = true;
			}
		}
	}

	/// <summary>
	/// Holds the frame texture names, how many counts each frame is shown (Interval) and whether
	/// playback bounces back (Invert), for Helper.UpdateTexture.
	/// </summary>
	internal struct Animation
	{
		public string[] Textures { get; set; }
		public int Interval { get; set; }
		public bool Invert { get; set; }
	}
}

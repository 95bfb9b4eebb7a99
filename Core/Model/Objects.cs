/*
 * Serves as the base for each thing read from a stage file element. The constructor stores the
 * owning stage and the element name, and parses Position as "x,y", or 0,0 when the attribute is
 * absent. Subclasses read their own attributes through Attr and AttrF, which give the default when
 * the attribute is missing. Stage.Update calls RaiseUpdate on every object once per frame.
 */
using System;
using System.Globalization;
using System.Xml;

namespace FairyScroll.Core.Model
{
	/// <summary>
	/// A thing on the stage, read from one child element of the stage file.
	/// </summary>
	public abstract class Object
	{
		public Stage Stage { get; private set; }

		/// <summary>The element's name: Background, Character, Obstacle, Scenery or Item.</summary>
		public string Type { get; private set; }

		/// <summary>Centre of the object in units.</summary>
		public virtual Vector2D Position { get; internal set; }

		/// <summary>Raised after each Stage.Update.</summary>
		public event Action OnUpdate;

		protected Object (Stage stage, XmlElement e)
		{
			Stage = stage;
			Type = e.Name;
			// Position is assigned through the virtual setter, so for a Character the parsed value
			// goes into SequentialPosition.
			Position = Vector2D.Parse (Attr (e, "Position", "0,0"));
		}

		internal static string Attr (XmlElement e, string name, string def) => e.HasAttribute (name) ? e.GetAttribute (name) : def;

		/// <summary>
		/// An attribute that is present but not a number throws FormatException instead of falling
		/// back to def.
		/// </summary>
		internal static float AttrF (XmlElement e, string name, float def) => e.HasAttribute (name) ? float.Parse (e.GetAttribute (name), CultureInfo.InvariantCulture) : def;

		internal void RaiseUpdate () => OnUpdate?.Invoke ();
	}

	public class Background : Object
	{
		public string Name { get; private set; }

		internal Background (Stage stage, XmlElement e) : base (stage, e)
		{
			Name = e.GetAttribute ("Name");
		}
	}

	public class Scenery : Object
	{
		public string TextureName { get; private set; }
		public float Angle { get; private set; }
		public int DrawingPriority { get; private set; }

		internal Scenery (Stage stage, XmlElement e) : base (stage, e)
		{
			TextureName = e.GetAttribute ("TextureName");
			Angle = AttrF (e, "Angle", 0);
			// The priority is parsed as a float and truncated toward zero, so "2.7" gives 2.
			DrawingPriority = (int) AttrF (e, "DrawingPriority", 0);
		}
	}

	public class Item : Object
	{
		public bool IsExist { get; internal set; } = true;
		public int DrawingPriority { get; private set; }

		internal Item (Stage stage, XmlElement e) : base (stage, e)
		{
			DrawingPriority = (int) AttrF (e, "DrawingPriority", 0);
		}
	}
}

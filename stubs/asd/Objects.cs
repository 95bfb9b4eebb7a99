// Stand-in for the engine (namespace asd): scenes, layers and objects. Additions and removals are
// queued and committed by Engine.Update; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace asd
{
	public class Scene
	{
		readonly List<Layer> layers = new List<Layer>();
		readonly List<(Layer layer, bool add)> pending = new List<(Layer, bool)>();

		public IEnumerable<Layer> Layers => layers;

		public void AddLayer(Layer layer) => pending.Add((layer, true));
		public void RemoveLayer(Layer layer) => pending.Add((layer, false));

		protected virtual void OnRegistered() { }
		protected virtual void OnUpdating() { }

		internal void Registered() => OnRegistered();

		// One pass over the queued changes of the scene and its layers; true if anything was queued.
		internal bool Commit()
		{
			bool any = pending.Count > 0;
			var ops = pending.ToArray();
			pending.Clear();
			foreach (var (layer, add) in ops)
			{
				if (add && !layers.Contains(layer))
				{
					layers.Add(layer);
					layer.Scene = this;
					layer.Added();
				}
				else if (!add && layers.Remove(layer))
					layer.Scene = null;
			}
			foreach (var l in layers.ToArray())
				any |= l.Commit();
			return any;
		}

		internal void Update()
		{
			OnUpdating();
			foreach (var l in layers.ToArray())
				if (l.IsUpdated) l.Update();
		}

		internal IEnumerable<Layer> DrawnLayers => layers.Where(l => l.IsDrawn).OrderBy(l => l.DrawingPriority);
	}

	public abstract class Layer
	{
		public Scene Scene { get; internal set; }
		public bool IsUpdated { get; set; } = true;
		public bool IsDrawn { get; set; } = true;
		public int DrawingPriority { get; set; }

		protected virtual void OnAdded() { }
		protected virtual void OnUpdating() { }
		protected virtual void OnUpdated() { }

		// Nothing to free without a renderer.
		public void Dispose() { }

		internal void Added() => OnAdded();
		internal virtual bool Commit() => false;

		internal virtual void Update()
		{
			OnUpdating();
			OnUpdated();
		}
	}

	public class Layer2D : Layer
	{
		readonly List<Object2D> objects = new List<Object2D>();
		readonly List<(Object2D obj, bool add)> pending = new List<(Object2D, bool)>();

		public IEnumerable<Object2D> Objects => objects;

		public void AddObject(Object2D obj) => pending.Add((obj, true));
		public void RemoveObject(Object2D obj) => pending.Add((obj, false));

		internal override bool Commit()
		{
			if (pending.Count == 0) return false;
			var ops = pending.ToArray();
			pending.Clear();
			foreach (var (obj, add) in ops)
			{
				if (add && !objects.Contains(obj))
				{
					objects.Add(obj);
					obj.Layer = this;
					obj.Added();
					foreach (var c in obj.Children)
						if ((c.Management & ChildManagementMode.RegistrationToLayer) != 0 && c.Layer != this)
							AddObject(c);
				}
				else if (!add && objects.Remove(obj) && obj.Layer == this)
					obj.Layer = null;
			}
			return true;
		}

		internal override void Update()
		{
			OnUpdating();
			foreach (var o in objects.ToArray())
				if (o.Updated) o.Update();
			OnUpdated();
		}

		internal IEnumerable<Object2D> DrawnObjects => objects.Where(o => o.Drawn).OrderBy(o => (o as DrawnObject2D)?.DrawingPriority ?? 0);

		// Where the layer's first camera maps layer coordinates on the screen (or its texture).
		internal Vector2DF ToScreen(Vector2DF p)
		{
			var cam = objects.OfType<CameraObject2D>().FirstOrDefault();
			if (cam == null) return p;
			p -= cam.Src.Position.To2DF();
			return cam.IsOffsecreenMode ? p : p + cam.Dst.Position.To2DF();
		}
	}

	public class Layer3D : Layer
	{
		readonly List<Object3D> objects = new List<Object3D>();

		public void AddObject(Object3D obj) => objects.Add(obj);

		// 3D sprites are not recorded.
		public void DrawSpriteAdditionally(Vector3DF upperLeftPos, Vector3DF upperRightPos, Vector3DF lowerRightPos, Vector3DF lowerLeftPos,
			Color upperLeftCol, Color upperRightCol, Color lowerRightCol, Color lowerLeftCol,
			Vector2DF upperLeftUV, Vector2DF upperRightUV, Vector2DF lowerRightUV, Vector2DF lowerLeftUV,
			Texture2D texture, AlphaBlendMode alphaBlend, bool depthWrite, bool depthTest) { }
	}

	[Flags]
	public enum ChildManagementMode { RegistrationToLayer = 1, Disposal = 2, IsUpdated = 4, IsDrawn = 8 }

	public enum ChildTransformingMode { Nothing, All }

	public enum TextureFilterType { Nearest, Linear }

	public enum AlphaBlendMode { Opacity, Normal }

	public class Object2D
	{
		readonly List<Object2D> children = new List<Object2D>();
		Object2D parent;
		internal ChildManagementMode Management;
		ChildTransformingMode transforming;

		public Vector2DF Position { get; set; }
		public Vector2DF Scale { get; set; } = new Vector2DF(1, 1);
		public float Angle { get; set; }
		public bool IsUpdated { get; set; } = true;
		public bool IsDrawn { get; set; } = true;
		public Layer2D Layer { get; internal set; }
		public Scene Scene => Layer?.Scene;
		public IEnumerable<Object2D> Children => children;

		public void AddChild(Object2D child, ChildManagementMode managementMode, ChildTransformingMode transformingMode)
		{
			children.Add(child);
			child.parent = this;
			child.Management = managementMode;
			child.transforming = transformingMode;
			if ((managementMode & ChildManagementMode.RegistrationToLayer) != 0 && Layer != null)
				Layer.AddObject(child);
		}

		protected virtual void OnAdded() { }
		protected virtual void OnUpdate() { }

		internal void Added() => OnAdded();
		internal void Update() => OnUpdate();

		internal bool Updated => IsUpdated && (parent == null || (Management & ChildManagementMode.IsUpdated) == 0 || parent.Updated);
		internal bool Drawn => IsDrawn && (parent == null || (Management & ChildManagementMode.IsDrawn) == 0 || parent.Drawn);

		// Position in layer coordinates, following the parent's position, angle and scale.
		internal Vector2DF GlobalPosition => Transform().pos;
		internal Vector2DF GlobalScale => Transform().scale;

		(Vector2DF pos, float angle, Vector2DF scale) Transform()
		{
			if (parent == null || transforming == ChildTransformingMode.Nothing) return (Position, Angle, Scale);
			var (pp, pa, ps) = parent.Transform();
			var v = Position * ps;
			var r = pa * Math.PI / 180;
			var rotated = new Vector2DF((float)(v.X * Math.Cos(r) - v.Y * Math.Sin(r)), (float)(v.X * Math.Sin(r) + v.Y * Math.Cos(r)));
			return (pp + rotated, pa + Angle, ps * Scale);
		}
	}

	public class DrawnObject2D : Object2D
	{
		public Color Color { get; set; } = new Color(255, 255, 255);
		public int DrawingPriority { get; set; }
	}

	public class TextureObject2D : DrawnObject2D
	{
		public Texture2D Texture { get; set; }
		public Vector2DF CenterPosition { get; set; }
		public bool TurnLR { get; set; }
		public TextureFilterType TextureFilterType { get; set; }
	}

	public class TextObject2D : DrawnObject2D
	{
		public string Text { get; set; }
		public Font Font { get; set; }
		public Vector2DF CenterPosition { get; set; }
		public TextureFilterType TextureFilterType { get; set; }
	}

	public class GeometryObject2D : DrawnObject2D
	{
		public Shape Shape { get; set; }
	}

	public abstract class Shape { }

	public class LineShape : Shape
	{
		public Vector2DF StartingPosition { get; set; }
		public Vector2DF EndingPosition { get; set; }
		public float Thickness { get; set; }
	}

	public class CameraObject2D : Object2D
	{
		Texture2D texture;

		public RectI Src { get; set; }
		public RectI Dst { get; set; }
		public bool IsOffsecreenMode { get; set; }
		public TextureFilterType TextureFilterType { get; set; }

		// The offscreen target, as large as Src.
		public Texture2D Texture
		{
			get
			{
				if (!IsOffsecreenMode) return null;
				var s = Src.Size;
				if (texture == null || texture.Size.X != s.X || texture.Size.Y != s.Y)
					texture = new Texture2D(s, null, this);
				return texture;
			}
		}
	}

	public abstract class Object3D { }

	public class CameraObject3D : Object3D
	{
		public float FieldOfView { get; set; }
		public Vector3DF Position { get; set; }
		public Vector3DF Focus { get; set; }
		public float ZNear { get; set; }
		public float ZFar { get; set; }
		public Vector2DI WindowSize { get; set; }
	}

	public abstract class Transition { }

	public class TransitionFade : Transition
	{
		/// <summary>
		/// Both durations are ignored and no fade happens here, whereas the engine's fade
		/// transition fades the old scene out and the new one in over those times.
		/// </summary>
		public TransitionFade(float fadeoutDuration, float fadeinDuration) { }
	}
}

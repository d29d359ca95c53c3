// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TextMesh and Font. Written from Unity's documented behaviour, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Sorting layers come from project settings; here a name gets the next id when first used, and "Default" is 0.</summary>
	internal static class SortingLayers
	{
		static readonly List<string> names = new List<string> { "Default" };

		internal static int NameToID(string name)
		{
			int id = names.IndexOf(name);
			if (id >= 0) return id;
			names.Add(name);
			return names.Count - 1;
		}

		internal static string IDToName(int id) { return id >= 0 && id < names.Count ? names[id] : string.Empty; }
	}

	/// <summary>Draws nothing; keeps the state the game reads back. material and sharedMaterial are the same object here.</summary>
	public class Renderer : Component
	{
		Material[] materialArray = new Material[0];
		string sortingLayer = "Default";

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get { return sortingLayer; } set { sortingLayer = value ?? "Default"; SortingLayers.NameToID(sortingLayer); } }
		public int sortingLayerID { get { return SortingLayers.NameToID(sortingLayer); } set { sortingLayer = SortingLayers.IDToName(value); } }
		public bool receiveShadows { get; set; } = true;
		public bool castShadows { get; set; } = true;

		public Material material
		{
			get { return materialArray.Length > 0 ? materialArray[0] : null; }
			set
			{
				if (materialArray.Length == 0) materialArray = new Material[1];
				materialArray[0] = value;
			}
		}

		public Material[] materials { get { return (Material[])materialArray.Clone(); } }

		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
		internal virtual Bounds WorldBounds { get { return ToWorld(transform, LocalBounds); } }

		public Bounds bounds { get { return WorldBounds; } }

		/// <summary>The world-space box around a local box carried through the transform.</summary>
		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Vector3 min = local.min, max = local.max;
			Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++) world.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
			return world;
		}
	}

	public class SpriteRenderer : Renderer
	{
		static Material spritesDefault;

		public SpriteRenderer()
		{
			if (spritesDefault == null) spritesDefault = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
			material = spritesDefault;
		}

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override Bounds LocalBounds { get { return sprite == null ? base.LocalBounds : sprite.LocalBounds; } }
	}

	/// <summary>With a TextMesh beside it, its bounds are the text's measured extent.</summary>
	public class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				return text == null ? base.LocalBounds : text.LocalBounds;
			}
		}
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = { Vector3.zero, Vector3.forward };
		float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count) { Array.Resize(ref positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		internal override Bounds WorldBounds
		{
			get
			{
				if (positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds(positions[0], Vector3.zero);
				foreach (Vector3 p in positions) b.Encapsulate(p);
				b.Expand(Math.Max(startWidth, endWidth));
				return b;
			}
		}
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		/// <summary>No font file is read: every printable character is taken to be present.</summary>
		public bool HasCharacter(char c) { return !char.IsControl(c); }

		/// <summary>A typical glyph advance as a fraction of the font size.</summary>
		internal static float GlyphWidth(char c)
		{
			if (c == ' ') return 0.28f;
			if ("il.,:;'!|".IndexOf(c) >= 0) return 0.25f;
			if (c == 'M' || c == 'W' || c == 'm' || c == 'w') return 0.8f;
			return char.IsUpper(c) ? 0.65f : 0.52f;
		}
	}

	/// <summary>Anchored at its upper left; a line is fontSize * characterSize / 10 world units high.</summary>
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public Color color { get; set; } = Color.white;

		internal Bounds LocalBounds
		{
			get
			{
				float em = (fontSize > 0 ? fontSize : 13) * characterSize * 0.1f;
				string[] lines = (text ?? string.Empty).Split('\n');
				float width = lines.Max(l => l.Sum(c => Font.GlyphWidth(c))) * em;
				float height = lines.Length * em * 1.15f;
				return new Bounds(new Vector3(width * 0.5f, -height * 0.5f, 0f), new Vector3(width, height, 0f));
			}
		}
	}
}

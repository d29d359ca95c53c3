// Stand-in for the Unity engine (UnityEngine): uGUI graphics (Graphic, Image, Text) with TextAnchor and TextGenerator. Written from Unity's documented behaviour, not Unity's code.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	/// <summary>Lays text out with an estimated font: each character half the font size wide, lines 1.15 font sizes high, words wrapped at the area's width.</summary>
	public class TextGenerator
	{
		public TextGenerator() { }

		/// <summary>The extents of the laid-out text, in the local space of its rectangle.</summary>
		public Rect rectExtents { get; private set; }

		internal void Populate(string text, int fontSize, Rect area, TextAnchor anchor)
		{
			if (string.IsNullOrEmpty(text))
			{
				rectExtents = new Rect(area.x, area.y, 0f, 0f);
				return;
			}
			float charWidth = fontSize * 0.5f, lineHeight = fontSize * 1.15f, widest = 0f;
			int lines = 0;
			foreach (string paragraph in text.Split('\n'))
			{
				float line = 0f;
				lines++;
				foreach (string word in paragraph.Split(' '))
				{
					float w = word.Length * charWidth;
					if (line > 0f && line + charWidth + w > area.width)
					{
						widest = Mathf.Max(widest, line);
						lines++;
						line = w;
					}
					else line += (line > 0f ? charWidth : 0f) + w;
				}
				widest = Mathf.Max(widest, line);
			}
			float height = lines * lineHeight;
			int column = (int)anchor % 3, row = (int)anchor / 3;
			float x = column == 0 ? area.xMin : column == 1 ? area.center.x - widest * 0.5f : area.xMax - widest;
			float y = row == 0 ? area.yMax - height : row == 1 ? area.center.y - height * 0.5f : area.yMin;
			rectExtents = new Rect(x, y, widest, height);
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>The base of UI graphics: a color and a material on a RectTransform. Nothing is drawn.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultMaterial;
		[SerializeField] Material graphicMaterial;

		[field: SerializeField] public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>The material set on this graphic, or the shared default UI material when none is.</summary>
		public virtual Material material
		{
			get
			{
				if (graphicMaterial != null) return graphicMaterial;
				if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default"));
				return defaultMaterial;
			}
			set { graphicMaterial = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[field: SerializeField] public Sprite sprite { get; set; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string textValue = string.Empty;
		TextGenerator generator;

		public virtual string text { get { return textValue; } set { textValue = value ?? string.Empty; } }
		[field: SerializeField] public int fontSize { get; set; } = 14;
		[field: SerializeField] public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

		/// <summary>The generator holding the layout of the current text, fontSize, alignment and rectangle.</summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (generator == null) generator = new TextGenerator();
				RectTransform rt = rectTransform;
				generator.Populate(textValue, fontSize, rt != null ? rt.rect : new Rect(0f, 0f, 100f, 100f), alignment);
				return generator;
			}
		}
	}
}

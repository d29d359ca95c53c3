// Stand-in for the Unity engine (UnityEngine): Material, Shader, Graphics and GL. Written from Unity's documented behaviour, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		/// <summary>Every name is known: nothing is compiled, so any shader the game asks for exists and is supported.</summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader shader)) shaders[name] = shader = new Shader { name = name };
			return shader;
		}

		public bool isSupported { get { return true; } }

		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalInt(string name, int value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
	}

	/// <summary>A store of named shader properties; a copy made by Instantiate has its own store.</summary>
	public class Material : Object
	{
		const string MainTex = "_MainTex";
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }

		internal override Object CloneObject()
		{
			Material copy = (Material)base.CloneObject();
			copy.properties = new Dictionary<string, object>(properties);
			return copy;
		}

		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return properties.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }

		public Texture mainTexture
		{
			get { return properties.TryGetValue(MainTex, out object v) ? v as Texture : null; }
			set { properties[MainTex] = value; }
		}

		Vector4 MainTexST
		{
			get { return properties.TryGetValue(MainTex + "_ST", out object v) ? (Vector4)v : new Vector4(1f, 1f, 0f, 0f); }
			set { properties[MainTex + "_ST"] = value; }
		}

		public Vector2 mainTextureScale
		{
			get { Vector4 st = MainTexST; return new Vector2(st.x, st.y); }
			set { Vector4 st = MainTexST; MainTexST = new Vector4(value.x, value.y, st.z, st.w); }
		}

		public Vector2 mainTextureOffset
		{
			get { Vector4 st = MainTexST; return new Vector2(st.z, st.w); }
			set { Vector4 st = MainTexST; MainTexST = new Vector4(st.x, st.y, value.x, value.y); }
		}
	}

	/// <summary>Nothing is drawn: blits and clears do nothing.</summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void Blit(Texture source, Material mat, int pass = -1) { }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
	}
}

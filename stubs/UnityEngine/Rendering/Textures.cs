// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D, RenderTexture and Sprite. Written from Unity's documented behaviour, not Unity's code.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Texture : Object
	{
		internal int widthValue, heightValue;

		protected Texture() { }

		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	/// <summary>Keeps a real pixel array, row by row from the bottom left as Unity does.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipChain argument is ignored and no mip levels are kept, unlike Unity, which builds
		/// a mip chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			widthValue = width;
			heightValue = height;
			format = textureFormat;
			pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		int Wrap(int i, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp) return Mathf.Clamp(i, 0, size - 1);
			i %= size;
			return i < 0 ? i + size : i;
		}

		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			return pixels[Wrap(y, heightValue) * widthValue + Wrap(x, widthValue)];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * widthValue - 0.5f, y = v * heightValue - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.LerpUnclamped(bottom, top, fy);
		}

		/// <summary>
		/// Does nothing here because the pixel array is the only copy, unlike Unity, which uploads
		/// changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>There is no screen to read, so the pixels stay as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		/// <summary>An 8-bit RGBA PNG, top row first, compressed with zlib.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + widthValue * 4];
				for (int y = heightValue - 1; y >= 0; y--)
				{
					for (int x = 0; x < widthValue; x++)
					{
						Color32 c = pixels[y * widthValue + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)widthValue);
			WriteBigEndian(header, 4, (uint)heightValue);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			WriteBigEndian(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
			png.Write(chunk, 0, chunk.Length);
		}

		static uint[] crcTable;

		static uint Crc32(byte[] data, int offset, int count)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	/// <summary>Holds only its size: nothing is rendered into it.</summary>
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			widthValue = width;
			heightValue = height;
		}

		/// <summary>
		/// Always makes a new texture, and ReleaseTemporary does nothing, unlike Unity, which pools
		/// temporary textures and reuses them.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
	}

	public class Sprite : Object
	{
		Texture2D textureValue;
		Rect rectValue;
		Vector2 pivotPixels;
		float pixelsPerUnit;

		Sprite() { }

		/// <summary>The pivot is given normalised (0..1) over the rectangle.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
		{
			// The extrude and meshType arguments are ignored, unlike Unity, which uses them to
			// build the sprite's mesh.
			return new Sprite { textureValue = texture, rectValue = rect, pivotPixels = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
		}

		public Rect rect { get { return rectValue; } }
		public Rect textureRect { get { return rectValue; } }
		public Texture2D texture { get { return textureValue; } }

		/// <summary>The sprite's extent in its object's local space, in world units.</summary>
		internal Bounds LocalBounds
		{
			get
			{
				Vector2 size = rectValue.size / pixelsPerUnit;
				Vector2 center = (rectValue.size * 0.5f - pivotPixels) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}
	}
}

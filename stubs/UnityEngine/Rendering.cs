// Stand-in for Unity's rendering types (UnityEngine.Texture2D, RenderTexture, Camera, Sprite, Mesh, Renderer, Gizmos, GUI ...), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { Default = 7 }

	public class Texture : Object
	{
		[SerializeField] protected int m_Width, m_Height;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
	}

	// Pixels are kept bottom row first, as Unity does.
	public class Texture2D : Texture
	{
		[SerializeField] private TextureFormat m_Format;
		[SerializeField] internal Color32[] m_Pixels;

		private Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format => m_Format;

		internal void Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			m_Pixels = new Color32[w * h];
		}

		internal void SetFormat(TextureFormat f) => m_Format = f;

		/// <summary>
		/// Out-of-range coordinates are always clamped here; Unity clamps or repeats them according
		/// to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
		public void SetPixel(int x, int y, Color color) => Put(x, y, color);

		// Points outside the texture are left out.
		private void Put(int x, int y, Color32 color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color;
		}

		// Copies the source rectangle of the active render texture (blank when none is active or created) to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			int sx = (int)source.x, sy = (int)source.y;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					Put(destX + x, destY + y, rt != null ? rt.Pixel(sx + x, sy + y) : default);
		}

		// Uploads to the graphics card in Unity; nothing to do here.
		public void Apply() { }
	}

	public static class ImageConversion
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		// A real PNG: 8-bit RGBA (RGB for RGB24 textures), no interlace, filter 0, zlib-compressed.
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			bool alpha = tex.format != TextureFormat.RGB24;
			int w = tex.width, h = tex.height, bpp = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * bpp];
				for (int y = h - 1; y >= 0; y--)
				{
					for (int x = 0; x < w; x++)
					{
						Color32 c = tex.m_Pixels[y * w + x];
						int o = 1 + x * bpp;
						row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
						if (alpha) row[o + 3] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, w);
			BigEndian(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Reads an 8-bit RGB or RGBA, non-interlaced PNG into the texture (resized to the image); false if it cannot.
		public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
		/// <summary>
		/// Only PNG is read here, and markNonReadable is ignored; Unity also loads JPG, and drops
		/// the readable copy when markNonReadable is true.
		/// </summary>
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 8 || !data.AsSpan(0, 8).SequenceEqual(Signature)) return false;
			int w = 0, h = 0, bpp = 0;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length;)
			{
				int len = ReadBigEndian(data, p);
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (len < 0 || p + 12 + len > data.Length) return false;
				if (type == "IHDR")
				{
					w = ReadBigEndian(data, p + 8);
					h = ReadBigEndian(data, p + 12);
					byte depth = data[p + 16], colorType = data[p + 17], interlace = data[p + 20];
					if (depth != 8 || interlace != 0 || colorType != 2 && colorType != 6) return false;
					bpp = colorType == 6 ? 4 : 3;
				}
				else if (type == "IDAT") idat.Write(data, p + 8, len);
				else if (type == "IEND") break;
				p += 12 + len;
			}
			if (bpp == 0 || w <= 0 || h <= 0) return false;
			int stride = w * bpp;
			byte[] pixels = new byte[stride * h];
			try
			{
				idat.Position = 0;
				using ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress);
				byte[] prev = new byte[stride], cur = new byte[stride];
				for (int y = 0; y < h; y++)
				{
					int filter = z.ReadByte();
					z.ReadExactly(cur, 0, stride);
					Unfilter(filter, cur, prev, bpp);
					Buffer.BlockCopy(cur, 0, pixels, y * stride, stride);
					(prev, cur) = (cur, prev);
				}
			}
			catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException || e is ArgumentException)
			{
				return false;
			}
			tex.Resize(w, h);
			// An RGB PNG becomes RGB24 here; Unity loads every PNG as ARGB32.
			tex.SetFormat(bpp == 4 ? TextureFormat.ARGB32 : TextureFormat.RGB24);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int o = y * stride + x * bpp;
					tex.m_Pixels[(h - 1 - y) * w + x] = new Color32(pixels[o], pixels[o + 1], pixels[o + 2], bpp == 4 ? pixels[o + 3] : (byte)255);
				}
			return true;
		}

		static void Unfilter(int filter, byte[] cur, byte[] prev, int bpp)
		{
			if (filter < 0 || filter > 4) throw new InvalidDataException("PNG filter");
			for (int i = 0; i < cur.Length; i++)
			{
				int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
				int add = filter switch
				{
					1 => a,
					2 => b,
					3 => (a + b) / 2,
					4 => Paeth(a, b, c),
					_ => 0
				};
				cur[i] = (byte)(cur[i] + add);
			}
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		static void Chunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = Crc32.Compute(head.AsSpan(4, 4), body);
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static void BigEndian(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static int ReadBigEndian(byte[] b, int o) => b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];
	}

	internal static class Crc32
	{
		static readonly uint[] Table = MakeTable();

		static uint[] MakeTable()
		{
			uint[] t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}

		internal static uint Compute(ReadOnlySpan<byte> first, ReadOnlySpan<byte> second = default)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in first) c = Table[(c ^ b) & 0xFF] ^ (c >> 8);
			foreach (byte b in second) c = Table[(c ^ b) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		[SerializeField] private int m_Depth;
		[SerializeField] private RenderTextureFormat m_Format;
		[NonSerialized] private Color32[] m_Pixels;

		private RenderTexture() { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
		}

		public int depth { get => m_Depth; set => m_Depth = value; }
		public RenderTextureFormat format { get => m_Format; set => m_Format = value; }

		public bool Create()
		{
			if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color32[m_Width * m_Height];
			return true;
		}
		public void Release() { m_Pixels = null; }

		internal Color32 Pixel(int x, int y) =>
			m_Pixels == null || x < 0 || y < 0 || x >= m_Width || y >= m_Height ? default : m_Pixels[y * m_Width + x];
	}

	/// <summary>
	/// Nothing here ever draws into a RenderTexture, so a targetTexture stays blank; in Unity the
	/// camera renders its view into it.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public RenderTexture targetTexture;
	}

	public class Sprite : Object
	{
		[SerializeField] private Texture2D m_Texture;

		private Sprite() { }
		public Texture2D texture => m_Texture;

		/// <summary>
		/// rect, pivot and pixelsPerUnit are ignored here; Unity keeps them in the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { m_Texture = texture };
	}

	// The arrays are copied in and out, as Unity does.
	public class Mesh : Object
	{
		[SerializeField] private Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] private Color[] m_Colors = new Color[0];

		public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
		public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])value.Clone(); }
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;
		[NonSerialized] private bool m_Own;

		public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Own = false; } }

		// The first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!m_Own && m_Mesh != null) { m_Mesh = Instantiate(m_Mesh); m_Own = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Own = true; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public static class Gizmos
	{
		public struct Drawn
		{
			public string shape;
			public Vector3 center, size;
			public float radius;
			public Color color;
		}

		public static Color color = Color.white;
		/// <summary>
		/// Gizmo calls are only recorded in this list here; Unity draws them in the Scene view and
		/// has no such list.
		/// </summary>
		public static readonly List<Drawn> drawn = new List<Drawn>();

		public static void DrawCube(Vector3 center, Vector3 size) => drawn.Add(new Drawn { shape = "Cube", center = center, size = size, color = color });
		public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add(new Drawn { shape = "WireCube", center = center, size = size, color = color });
		public static void DrawSphere(Vector3 center, float radius) => drawn.Add(new Drawn { shape = "Sphere", center = center, radius = radius, color = color });
		public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add(new Drawn { shape = "WireSphere", center = center, radius = radius, color = color });
	}

	public static class GUI
	{
		public static readonly List<KeyValuePair<Rect, string>> labels = new List<KeyValuePair<Rect, string>>();
		/// <summary>
		/// Labels are only recorded here; Unity draws them on screen.
		/// </summary>
		public static void Label(Rect position, string text) => labels.Add(new KeyValuePair<Rect, string>(position, text));
	}

	public static class QualitySettings
	{
		/// <summary>
		/// These three names and the starting level are fixed here; in Unity they come from the
		/// project's quality settings, and applyExpensiveChanges is ignored.
		/// </summary>
		public static readonly string[] names = { "Low", "Medium", "High" };
		public static int vSyncCount = 1;
		internal static int level = 2;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
	}

	public static class Caching
	{
		// No asset bundles are ever downloaded here, so the cache is always empty and clearing it succeeds.
		public static bool ClearCache() => true;
	}

	public struct WebCamDevice
	{
	}

	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices => new WebCamDevice[0];
		// There is no camera here, so nothing starts.
		public void Play() { }
		public void Stop() { }
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1;
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1;
		public bool interactable = true;
		public bool ignoreParentGroups;
		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
	}
}

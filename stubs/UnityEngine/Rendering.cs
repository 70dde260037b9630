// Stand-in for Unity's rendering types (Renderer, SpriteRenderer, MeshRenderer, TextMesh, Material,
// Sprite, Texture, Texture2D): they keep what is set on them and draw nothing. Texture2D.LoadImage reads
// the size of real PNG or JPEG bytes and keeps them; EncodeToPNG gives a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_Material;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		// Like Unity, the renderer's own material instance is made on first use.
		public Material material
		{
			// In Unity this getter copies the renderer's shared material on first use; this stub
			// has no shared material, so the first use gives a new, empty Material.
			get
			{
				if (m_Material == null)
					m_Material = new Material();
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			floats.TryGetValue(name, out value);
			return value;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The pivot argument is ignored and this stub has no pivot property, unlike Unity, whose
		/// sprite keeps the pivot it is given.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.rect = rect;
			sprite.texture = texture;
			return sprite;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private byte[] png;

		/// <summary>
		/// Only the size is kept here; Unity also allocates pixel storage, which this stub does not
		/// have.
		/// </summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Takes the size of PNG or JPEG data; other data is refused, as Unity refuses it.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null || !ReadImageSize(data, out w, out h))
				return false;
			width = w;
			height = h;
			png = IsPng(data) ? (byte[])data.Clone() : null;
			return true;
		}

		// The PNG that was loaded, else a transparent PNG of the texture's size (pixels are not kept).
		public byte[] EncodeToPNG()
		{
			if (png != null)
				return (byte[])png.Clone();
			return BlankPng(Math.Max(1, width), Math.Max(1, height));
		}

		private static bool IsPng(byte[] d)
		{
			return d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47
				&& d[12] == 0x49 && d[13] == 0x48 && d[14] == 0x44 && d[15] == 0x52;
		}

		private static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (IsPng(d))
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			// JPEG: walk the segments to the first start-of-frame marker.
			int i = 2;
			while (i + 9 < d.Length)
			{
				if (d[i] != 0xFF)
					return false;
				byte marker = d[i + 1];
				if (marker == 0xFF)
				{
					i++;
					continue;
				}
				int len = (d[i + 2] << 8) | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (d[i + 5] << 8) | d[i + 6];
					w = (d[i + 7] << 8) | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}

		private static byte[] BlankPng(int w, int h)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++)
					z.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w);
			PutInt(ihdr, 4, h);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 6;	// RGBA
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++)
				crc = Crc(crc, head[i]);
			foreach (byte b in data)
				crc = Crc(crc, b);
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)(crc ^ 0xFFFFFFFF));
			s.Write(tail, 0, 4);
		}

		private static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}
}

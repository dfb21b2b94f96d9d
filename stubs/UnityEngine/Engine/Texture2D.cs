// Stand-in for Unity: Texture2D. It keeps its pixels as raw RGBA bytes (bottom row first, as Unity) and writes real PNGs;
// nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		TextureFormat textureFormat;
		int mipCount;
		byte[] rgba;

		public Texture2D()
			: this(1, 1)
		{
		}

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			base.width = Math.Max(width, 0);
			base.height = Math.Max(height, 0);
			textureFormat = format;
			mipCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(Math.Max(width, height), 1), 2)) : 1;
			rgba = new byte[base.width * base.height * 4];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
			: this(width, height, format, mipChain)
		{
		}

		public TextureFormat format
		{
			get { return textureFormat; }
		}

		public int mipmapCount
		{
			get { return mipCount; }
		}

		public override int width
		{
			get { return base.width; }
			set { throw new InvalidOperationException("Texture2D.width can't be set."); }
		}

		public override int height
		{
			get { return base.height; }
			set { throw new InvalidOperationException("Texture2D.height can't be set."); }
		}

		/// <summary>Bytes per pixel of the formats that are read here; 0 for block-compressed ones, which stay blank.</summary>
		static int BytesPerPixel(TextureFormat format)
		{
			switch (format)
			{
				case TextureFormat.Alpha8: return 1;
				case TextureFormat.ARGB4444:
				case TextureFormat.RGBA4444:
				case TextureFormat.RGB565:
				case TextureFormat.R16: return 2;
				case TextureFormat.RGB24: return 3;
				case TextureFormat.RGBA32:
				case TextureFormat.ARGB32:
				case TextureFormat.BGRA32: return 4;
				default: return 0;
			}
		}

		/// <summary>Fills the pixels from data laid out in the texture's format (level 0, bottom row first).</summary>
		public void LoadRawTextureData(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			int bpp = BytesPerPixel(textureFormat);
			int count = width * height;
			if (data.Length < count * bpp)
			{
				throw new InvalidOperationException("LoadRawTextureData: not enough data provided (will result in overread).");
			}
			for (int i = 0; i < count && bpp > 0; i++)
			{
				Decode(data, i * bpp, i * 4);
			}
		}

		public void LoadRawTextureData(IntPtr data, int size)
		{
			byte[] bytes = new byte[size];
			Marshal.Copy(data, bytes, 0, size);
			LoadRawTextureData(bytes);
		}

		void Decode(byte[] src, int s, int d)
		{
			switch (textureFormat)
			{
				case TextureFormat.Alpha8:
					Set(d, 255, 255, 255, src[s]);
					break;
				case TextureFormat.ARGB4444:
				{
					int v = src[s] | (src[s + 1] << 8);
					Set(d, ((v >> 8) & 15) * 17, ((v >> 4) & 15) * 17, (v & 15) * 17, ((v >> 12) & 15) * 17);
					break;
				}
				case TextureFormat.RGBA4444:
				{
					int v = src[s] | (src[s + 1] << 8);
					Set(d, ((v >> 12) & 15) * 17, ((v >> 8) & 15) * 17, ((v >> 4) & 15) * 17, (v & 15) * 17);
					break;
				}
				case TextureFormat.RGB565:
				{
					int v = src[s] | (src[s + 1] << 8);
					Set(d, ((v >> 11) & 31) * 255 / 31, ((v >> 5) & 63) * 255 / 63, (v & 31) * 255 / 31, 255);
					break;
				}
				case TextureFormat.R16:
					Set(d, src[s + 1], 0, 0, 255);
					break;
				case TextureFormat.RGB24:
					Set(d, src[s], src[s + 1], src[s + 2], 255);
					break;
				case TextureFormat.ARGB32:
					Set(d, src[s + 1], src[s + 2], src[s + 3], src[s]);
					break;
				case TextureFormat.BGRA32:
					Set(d, src[s + 2], src[s + 1], src[s], src[s + 3]);
					break;
				default:
					Set(d, src[s], src[s + 1], src[s + 2], src[s + 3]);
					break;
			}
		}

		void Set(int d, int r, int g, int b, int a)
		{
			rgba[d] = (byte)r;
			rgba[d + 1] = (byte)g;
			rgba[d + 2] = (byte)b;
			rgba[d + 3] = (byte)a;
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public Color32 GetPixel32(int x, int y)
		{
			x = Math.Min(Math.Max(x, 0), width - 1);
			y = Math.Min(Math.Max(y, 0), height - 1);
			int i = (y * width + x) * 4;
			return new Color32(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3]);
		}

		public Color GetPixel(int x, int y)
		{
			return GetPixel32(x, y);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
			{
				return;
			}
			Color32 c = color;
			Set((y * width + x) * 4, c.r, c.g, c.b, c.a);
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[width * height];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = new Color32(rgba[i * 4], rgba[i * 4 + 1], rgba[i * 4 + 2], rgba[i * 4 + 3]);
			}
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			int count = width * height;
			if (colors == null || colors.Length < count)
			{
				throw new ArgumentException("SetPixels32: not enough colors for the texture.");
			}
			for (int i = 0; i < count; i++)
			{
				Set(i * 4, colors[i].r, colors[i].g, colors[i].b, colors[i].a);
			}
		}

		/// <summary>Copies a rect of the active RenderTexture (or the screen) to (destX, destY). Nothing was rendered there,
		/// so the area becomes transparent black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, height); y++)
			{
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, width); x++)
				{
					Set((y * width + x) * 4, 0, 0, 0, 0);
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		/// <summary>The pixels as a PNG file (8-bit RGBA, top row first).</summary>
		public byte[] EncodeToPNG()
		{
			int w = width, h = height;
			byte[] raw;
			using (MemoryStream compressed = new MemoryStream())
			{
				using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
				{
					byte[] row = new byte[w * 4 + 1];
					for (int y = h - 1; y >= 0; y--)
					{
						row[0] = 0;
						Buffer.BlockCopy(rgba, y * w * 4, row, 1, w * 4);
						z.Write(row, 0, row.Length);
					}
				}
				raw = compressed.ToArray();
			}
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				byte[] header = new byte[13];
				WriteBigEndian(header, 0, (uint)w);
				WriteBigEndian(header, 4, (uint)h);
				header[8] = 8;
				header[9] = 6;
				WriteChunk(png, "IHDR", header);
				WriteChunk(png, "IDAT", raw);
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			WriteBigEndian(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
			WriteBigEndian(chunk, data.Length + 8, Crc32.Compute(chunk, 4, data.Length + 4));
			s.Write(chunk, 0, chunk.Length);
		}

		static void WriteBigEndian(byte[] b, int offset, uint v)
		{
			b[offset] = (byte)(v >> 24);
			b[offset + 1] = (byte)(v >> 16);
			b[offset + 2] = (byte)(v >> 8);
			b[offset + 3] = (byte)v;
		}
	}
}

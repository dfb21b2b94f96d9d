// Stand-in for the WebP plugin's native decoder (WebpPlugin): the decoding is handed on to SkiaSharp. Decode answers a
// handle; the handle holds the error code, or the image's resolution and its RGBA bytes (8 bits each, unpremultiplied,
// bottom row first as Unity lays out a texture) in unmanaged memory until FreeHandle. Data that isn't a WebP image, or
// that SkiaSharp can't decode, answers WebpInternalError. It is called from the decode job's worker thread.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace Webp
{
	public static class WebpPlugin
	{
		class Decoded
		{
			public WebpDecodeError Error;
			public int Width;
			public int Height;
			public WebpDecodedTextureData Data;
		}

		static readonly object handlesLock = new object();
		static readonly Dictionary<int, Decoded> handles = new Dictionary<int, Decoded>();
		static int nextHandle;

		/// <summary>SkiaSharp chooses its own threads; the settings are kept for nothing else.</summary>
		public static void SetDecodeSettings(bool useMultithreading, bool useFewThreads, int desiredCores)
		{
		}

		public static int Decode(byte[] bytes, int length)
		{
			Decoded decoded = new Decoded { Error = WebpDecodeError.WebpInternalError };
			using (SKData data = SKData.CreateCopy(new ReadOnlySpan<byte>(bytes, 0, length)))
			using (SKCodec codec = SKCodec.Create(data))
			{
				if (codec != null && codec.EncodedFormat == SKEncodedImageFormat.Webp)
				{
					SKImageInfo info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
					byte[] pixels = new byte[info.BytesSize];
					SKCodecResult result = codec.GetPixels(info, pixels);
					if (result == SKCodecResult.Success || result == SKCodecResult.IncompleteInput)
					{
						decoded.Error = WebpDecodeError.None;
						decoded.Width = info.Width;
						decoded.Height = info.Height;
						decoded.Data = new WebpDecodedTextureData { Size = pixels.Length, Buffer = Marshal.AllocHGlobal(pixels.Length) };
						int row = info.RowBytes;
						for (int y = 0; y < info.Height; y++)
						{
							Marshal.Copy(pixels, y * row, decoded.Data.Buffer + (info.Height - 1 - y) * row, row);
						}
					}
				}
			}
			lock (handlesLock)
			{
				int handle = ++nextHandle;
				handles.Add(handle, decoded);
				return handle;
			}
		}

		public static WebpDecodeError Error(int handle)
		{
			Decoded decoded = Find(handle);
			return decoded != null ? decoded.Error : WebpDecodeError.InvalidHandle;
		}

		public static WebpColorspaceMode Colorspace(int handle)
		{
			return WebpColorspaceMode.RGBA;
		}

		public static WebpDecodedTextureData RGBA(int handle)
		{
			Decoded decoded = Find(handle);
			return decoded != null ? decoded.Data : null;
		}

		public static void Resolution(int handle, ref int width, ref int height)
		{
			Decoded decoded = Find(handle);
			if (decoded != null)
			{
				width = decoded.Width;
				height = decoded.Height;
			}
		}

		public static void FreeHandle(int handle)
		{
			Decoded decoded;
			lock (handlesLock)
			{
				if (!handles.Remove(handle, out decoded))
				{
					return;
				}
			}
			if (decoded.Data != null)
			{
				Marshal.FreeHGlobal(decoded.Data.Buffer);
			}
		}

		static Decoded Find(int handle)
		{
			lock (handlesLock)
			{
				Decoded decoded;
				handles.TryGetValue(handle, out decoded);
				return decoded;
			}
		}
	}
}

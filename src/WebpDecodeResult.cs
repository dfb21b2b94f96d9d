using UnityEngine;

namespace Webp
{
	/** Stores decoded info from WebpPlugin's decoder. */
	public class WebpDecodeResult
	{
		public WebpDecodeError Error;
		/// <summary>
		/// Handle is usable only while Error is None; Free then sets InvalidHandle.
		/// </summary>
		public int Handle;
		public int Width;
		public int Height;
		public WebpColorspaceMode Colorspace;
		public WebpDecodedTextureData TextureData;
	}
}

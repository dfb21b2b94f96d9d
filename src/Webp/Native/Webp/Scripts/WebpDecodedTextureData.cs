using System;

namespace Webp
{
    /** Decoded pixels held by WebpPlugin until their handle is freed. */
    public class WebpDecodedTextureData
    {
        public IntPtr Buffer;
        public int Size;
    }
}

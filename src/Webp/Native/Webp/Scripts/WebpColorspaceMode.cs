namespace Webp
{
    /** Pixel layout of the decoded image data. */
    public enum WebpColorspaceMode
    {
        RGBA,
        RGBA_4444,
        RGB_565
    }
}

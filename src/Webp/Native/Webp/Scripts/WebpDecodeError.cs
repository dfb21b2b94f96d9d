namespace Webp
{
    /** Error codes answered by WebpPlugin's decoder. */
    public enum WebpDecodeError
    {
        None,
        WebpSuccess = None,
        InvalidHandle,
        WebpInternalError
    }
}

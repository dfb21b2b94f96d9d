namespace Webp
{
    public enum WebpJobType
    {
        FetchImage,
        Decode,
        CreateTexture,
        CreateSprite,
        WaitForRequest
    }
}

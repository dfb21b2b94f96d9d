namespace Webp
{
    public enum WebpResourceType
    {
        Texture,
        Sprite
    }
}

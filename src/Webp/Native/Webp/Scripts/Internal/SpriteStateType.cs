namespace Webp.Internal
{
    public enum SpriteStateType
    {
        Highlighted,
        Pressed,
        Disabled
    }
}

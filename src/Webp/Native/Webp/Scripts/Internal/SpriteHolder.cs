/*
 * Pairs a sprite handle with the Button sprite-state slot it should fill once loaded.
 */
namespace Webp.Internal
{
    public struct SpriteHolder
    {
        public WebpSprite WebpSprite;
        public SpriteStateType StateType;

        public SpriteHolder(WebpSprite webpSprite, SpriteStateType stateType)
        {
            WebpSprite = webpSprite;
            StateType = stateType;
        }
    }
}

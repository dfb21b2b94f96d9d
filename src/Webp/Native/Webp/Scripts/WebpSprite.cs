using UnityEngine;

namespace Webp
{
    /** Stores a Unity Sprite made from a WebpTexture, loading and unloading as needed. */
    public class WebpSprite : WebpResource
    {
        Sprite sprite;

        public WebpSprite(WebpTexture texture) : base(WebpResourceType.Sprite, texture.Asset)
        {
            Texture = texture;
        }

        /** Returns the WebpTexture the sprite is made from. */
        public WebpTexture Texture { get; private set; }

        /** Returns the Unity Sprite. */
        public Sprite Sprite
        {
            get { return sprite; }
        }

        /** Destroys the Sprite if it exists. */
        public override void Shutdown()
        {
            base.Shutdown();

            DestroySprite();
        }

        /** Destroys the Sprite if it exists. */
        protected override void OnRelease()
        {
            DestroySprite();
        }

        public void SetSprite(Sprite sprite)
        {
            this.sprite = sprite;
        }

        /** Destroys the Sprite if it exists. */
        void DestroySprite()
        {
            Object.Destroy(sprite);
            sprite = null;
        }
    }
}

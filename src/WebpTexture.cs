using UnityEngine;

namespace Webp
{
	/** Stores a Unity Texture2D, loading and unloading as needed. */
	public class WebpTexture : WebpResource
	{
		Texture2D texture;
		public WebpTexture (WebpAsset asset) : base(WebpResourceType.Texture, asset)
		{
		}

		/** Returns the Unity Texture2D. */
		public Texture2D Texture
		{
			get { return texture; }
			private set { texture = value; }
		}

		/** Destroys the Texture2D if it exists. */
		public override void Shutdown()
		{
			// The base shutdown runs before the texture is destroyed.
			base.Shutdown();

			DestroyTexture();
		}

		/** Destroys the Texture2D if it exists. */
		protected override void OnRelease()
		{
			DestroyTexture();
		}

		public void SetTexture(Texture2D texture)
		{
			// Any previously held texture is not destroyed here.
			this.texture = texture;
		}

		/** Destroys the Texture2D if it exists. */
		void DestroyTexture()
		{
			// Cleared so that Texture returns null after destruction.
			Object.Destroy(texture);
			texture = null;
		}
	}
}

using UnityEngine;

namespace Fashionista.RenderToTexture
{
    public enum RenderToTextureSize
    {
        /// <summary>
        /// Small is 0, so an unset size requests Small.
        /// </summary>
        Small,
        Medium,
        Large,
        LargeSquare
    }

	public enum RenderToTextureScaleMode
	{
		/// <summary>
		/// None is 0, and Fit is the only other mode.
		/// </summary>
		None = 0,
		Fit = 1
	}
	
	/// <summary>
	/// Per the member docs, the call order is CanRender, then PrepareForRender before pixels are
	/// read, then RenderDone with the texture. RenderCancelled is called when the request is
	/// dropped.
	/// </summary>
	public interface IRenderToTexture
	{
        /// <summary>
        /// A unique name for the doll. If this changes it will render again.
        /// </summary>
        string UniqueName { get; }
        /// <summary>
        /// Can this doll be rendered to a texture?
        /// </summary>
        /// <param name="error">If this is false, sets the error that made it
        /// non-redenderable (presented in the content provider debuig GUI)</param>
        /// <returns>True if it could be rendered. Render buffers will be ready.</returns>
        bool CanRender(out int error);
        /// <summary>
        /// Used to kill any timers etc if the RTT request has canceled.
        /// </summary>
        void RenderCancelled();
        /// <summary>
        /// Prepare a doll to be rendered.
        /// Called before attempting to read pixel from the buffer
        /// </summary>
        /// <param name="textureSize">The size hint that is preferred for the texture.
        /// Required for some doll types (such as mesh based ones) because they
        /// choose a large size and resize it afterwards.</param>
        /// <returns>True if it could be rendered</returns>
        bool PrepareForRender(out Vector2 textureSize);
        /// <summary>
        /// Called after rendering has been completed
        /// </summary>
        /// <param name="texture">The resulting texture</param>
        void RenderDone(Texture2D texture);

        /// <summary>
        /// The required size of the target texture. If two setups render to the same texture with different target sizes then
        /// we need to get the maximum requested size, and scale down afterwards.
        /// </summary>
        RenderToTextureSize TextureTargetSize();
	}
}

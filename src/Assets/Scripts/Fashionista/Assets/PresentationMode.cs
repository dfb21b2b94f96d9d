namespace Fashionista.Assets
{
	/// <summary>
	/// Options of how the doll should be presented in the UI.
	/// </summary>
	public enum PresentationMode
	{
        /// <summary>
        /// The doll will be presented as normal.
        /// </summary>
        Default,
        /// <summary>
        /// The doll will be rendered as UI.
        /// </summary>
        UI,
        /// <summary>
        /// The doll will be presented as a texture.
        /// </summary>
        RenderToTexture
	};
}

namespace Fashionista.Helpers
{
	/// <summary>
	/// Available Unity layer types.
	/// </summary>
	public enum LayerType
	{
		/// <summary>
		/// Everything that doesn't have a valid layer is put on the default layer.
		/// </summary>
		Default,
		/// <summary>
		/// TransparentFX layer.
		/// </summary>
		TransparentFX,
		/// <summary>
		/// IgnoreRaycast layer.
		/// </summary>
		IgnoreRaycast,
		/// <summary>
		/// The Water layer.
		/// </summary>
		Water = 4,
		/// <summary>
		/// The layer that renders UI.
		/// </summary>
		UI = 5,
		/// <summary>
		/// The layer that used for Render to Texture rendering
		/// </summary>
		RenderToTexture = 8
	};
}

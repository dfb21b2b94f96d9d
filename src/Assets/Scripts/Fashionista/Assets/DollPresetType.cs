namespace Fashionista.Assets
{
	/// <summary>
	/// The different types of preserts a doll can use.
	/// </summary>
	public enum DollPresetType
	{
		/// <summary>
		/// The preset is a normal user preset.
		/// </summary>
		Normal,
		/// <summary>
		/// The preset is a story preset.
		/// </summary>
		Story,
		/// <summary>
		/// The preset is a mannequin preset.
		/// </summary>
		Mannequin,
		/// <summary>
		/// The preset is for a preview.
		/// </summary>
		Preview,
	};
}

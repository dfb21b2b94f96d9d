namespace Fashionista.Assets
{
	/// <summary>
	/// Asset types used by the doll.
	/// </summary>
	public enum AssetType
	{
		/// <summary>
		/// The asset is a mesh and will be attached to a joint.
		/// </summary>
		Mesh,
		/// <summary>
		/// An UI asset will handle positions on it's own, they are not affected by anything from the doll.
		/// </summary>
		UI,
		/// <summary>
		/// The asset is UI and skinned that will be attached to a doll joint.
		/// </summary>
		SimpleSkinnedUI
	};
}

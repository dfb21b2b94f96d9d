namespace Fashionista.Assets
{
    /// <summary>
    /// Members have no explicit values, so their numbers follow declaration order. Add new modes at
    /// the end to keep existing values stable.
    /// </summary>
    public enum UIDollMode
    {
		/// <summary>
		/// A portrait shot of the doll.
		/// </summary>
		Portrait,
		/// <summary>
		/// A shot with the doll from head to toe.
		/// </summary>
		Pose,
		/// <summary>
		/// A shot of the doll from head to toe, but the positions are based from a mannequin, this mode is used when customizing items on a mannequin.
		/// </summary>
		Mannequin,
        /// <summary>
        /// Same as the portrait mode, but zoomed in more.
        /// </summary>
        PortraitLarge,
        /// <summary>
        /// Shows the doll without eyebrows for Facebook.
        /// </summary>
        FacebookDoll,
        /// <summary>
        /// Shows the doll in a polaroid for a Facebook share post.
        /// </summary>
        FacebookPoloroid,
		/// <summary>
		/// Used in the News Fashion screens.
		/// </summary>
		NewsCloseupFashion,
		/// <summary>
		/// Used in the News Beauty screens.
		/// </summary>
		NewsCloseupBeauty,
    }
}

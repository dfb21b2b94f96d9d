namespace Fashionista.GUI.Popups
{
	/// <summary>
	/// The different available modes for the SocialAccountPopup.
	/// </summary>
	public enum SocialAccountPopupMode
	{
		/// <summary>
		/// Used when logging in.
		/// </summary>
		Login,
		/// <summary>
		/// Used when already logged in and want to connect additional accounts.
		/// </summary>
		Connect
	}
}

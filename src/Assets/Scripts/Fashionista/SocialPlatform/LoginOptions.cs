using System;

namespace Fashionista.SocialPlatform
{
	/// <summary>
	/// Different options for the login.
	/// </summary>
	[Flags]
	public enum LoginOptions
	{
		/// <summary>
		/// No options are set.
		/// </summary>
		None = 0,
		/// <summary>
		/// Allows a fallback login. So if a SL login fails, it can try to revert back to device login.
		/// </summary>
		AllowFallback = 1,
		/// <summary>
		/// Creates a loading popup to block the UI while waiting for a connection.
		/// </summary>
		CreateLoadingPopup = 2,
		/// <summary>
		/// Will create a error loading popup if a problem occurs.
		/// </summary>
		ReportProgress = 4,
        /// <summary>
        /// Attempt to silently login without the client asking for permission.
        /// This is used if a user has previously logged in with a platform, 
        /// and the platform wants to log in silently before constructing the game profile.
        /// </summary>
        AttemptSilent = 8
	}
}

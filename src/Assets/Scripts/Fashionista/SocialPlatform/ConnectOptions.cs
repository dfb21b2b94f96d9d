using System;

namespace Fashionista.SocialPlatform
{
	/// <summary>
	/// The different options available when connecting a social account.
	/// </summary>
	[Flags]
    public enum ConnectOptions
	{
		/// <summary>
		/// No set options.
		/// </summary>
		None = 0,
		/// <summary>
		/// Allows the switch user functionality, this is basically for Facebook, Google and Apple if the user has multiple accounts.
		/// </summary>
		AllowSwitchUser = 1,
		/// <summary>
		/// Create a loading popup while connecting.
		/// </summary>
		CreateLoadingPopup = 2,
        /// <summary>
        /// Try to connect to a social account without showing any UI or without asking the user.
        /// </summary>
        SilentLogin = 4
	}
}

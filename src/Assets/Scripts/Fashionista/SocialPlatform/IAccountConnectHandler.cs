using System;

namespace Fashionista.SocialPlatform
{
    /// <summary>
    /// Handler for connect an account to an existing game user account.
    /// </summary>
    public interface IAccountConnectHandler
    {
        /// <summary>
        /// Connect the social account to the current logged in game account.
        /// </summary>
        /// <param name="completeCallback">A callback with connection status and a result.</param>
        /// <param name="connectOptions">Connection options.</param>
        void Connect(Action<SocialConnectStatus, ConnectResult> completeCallback, ConnectOptions connectOptions = ConnectOptions.AllowSwitchUser);

        /// <summary>
		/// Refresh the access token linked to the game user. For example if you how permissions, they might have expired.
		/// </summary>
		/// <param name="completeCallback">The result callback.</param>
		void RefreshAccessToken(Action<SocialConnectStatus, ConnectResult> completeCallback);

        /// <summary>
        /// Initialize the handler.
        /// </summary>
        /// <param name="socialAccount">A social account interface reference.</param>
        void Initialize(ISocialAccount socialAccount);

        /// <summary>
        /// The UI string used for changing accounts. For example "Switch to another Facebook account...".
        /// </summary>
        string LocalizedSwitchUserString { get; }

        /// <summary>
        /// The UI string used when the social account has been connected to the game user.
        /// </summary>
        string LocalizedUserConnectedString { get; }
    }
}

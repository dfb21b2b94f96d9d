using System;

namespace Fashionista.SocialPlatform
{
    /// <summary>
    /// Handler for login into an existing game user account.
    /// </summary>
    public interface IGameLoginHandler
    {
        /// <summary>
		/// Logs in to the game with a base class.
		/// </summary>
		/// <param name="loginCallback">The callback for when a login has completed (successfully).</param>
		/// <param name="loginOptions">Different options in the login process.</param>
		void Login(Action<LoginResult> loginCallback, LoginOptions loginOptions);

        /// <summary>
        /// Initialize the handler.
        /// </summary>
        /// <param name="socialAccount">A social account reference.</param>
        void Initialize(ISocialAccount socialAccount);
    }
}

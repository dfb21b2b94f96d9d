namespace Fashionista.Facebook
{
	/// <summary>
	/// Possible Facebook wrapper errors.
	/// </summary>
	public enum FacebookError
	{
		/// <summary>
		/// No error occured, everything went ok.
		/// </summary>
		Ok,
		/// <summary>
		/// NoError and None both alias Ok. All three compare equal, so a check against any of them
		/// accepts the same value, 0.
		/// </summary>
		NoError = Ok,
		None = Ok,
		/// <summary>
		/// The user cancelled the Facebook login.
		/// </summary>
		Cancelled,
		/// <summary>
		/// A Facebook login error occured, usually because of connectivity issues.
		/// </summary>
		Error,
		/// <summary>
		/// The user is not logged in.
		/// </summary>
		NotLoggedIn,
		/// <summary>
		/// The request timed out.
		/// </summary>
		Timeout,
		/// <summary>
		/// The user has previously revoked any permissions.
		/// </summary>
		DeclinedAccess,
		/// <summary>
		/// There is no access token.
		/// </summary>
		NoAccessToken,
		/// <summary>
		/// The Facebook plugin is not initialized.
		/// </summary>
		NotInitialized,
		/// <summary>
		/// General error.
		/// </summary>
		InternalError
	};
}

namespace Fashionista.Facebook.Internal
{
	/// <summary>
	/// A FacebookRequest can have different types.
	/// </summary>
	internal enum RequestType
	{
		/// <summary>
		/// Login is declared first, so a default RequestType is Login.
		/// </summary>
		Login,
		ShareShowcase,
		ShareLaunched,
		ShareLookSlot,
		Connect
	}
}

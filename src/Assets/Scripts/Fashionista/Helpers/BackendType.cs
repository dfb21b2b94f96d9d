namespace Fashionista.Helpers
{
	/// <summary>
	/// Different types of backends that can be used in the game.
	/// </summary>
	public enum BackendType
	{
		/// <summary>
		/// Always returns a success response, everything is stored locally.
		/// </summary>
		Fake_Backend,
		/// <summary>
		/// These three backends are numbered 1 to 3 by their position.
		/// </summary>
		Custom_Backend,
		Trunk_LQ_Backend,
		Live_LQ_Backend,
		/// <summary>
		/// Staging Backend, has the latest version of the game related database , meant for testing.
		/// </summary>
		Staging_Backend,
		/// <summary>
		/// The live backend.
		/// </summary>
		Live_Backend
	}
}

namespace Fashionista.Helpers
{
	/// <summary>
	/// Fixed ids that the game looks up in its databases.
	/// </summary>
	public static class Enums
	{
		/// <summary>
		/// Packages the game refers to by id.
		/// </summary>
		public enum PackageConstants
		{
			/// <summary>
			/// The runway ticket bought with stars; its CostStars is the star price of a ticket.
			/// </summary>
			RUNWAY_TICKET_STAR = 50
		}
	}
}

namespace Fashionista.Onboarding.Internal
{
	/// <summary>
	/// This enum affects when a list of nodes are completed and start with the next list, it is also used by some conditions.
	/// </summary>
	public enum NodeListCompletion
	{
		/// <summary>
		/// No completion set.
		/// </summary>
		None,
		/// <summary>
		/// Complete when all nodes are done.
		/// </summary>
		All,
		/// <summary>
		/// Complete when all nodes are done, in the specified order.
		/// </summary>
		ByOrder,
		/// <summary>
		/// Done when at least one node is done.
		/// </summary>
		Any,
	}
}

using System;
namespace Fashionista.Onboarding.Internal
{
	/// <summary>
	/// The type of node list, this should not be confused with the NodeType enum.
	/// </summary>
	[Flags]
	public enum NodeListType
	{
		/// <summary>
		/// No type set, this should not be possible.
		/// </summary>
		None = 0,
		/// <summary>
		/// The nodes in a show list will be shown, the node conditions only triggers when the nodes are shown.
		/// </summary>
		Show = 1,
		/// <summary>
		/// Nodes in a close list are closed when all nodes are perform, the node conditions only triggers when the nodes are closed.
		/// </summary>
		Close = 2,
        /// <summary>
        /// Nodes in a done list are automatically completed when the actions are performed, no node conditions are triggered on these.
        /// </summary>
        Done = 4
	}
}

/*
 * Lists onboarding node states, from None through Inactive, Showing and Closed to Done.
 */
namespace Fashionista.Onboarding.Internal
{
    public enum NodeState
	{
		None,
		Inactive,
		Showing,
		Closed,
		Done
	}
}

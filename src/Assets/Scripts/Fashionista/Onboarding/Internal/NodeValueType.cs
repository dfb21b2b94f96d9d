/*
 * Lists the value kinds a node can hold: none, bool, enum or string.
 */
namespace Fashionista.Onboarding.Internal
{
    public enum NodeValueType
	{
		None,
		Bool,
		Enum,
		String
	}
}

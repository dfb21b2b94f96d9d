/*
 * Two-value switch; FakeOnly is zero, so it is the default.
 */
namespace Backend.Requests
{
	public enum BackendUsage
	{
		FakeOnly,
		RealOnly
	}
}

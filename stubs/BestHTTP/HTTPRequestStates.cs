// Stand-in for BestHTTP's HTTPRequestStates (missing from src/Assets/BestHTTP): where an HTTPRequest stands.
namespace BestHTTP
{
	public enum HTTPRequestStates
	{
		Initial,
		Processing,
		Finished,
		Error,
		ConnectionTimedOut,
		TimedOut
	}
}

/*
 * Connection state; None, the zero default, is separate from Disconnected.
 */
namespace Backend.Connectivity
{
	public enum InternetConnectionStatus
	{
		None,
		Connected,
		Disconnected
	}
}

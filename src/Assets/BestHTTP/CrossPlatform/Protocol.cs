/*
 * Defines the supported protocol kinds and a protocol handler contract with a closed state and
 * event handling.
 */
namespace BestHTTP
{
	public enum SupportedProtocols
	{
		Unknown,
		HTTP
	}

	public interface IProtocol
	{
        bool IsClosed { get; }
		void HandleEvents();
    }
}

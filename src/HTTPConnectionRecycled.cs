/*
 * Callback type taking a connection; visible only inside its assembly.
 */
namespace BestHTTP
{
	internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}

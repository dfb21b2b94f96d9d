/*
 * HTTP verbs stored in one byte each; Get is zero.
 */
namespace BestHTTP
{
	public enum HTTPMethods : byte
	{
		Get,
		Head,
		Post,
		Put,
		Delete,
		Patch
	}
}

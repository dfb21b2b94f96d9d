/*
 * Enumerates authentication kinds; None is zero, the default value.
 */
namespace Backend.Requests
{
	public enum AuthType
	{
		None,
		Device,
		Password,
		Facebook,
		GameCenter,
		GooglePlay
	}
}

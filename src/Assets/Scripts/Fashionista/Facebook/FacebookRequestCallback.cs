/*
 * Declares the callback that receives a Facebook error, an id and a post id.
 */
namespace Fashionista.Facebook
{
	public delegate void FacebookRequestCallback(FacebookError error, int id, string postId);
}

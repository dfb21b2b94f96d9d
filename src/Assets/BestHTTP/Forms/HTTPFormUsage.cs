/*
 * Chooses how form data is encoded: automatically, URL-encoded or multipart.
 */
namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,
    }
}

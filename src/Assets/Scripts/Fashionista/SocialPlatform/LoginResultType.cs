/*
 * Lists login results, with Success as an alias of OK at 0 and error kinds after it.
 */
namespace Fashionista.SocialPlatform
{
    public enum LoginResultType
    {
        OK,
        Success = OK,
        BackendError,
        RequestError,
        PlatformError,
        CallingError,
    }
}

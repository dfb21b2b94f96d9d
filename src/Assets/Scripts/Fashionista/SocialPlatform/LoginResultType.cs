namespace Fashionista.SocialPlatform
{
    public enum LoginResultType
    {
        OK,
        BackendError,
        RequestError,
        PlatformError,
        CallingError,
    }
}
